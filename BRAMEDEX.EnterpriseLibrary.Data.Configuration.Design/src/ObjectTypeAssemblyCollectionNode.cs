using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using System.ComponentModel;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// Design time collection of the assemblies of the mapped types in ObjectMappingSettingsNode. Its children are ObjectTypeAssemblyNode items.
	/// </summary>
	[Image(typeof(ObjectTypeAssemblyCollectionNode))]
	[SelectedImage(typeof(ObjectTypeAssemblyCollectionNode))]
	public class ObjectTypeAssemblyCollectionNode
		: ConfigurationNode {
		
		public ObjectTypeAssemblyCollectionNode()
			:base(Resource.DefaultObjectTypeAssemblyCollectionNodeName){
		}
		
		#region Properties
		[ReadOnly(true)]
		public override string Name {
			get {
				return base.Name;
			}
		}
		#endregion
	}
}

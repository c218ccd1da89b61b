using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using System.ComponentModel;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// Design time collection of the mapping sets in ObjectMappingSettingsNode. Its children are ObjectSqlMappingNode items.
	/// </summary>
	[Image(typeof(ObjectSqlMappingCollectionNode))]
	[SelectedImage(typeof(ObjectSqlMappingCollectionNode))]
	public class ObjectSqlMappingCollectionNode
		: ConfigurationNode {
		
		public ObjectSqlMappingCollectionNode()
			:base(Resource.DefaultObjectSqlMappingCollectionNodeName){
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

/*
 * Acts as a fixed-name grouping node, with no data of its own, for the type definition entries
 * under the mapping settings.
 */
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using System.ComponentModel;
using System.Drawing;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// Design time collection of Types node in ObjectMappingSettingsNode.
	/// </summary>
	[Image(typeof(ObjectTypeDefCollectionNode))]
    [SelectedImage(typeof(ObjectTypeDefCollectionNode))]
	public class ObjectTypeDefCollectionNode
		: ConfigurationNode {
		
		public ObjectTypeDefCollectionNode()
			:base(Resource.DefaultObjectTypeDefCollectionNodeName){
		}
		
		#region Properties
		/// <summary>
		/// Marked read-only so the name taken from the resource in the constructor is not editable
		/// in the property grid.
		/// </summary>
		[ReadOnly(true)]
		public override string Name {
			get {
				return base.Name;
			}
		}
		#endregion
	}
}

using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using System.ComponentModel;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// Design time collection of the query builders in ObjectMappingSettingsNode. Its children are QueryBuilderNode items.
	/// </summary>
	[Image(typeof(QueryBuilderCollectionNode))]
	[SelectedImage(typeof(QueryBuilderCollectionNode))]
	public class QueryBuilderCollectionNode
		: ConfigurationNode {
		
		public QueryBuilderCollectionNode()
			:base(Resource.DefaultQueryBuilderCollectionNodeName){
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

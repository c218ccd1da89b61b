using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using System.ComponentModel;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// Design time collection of the SQL queries in ObjectMappingSettingsNode. Its children are SqlQueryNode items.
	/// </summary>
	[Image(typeof(SqlQueryCollectionNode))]
	[SelectedImage(typeof(SqlQueryCollectionNode))]
	public class SqlQueryCollectionNode
		: ConfigurationNode {
		
		public SqlQueryCollectionNode()
			:base(Resource.DefaultSqlQueryCollectionNodeName){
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

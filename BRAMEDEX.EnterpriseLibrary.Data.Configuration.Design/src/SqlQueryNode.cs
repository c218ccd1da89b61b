/*
 * Holds one named SQL statement, the object mapping references it uses as child nodes, and an
 * optional link to a QueryBuilderNode. The constructor builds an ObjectMappingReferenceNode for
 * each entry in the data's Mappings and copies Sql. The builder link starts null and is set
 * through QueryBuilder, whose removal handler clears it when that builder node leaves the tree.
 * SqlQueryData turns the current state back into a new data object, naming the builder by its
 * Name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	[Image(typeof(SqlQueryNode))]
	[SelectedImage(typeof(SqlQueryNode))]
	public class SqlQueryNode : ConfigurationNode {
		private string sql;
		private EventHandler<Microsoft.Practices.EnterpriseLibrary.Configuration.Design.ConfigurationNodeChangedEventArgs> queryBuilderNodeRemovedHandler;
		private QueryBuilderNode queryBuilderNode;
		#region Constructors

		public SqlQueryNode():this(new SqlQueryData(Resource.DefaultSqlQueryName)){
		}

		public SqlQueryNode(SqlQueryData data)
		:base(data==null?Resource.DefaultSqlQueryName:data.Name){
			if(data == null){
				throw new ArgumentNullException("SqlQueryData");
			}
			
			queryBuilderNodeRemovedHandler=new EventHandler<ConfigurationNodeChangedEventArgs>(OnQueryBuilderNodeRemoved);

			// A null Mappings list simply yields a query with no children.
			if(data.Mappings != null){
	            foreach (MappingReferenceData mrd in data.Mappings){
					AddNode(new ObjectMappingReferenceNode(mrd));
				}
			}
			
			sql=data.Sql;
		}
		
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public SqlQueryData SqlQueryData{
			get {
				SqlQueryData data=new SqlQueryData(Name);
				data.Sql=sql;
				
				// With no builder linked, data.QueryBuilder is left unset.
				if(QueryBuilder!=null){
					data.QueryBuilder=QueryBuilder.Name;
				}
				
				if(Nodes!= null){
					// The cast requires every child to be an ObjectMappingReferenceNode;
					// OnChildAdded checks the same rule, but only in debug builds through
					// Debug.Assert.
					foreach (ObjectMappingReferenceNode node in Nodes){
						data.Mappings.Add(node.MappingData);
					}
				}
				return data;
			}
		}
		
        [SRDescription( "SqlQuerySqlDescription",typeof(Resource ) )]
        [SRCategory( "CategoryGeneral", typeof(Resource) )]
        [Required]
		public string Sql{
			get{
				return sql;
			}
			set{
				sql=value;
			}
		}
		
		[Editor ( typeof ( ReferenceEditor ), typeof ( UITypeEditor ) )]
        [SRCategory( "CategoryGeneral", typeof(Resource) )]
        [ReferenceType( typeof( QueryBuilderNode ) )]
        [SRDescription( "QueryBuilderReferenceDescription", typeof(Resource ) )]
		public QueryBuilderNode QueryBuilder {
			get{
				return queryBuilderNode;
			}
			set{
				queryBuilderNode = LinkNodeHelper.CreateReference(
					queryBuilderNode,
					value,
					queryBuilderNodeRemovedHandler,
					null);
			}
		}
		#endregion
		
		#region Public
		protected override void Dispose (bool disposing){
			// Detaches the removal handler from the linked builder so that node holds no delegate
			// into this one after disposal; base.Dispose runs in finally regardless.
			try{
				if (disposing) {
					if ( null != queryBuilderNode ){
						queryBuilderNode.Removed -= queryBuilderNodeRemovedHandler;
					}
				}
			}finally{
				base.Dispose (disposing);
			}
		}
		#endregion
		
		#region Event Handlers
		protected override void OnChildAdded(Microsoft.Practices.EnterpriseLibrary.Configuration.Design.ConfigurationNodeChangedEventArgs e) {
			base.OnChildAdded(e);
			ObjectMappingReferenceNode nodeRef=e.Node as ObjectMappingReferenceNode;
			Debug.Assert(null != nodeRef,"Only ObjectMappingReferenceNode objects can be added to a ObjectSqlMappingNode");
		}
		
		private void OnQueryBuilderNodeRemoved(object sender, ConfigurationNodeChangedEventArgs e) {
			queryBuilderNode=null;
		}
		#endregion
	}
}

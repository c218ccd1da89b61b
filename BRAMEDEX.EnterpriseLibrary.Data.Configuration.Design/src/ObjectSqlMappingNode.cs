/*
 * Edits one mapping set. Its object mappings come from and go back to MappingQueryData through the
 * child nodes. Its query builder is kept as a link to a QueryBuilderNode and stored by that node's
 * name. The link's handler is made in the constructor, clears the link when the builder node is
 * removed, and is taken off that node on Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// A mapping set with an optional query builder reference. Its children are ObjectMappingNode
	/// items.
	/// </summary>
	[Image(typeof(ObjectSqlMappingNode))]
	[SelectedImage(typeof(ObjectSqlMappingNode))]
	public class ObjectSqlMappingNode : ConfigurationNode {
		private QueryBuilderNode queryBuilderNode;
		private EventHandler<ConfigurationNodeChangedEventArgs> queryBuilderNodeRemovedHandler;
		#region Constructors
		public ObjectSqlMappingNode():this(new MappingQueryData(Resource.DefaultObjectSqlMappingName)){
		}
		
		/// <summary>
		/// The null test also sits in the base call, because that runs before the body's
		/// ArgumentNullException check.
		/// </summary>
		public ObjectSqlMappingNode(MappingQueryData data)
			:base(data==null?Resource.DefaultObjectSqlMappingName:data.Name){
			if(data == null){
				throw new ArgumentNullException("MappingQueryData");
			}
			queryBuilderNodeRemovedHandler=new EventHandler<ConfigurationNodeChangedEventArgs>(OnQueryBuilderNodeRemoved);
			foreach (ObjectMappingData objectData in data.Objects){
				AddNode(new ObjectMappingNode(objectData));
			}
		}
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public MappingQueryData MappingQueryData{
			get {
				MappingQueryData data=new MappingQueryData(Name);
				// With no builder linked, QueryBuilder stays unset in the data.
				if(QueryBuilder!=null){
					data.QueryBuilder=QueryBuilder.Name;
				}
				foreach (ObjectMappingNode node in Nodes){
					data.Objects.Add(node.ObjectMappingData);
				}
				return data;
			}
		}
		
		[Editor(typeof(ReferenceEditor), typeof(UITypeEditor))]
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[ReferenceType(typeof(QueryBuilderNode))]
		[SRDescription("QueryBuilderReferenceDescription", typeof(Resource))]
		public QueryBuilderNode QueryBuilder {
			get{
				return queryBuilderNode;
			}
			set{
				// The handler passed here is the one Dispose later removes from the linked node's
				// Removed event.
				queryBuilderNode = LinkNodeHelper.CreateReference(queryBuilderNode, value, queryBuilderNodeRemovedHandler, null);
			}
		}
		#endregion
		
		#region Public
		protected override void Dispose (bool disposing){
			try{
				if (disposing && null != queryBuilderNode) {
					queryBuilderNode.Removed -= queryBuilderNodeRemovedHandler;
				}
			}finally{
				base.Dispose (disposing);
			}
		}
		#endregion
		
		#region Event Handlers
		/// <summary>
		/// Clears the link once the builder node is removed, so the set then saves with no builder.
		/// </summary>
		private void OnQueryBuilderNodeRemoved(object sender, ConfigurationNodeChangedEventArgs e) {
			queryBuilderNode=null;
		}
		#endregion
	}
}

/*
 * Runs after the base add-child command has created an ObjectMappingSettingsNode and fills that
 * new node with its standard sub-tree. First comes a query builder collection holding one builder
 * marked as default, then collections for assemblies, type definitions, SQL queries and
 * object-to-SQL mappings. The query and mapping collections each receive one fresh child. Those
 * two children are then set as the settings node's default query and default mapping, so both
 * required default references are filled from the start.
 */
using System;
using System.Diagnostics;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using BRAMEDEX.EnterpriseLibrary.Data;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	public class AddObjectMappingSettingsNodeCommand: AddChildNodeCommand {
		public AddObjectMappingSettingsNodeCommand (IServiceProvider serviceProvider)
			:base(serviceProvider
				,typeof(ObjectMappingSettingsNode)){}
		
		protected override void OnExecuted(EventArgs e){
			base.OnExecuted(e);
			ObjectMappingSettingsNode node=ChildNode as ObjectMappingSettingsNode;
			Debug.Assert(null != node,"The added node should be a ObjectMappingSettingsNode");
			
			// query builders
			QueryBuilderCollectionNode builderCollectionNode = new QueryBuilderCollectionNode();
			node.AddNode(builderCollectionNode);
			
			QueryBuilderData builderData = new QueryBuilderData(Resource.DefaultQueryBuilderName);
			builderData.Default=true;
			builderData.Type=typeof(GenericSqlQueryBuilder).AssemblyQualifiedName;
			builderCollectionNode.AddNode(new QueryBuilderNode(builderData));
			
			// assemblies
			ObjectTypeAssemblyCollectionNode assemblyCollNode = new ObjectTypeAssemblyCollectionNode();
			node.AddNode(assemblyCollNode);
			
			ObjectTypeDefCollectionNode typeDefCollNode =  new ObjectTypeDefCollectionNode();
			node.AddNode(typeDefCollNode);
			
			SqlQueryCollectionNode sqlQueryCollNode = new SqlQueryCollectionNode();
			node.AddNode(sqlQueryCollNode);
			// AddNode returns the index of the added child, so the default is read back through
			// Nodes at that index rather than kept from the constructor call.
			int defSqlNodeIndex=sqlQueryCollNode.AddNode(new SqlQueryNode());
			node.DefaultSqlQuery=(SqlQueryNode)sqlQueryCollNode.Nodes[defSqlNodeIndex];
			
			ObjectSqlMappingCollectionNode sqlMapCollNode = new ObjectSqlMappingCollectionNode();
			node.AddNode(sqlMapCollNode);
			int defSqlMappingIndex=sqlMapCollNode.AddNode(new ObjectSqlMappingNode());
			node.DefaultObjectSqlMapping= (ObjectSqlMappingNode)sqlMapCollNode.Nodes[defSqlMappingIndex];
		}
	}
}

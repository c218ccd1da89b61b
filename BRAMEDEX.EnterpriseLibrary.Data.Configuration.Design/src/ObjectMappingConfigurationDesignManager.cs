/*
 * Connects the object mapping settings to the configuration editor. Register ties each node type
 * to the command that adds its child type. Open reads the objectSqlMapping section through
 * BuildNode into a node tree. Save turns each settings node back into data through BuildSettings
 * and writes it to the file. System.Configuration first writes that data into a temporary file,
 * and its XML is then spliced into the real file, so only the declaration and the section are
 * replaced there.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design;

[assembly: ConfigurationDesignManager(typeof(ObjectMappingConfigurationDesignManager))]

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// The plug-in's start: registers the command that adds the object mapping settings and the
	/// commands that add each kind of node under the node that holds it, writes the settings tree
	/// into the application's configuration file as an objectSqlMapping section, and opens such a
	/// section into the tree.
	/// </summary>
	public class ObjectMappingConfigurationDesignManager : IConfigurationDesignManager {
		/// <summary>
		/// Each pair names a parent node type and the child type its command adds, so together they
		/// spell out the tree: query, reference, overwrite; and mapping set, object mapping, table,
		/// binding.
		/// </summary>
		public void Register(IServiceProvider serviceProvider){
			IUICommandService commands=(IUICommandService)serviceProvider.GetService(typeof(IUICommandService));
			commands.AddCommand(typeof(ConfigurationApplicationNode), new AddObjectMappingSettingsNodeCommand(serviceProvider));
			commands.AddCommand(typeof(QueryBuilderCollectionNode), new AddChildNodeCommand(serviceProvider, typeof(QueryBuilderNode)));
			commands.AddCommand(typeof(ObjectTypeAssemblyCollectionNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectTypeAssemblyNode)));
			commands.AddCommand(typeof(ObjectTypeDefCollectionNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectTypeDefNode)));
			commands.AddCommand(typeof(SqlQueryCollectionNode), new AddChildNodeCommand(serviceProvider, typeof(SqlQueryNode)));
			commands.AddCommand(typeof(SqlQueryNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectMappingReferenceNode)));
			commands.AddCommand(typeof(ObjectMappingReferenceNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectBindingOverwriteNode)));
			commands.AddCommand(typeof(ObjectSqlMappingCollectionNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectSqlMappingNode)));
			commands.AddCommand(typeof(ObjectSqlMappingNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectMappingNode)));
			commands.AddCommand(typeof(ObjectMappingNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectMappingTableNode)));
			commands.AddCommand(typeof(ObjectMappingTableNode), new AddChildNodeCommand(serviceProvider, typeof(ObjectBindingNode)));
		}
		
		/// <summary>
		/// Does nothing when the file holds no objectSqlMapping section.
		/// </summary>
		public void Open(IServiceProvider serviceProvider){
			ConfigurationApplicationNode root=(ConfigurationApplicationNode)serviceProvider.GetService(typeof(ConfigurationApplicationNode));
			// A configuration file that does not exist yet has nothing to read, so no settings
			// node is added.
			if(!File.Exists(root.ConfigurationFile)){
				return;
			}
			ObjectMappingSettings settings=ObjectMappingSettings.GetObjectMappingSettings(new FileConfigurationSource(root.ConfigurationFile));
			if(settings != null){
				root.AddNode(BuildNode(settings));
			}
		}
		
		/// <summary>
		/// Does nothing when the tree holds no ObjectMappingSettingsNode.
		/// </summary>
		public void Save(IServiceProvider serviceProvider){
			ConfigurationApplicationNode root=(ConfigurationApplicationNode)serviceProvider.GetService(typeof(ConfigurationApplicationNode));
			// Every settings node under the root is written in turn, and each write replaces the
			// section the previous one wrote, so with two such nodes the file keeps only the
			// second.
			foreach (ConfigurationNode node in root.Nodes){
				if(node is ObjectMappingSettingsNode){
					Save(root.ConfigurationFile, BuildSettings((ObjectMappingSettingsNode)node));
				}
			}
		}
		
		/// <summary>
		/// System.Configuration writes the section into an empty file; its declaration and element
		/// then take the place of the old ones in the configuration file. The tree holds no stored
		/// procedures, so those of the old element are kept as they were.
		/// </summary>
		private static void Save(string configurationFile, ObjectMappingSettings settings){
			// GetTempFileName creates an empty file; deleting it lets System.Configuration start a
			// new file at that path instead of reading zero bytes as XML.
			string written=Path.GetTempFileName();
			try{
				File.Delete(written);
				ExeConfigurationFileMap map=new ExeConfigurationFileMap();
				map.ExeConfigFilename=written;
				System.Configuration.Configuration configuration=ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
				configuration.Sections.Add(ObjectMappingSettings.SectionName, settings);
				// Full mode writes every property, defaults included, so the copied element
				// carries all values.
				configuration.Save(ConfigurationSaveMode.Full);
				
				XmlDocument source=new XmlDocument();
				source.Load(written);
				XmlDocument target=new XmlDocument();
				if(File.Exists(configurationFile)){
					target.Load(configurationFile);
				}else{
					target.AppendChild(target.CreateElement("configuration"));
				}
				XmlElement root=target.DocumentElement;
				// configSections must be the first child of configuration, which is why a missing
				// one is prepended.
				XmlElement sections=(XmlElement)root.SelectSingleNode("configSections");
				if(sections == null){
					sections=(XmlElement)root.PrependChild(target.CreateElement("configSections"));
				}
				string declaration="section[@name='"+ObjectMappingSettings.SectionName+"']";
				// The declaration is replaced where it stands, or appended when the file had none,
				// so other declarations keep their order.
				Replace(sections, sections.SelectSingleNode(declaration), source.DocumentElement.SelectSingleNode("configSections/"+declaration));
				XmlNode oldSection=root.SelectSingleNode(ObjectMappingSettings.SectionName);
				XmlNode newSection=source.DocumentElement.SelectSingleNode(ObjectMappingSettings.SectionName);
				// Only the old storedProcedures element survives; every other setting of the old
				// section gives way to what the tree produced.
				XmlNode procedures=oldSection == null ? null : oldSection.SelectSingleNode("storedProcedures");
				if(procedures != null){
					// This must run before newSection is imported into the target below:
					// ImportNode copies, so later changes to newSection would not reach the
					// target.
					Replace(newSection, newSection.SelectSingleNode("storedProcedures"), procedures);
				}
				Replace(root, oldSection, newSection);
				target.Save(configurationFile);
			}finally{
				// File.Delete does not throw for a missing path, so this cleanup holds even when
				// the write failed early.
				File.Delete(written);
			}
		}
		
		/// <summary>
		/// ImportNode deep-copies newNode into parent's document, as a node of one XmlDocument
		/// cannot be inserted into another. ReplaceChild keeps the old node's position, and a null
		/// oldNode appends.
		/// </summary>
		private static void Replace(XmlNode parent, XmlNode oldNode, XmlNode newNode){
			XmlNode imported=parent.OwnerDocument.ImportNode(newNode, true);
			if(oldNode == null){
				parent.AppendChild(imported);
			}else{
				parent.ReplaceChild(imported, oldNode);
			}
		}
		
		/// <summary>
		/// Walks only two levels, collection nodes and their children, dispatched by type. Object
		/// mappings, tables and bindings reach the data through their parent's data property.
		/// </summary>
		private static ObjectMappingSettings BuildSettings(ObjectMappingSettingsNode node){
			ObjectMappingSettings settings=new ObjectMappingSettings();
			if(node.DefaultSqlQuery != null){
				settings.DefaultQuery=node.DefaultSqlQuery.Name;
			}
			if(node.DefaultObjectSqlMapping != null){
				settings.DefaultMapping=node.DefaultObjectSqlMapping.Name;
			}
			settings.Objects=new ObjectQueryData();
			foreach (ConfigurationNode child in node.Nodes){
				foreach (ConfigurationNode item in child.Nodes){
					if(item is QueryBuilderNode){
						settings.QueryBuilders.Add(((QueryBuilderNode)item).QueryBuilderData);
					}else if(item is ObjectTypeAssemblyNode){
						settings.Objects.Assemblies.Add(((ObjectTypeAssemblyNode)item).AssemblyData);
					}else if(item is ObjectTypeDefNode){
						settings.Objects.Types.Add(((ObjectTypeDefNode)item).TypeData);
					}else if(item is SqlQueryNode){
						settings.Queries.Add(((SqlQueryNode)item).SqlQueryData);
					}else if(item is ObjectSqlMappingNode){
						settings.Mappings.Add(((ObjectSqlMappingNode)item).MappingQueryData);
					}
				}
			}
			return settings;
		}
		
		/// <summary>
		/// Builds the tree through the nodes' constructors from data, then links the references
		/// that the data names.
		/// </summary>
		private static ObjectMappingSettingsNode BuildNode(ObjectMappingSettings settings){
			// Build order follows the links: builders before the sets and queries naming them,
			// assemblies before types, and mapping sets before the queries whose references point
			// into them.
			ObjectMappingSettingsNode node=new ObjectMappingSettingsNode();
			
			QueryBuilderCollectionNode builders=new QueryBuilderCollectionNode();
			node.AddNode(builders);
			foreach (QueryBuilderData data in settings.QueryBuilders){
				builders.AddNode(new QueryBuilderNode(data));
			}
			
			ObjectTypeAssemblyCollectionNode assemblies=new ObjectTypeAssemblyCollectionNode();
			node.AddNode(assemblies);
			ObjectTypeDefCollectionNode types=new ObjectTypeDefCollectionNode();
			node.AddNode(types);
			if(settings.Objects != null){
				foreach (AssemblyData data in settings.Objects.Assemblies){
					assemblies.AddNode(new ObjectTypeAssemblyNode(data));
				}
				foreach (TypeData data in settings.Objects.Types){
					ObjectTypeDefNode type=new ObjectTypeDefNode(data);
					type.Assembly=FindChild<ObjectTypeAssemblyNode>(assemblies, data.Assembly);
					types.AddNode(type);
				}
			}
			
			// Sets are built here so query references can resolve against them, but the collection
			// joins the tree after Queries, so the settings node shows Queries before Mappings.
			ObjectSqlMappingCollectionNode mappings=new ObjectSqlMappingCollectionNode();
			foreach (MappingQueryData data in settings.Mappings){
				ObjectSqlMappingNode mapping=new ObjectSqlMappingNode(data);
				mapping.QueryBuilder=FindChild<QueryBuilderNode>(builders, data.QueryBuilder);
				// An object mapping links to the type node of its own name, e.g. "Customer" to
				// "Customer", so the Type setter's rename changes nothing. The loop casts every
				// child, so a set's children must all be ObjectMappingNode.
				foreach (ObjectMappingNode objectMapping in mapping.Nodes){
					objectMapping.Type=FindChild<ObjectTypeDefNode>(types, objectMapping.Name);
				}
				mappings.AddNode(mapping);
			}
			
			SqlQueryCollectionNode queries=new SqlQueryCollectionNode();
			node.AddNode(queries);
			foreach (SqlQueryData data in settings.Queries){
				SqlQueryNode query=new SqlQueryNode(data);
				query.QueryBuilder=FindChild<QueryBuilderNode>(builders, data.QueryBuilder);
				foreach (ObjectMappingReferenceNode reference in query.Nodes){
					// FindChild accepts a null parent, so a reference naming an absent set or
					// object gives a null mapping, and FindBinding then returns null for each
					// overwrite.
					ObjectMappingNode objectMapping=FindChild<ObjectMappingNode>(FindChild<ObjectSqlMappingNode>(mappings, reference.Name), reference.ObjectId);
					foreach (ObjectBindingOverwriteNode overwrite in reference.Nodes){
						overwrite.Binding=FindBinding(objectMapping, overwrite.Name);
					}
				}
				queries.AddNode(query);
			}
			node.AddNode(mappings);
			
			node.DefaultSqlQuery=FindChild<SqlQueryNode>(queries, settings.DefaultQuery);
			node.DefaultObjectSqlMapping=FindChild<ObjectSqlMappingNode>(mappings, settings.DefaultMapping);
			return node;
		}
		
		/// <summary>
		/// The first child of that type and name; null when there is none.
		/// </summary>
		private static T FindChild<T>(ConfigurationNode parent, string name) where T : ConfigurationNode {
			// == is an exact, case-sensitive match; a null name matches a child whose Name is
			// null.
			if(parent != null){
				foreach (ConfigurationNode child in parent.Nodes){
					if(child is T && child.Name == name){
						return (T)child;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Tables are searched in child order, so if two tables each hold a binding "Id", the first
		/// table's binding is returned.
		/// </summary>
		private static ObjectBindingNode FindBinding(ObjectMappingNode objectMapping, string name){
			if(objectMapping != null){
				foreach (ObjectMappingTableNode table in objectMapping.Nodes){
					ObjectBindingNode binding=FindChild<ObjectBindingNode>(table, name);
					if(binding != null){
						return binding;
					}
				}
			}
			return null;
		}
	}
}

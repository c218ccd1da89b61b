/*
 * Drives the object-mapping configuration design plug-in the way the configuration console would.
 * Each test gets its own temporary folder holding an app.config, and a ConfigurationDesignHost
 * loads the plug-in's assembly. Trees are either built through the commands the host offers or
 * opened from a saved file. After saving, the tests reopen the file in a fresh host and read it
 * through FileConfigurationSource and the runtime manager factories, so design-time nodes are
 * checked against what the runtime reads back. One test removes nodes and checks that every
 * reference to them is cleared.
 */
using System;
using System.IO;
using System.Linq;
using BRAMEDEX.EnterpriseLibrary.Data;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Tests.Data;
using Xunit;

namespace Tests.ConfigurationDesign
{
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder, and
        /// Dispose deletes that folder with all its contents.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "backend-design-" + Guid.NewGuid().ToString("N"));

        public PluginTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>The console's part: loads the plug-in and runs its command on the application node.</summary>
        private static ConfigurationDesignHost Start(string file, out ObjectMappingSettingsNode settings)
        {
            ConfigurationDesignHost host = new ConfigurationDesignHost(file);
            host.LoadPlugin(typeof(ObjectMappingConfigurationDesignManager).Assembly);
            // Assert.Single fails the test unless the root offers exactly one command. After that
            // command runs, the root must have exactly one child, which is the settings node.
            ConfigurationNodeCommand command = Assert.Single(host.GetCommands(host.RootNode));
            command.Execute(host.RootNode);
            settings = (ObjectMappingSettingsNode)Assert.Single(host.RootNode.Nodes);
            return host;
        }

        private static T Child<T>(ConfigurationNode parent) where T : ConfigurationNode
        {
            // Single throws when the parent has none or more than one child of type T, so this
            // helper only suits collections the command creates once.
            return parent.Nodes.OfType<T>().Single();
        }

        /// <summary>The console user runs the one command offered on the parent, which adds a T.</summary>
        private static T Add<T>(ConfigurationDesignHost host, ConfigurationNode parent, string name) where T : ConfigurationNode
        {
            // The cast assumes that the parent's single command is an AddChildNodeCommand. Its
            // ChildNode must be a T whose Parent is the given node before the test names it.
            AddChildNodeCommand command = (AddChildNodeCommand)Assert.Single(host.GetCommands(parent));
            command.Execute(parent);
            T child = Assert.IsType<T>(command.ChildNode);
            Assert.Same(parent, child.Parent);
            child.Name = name;
            return child;
        }

        [Fact]
        public void CommandsAddEveryNodeOfATreeThat001Loads()
        {
            string file = Path.Combine(folder, "app.config");
            ObjectMappingSettingsNode settings;
            ConfigurationDesignHost host = Start(file, out settings);
            // The command has already added a default query builder (see the test below), so this
            // one becomes a second builder. Its Type is stored as an assembly-qualified name
            // string.
            Add<QueryBuilderNode>(host, Child<QueryBuilderCollectionNode>(settings), "extra").Type = typeof(GenericSqlQueryBuilder).AssemblyQualifiedName;
            ObjectTypeAssemblyNode assembly = Add<ObjectTypeAssemblyNode>(host, Child<ObjectTypeAssemblyCollectionNode>(settings), "tests");
            assembly.Value = "Tests";
            ObjectTypeDefNode type = Add<ObjectTypeDefNode>(host, Child<ObjectTypeDefCollectionNode>(settings), "Phone");
            // This links the type definition to the "tests" assembly node; removing that assembly
            // clears the link, as the removal test shows.
            type.Assembly = assembly;
            type.Type = typeof(Phone);

            ObjectSqlMappingNode set = Add<ObjectSqlMappingNode>(host, Child<ObjectSqlMappingCollectionNode>(settings), "phones");
            // The command has already created a default mapping set, which stays in the tree; this
            // line makes the new "phones" set the default instead.
            settings.DefaultObjectSqlMapping = set;
            // The name "unnamed" does not last: setting Type renames the mapping after the type
            // definition, so the reopened file shows "Phone".
            ObjectMappingNode mapping = Add<ObjectMappingNode>(host, set, "unnamed");
            mapping.Type = type;
            ObjectMappingTableNode table = Add<ObjectMappingTableNode>(host, mapping, "phone");
            ObjectBindingNode id = Add<ObjectBindingNode>(host, table, "Id");
            id.BoundProperty = "Id";
            id.ColumnName = "id";
            // Only Id is marked as the primary key, which is why the runtime mapping's
            // PrimaryKeyBinding is expected to be "Id".
            id.IsPrimaryKey = true;
            // Number gets a bound property but no column name.
            Add<ObjectBindingNode>(host, table, "Number").BoundProperty = "Number";

            SqlQueryNode query = Add<SqlQueryNode>(host, Child<SqlQueryCollectionNode>(settings), "all phones");
            query.Sql = "SELECT * FROM phone";
            settings.DefaultSqlQuery = query;
            ObjectMappingReferenceNode reference = Add<ObjectMappingReferenceNode>(host, query, "phones");
            // ObjectId "Phone" matches the name the mapping took from its type, and that is how
            // the query reference reaches the mapping.
            reference.ObjectId = "Phone";
            // The overwrite's node name "Number" picks the binding, and OutName renames its output
            // field; the runtime query below is expected to report "phone_number".
            Add<ObjectBindingOverwriteNode>(host, reference, "Number").OutName = "phone_number";
            host.Save();

            // A fresh host with the plug-in loaded must Open the file before the settings node
            // appears under its root.
            ConfigurationDesignHost again = new ConfigurationDesignHost(file);
            again.LoadPlugin(typeof(ObjectMappingConfigurationDesignManager).Assembly);
            again.Open();
            Assert.Equal("Phone", ((ObjectMappingSettingsNode)Assert.Single(again.RootNode.Nodes)).DefaultObjectSqlMapping.Nodes[0].Name);

            IConfigurationSource source = new FileConfigurationSource(file);
            // The manager is created with a null name yet must find "Phone", which only the set
            // made default holds.
            ObjectSqlMapping phone = new ObjectSqlMappingManagerFactory(source).Create(null).GetMapping("Phone");
            Assert.Equal(typeof(Phone).FullName, phone.ObjectType);
            Assert.Equal("Id", phone.PrimaryKeyBinding.PropertyName);
            // The query expected here is "all phones", made default above, with its single
            // reference as its only mapping.
            ObjectSqlQuery loaded = new ObjectSqlQueryManagerFactory(source).Create(null).Query;
            Assert.Equal("phone_number", Assert.Single(loaded.Mappings).GetBinding("Number").OutputFieldName);
        }

        [Fact]
        public void CommandAddsTheSettingsWithTheirDefaults()
        {
            ObjectMappingSettingsNode settings;
            Start(Path.Combine(folder, "app.config"), out settings);

            QueryBuilderNode builder = (QueryBuilderNode)Assert.Single(Child<QueryBuilderCollectionNode>(settings).Nodes);
            // The builder the command adds is flagged as the default, and its type string resolves
            // back to GenericSqlQueryBuilder.
            Assert.True(builder.Default);
            Assert.Equal(typeof(GenericSqlQueryBuilder), Type.GetType(builder.Type));
            Assert.Empty(Child<ObjectTypeAssemblyCollectionNode>(settings).Nodes);
            Assert.Empty(Child<ObjectTypeDefCollectionNode>(settings).Nodes);
            // The command creates exactly one query and one mapping set, and makes each of them
            // the default.
            Assert.Same(Assert.Single(Child<SqlQueryCollectionNode>(settings).Nodes), settings.DefaultSqlQuery);
            Assert.Same(Assert.Single(Child<ObjectSqlMappingCollectionNode>(settings).Nodes), settings.DefaultObjectSqlMapping);
        }

        [Fact]
        public void ReferencesFollowEditsAndClearOnRemoval()
        {
            ObjectMappingSettingsNode settings;
            Start(Path.Combine(folder, "app.config"), out settings);
            // Here nodes are built from their data objects and attached with AddNode, without
            // going through commands, so the reference tracking is tested apart from the commands.
            ObjectTypeAssemblyNode assembly = new ObjectTypeAssemblyNode(new AssemblyData("tests") { Value = "Tests" });
            Child<ObjectTypeAssemblyCollectionNode>(settings).AddNode(assembly);
            ObjectTypeDefNode type = new ObjectTypeDefNode(new TypeData("Person"));
            Child<ObjectTypeDefCollectionNode>(settings).AddNode(type);
            type.Assembly = assembly;
            type.Type = typeof(Person);
            Assert.Same(typeof(Person), type.Type);

            ObjectMappingNode mapping = new ObjectMappingNode(new ObjectMappingData("unnamed"));
            settings.DefaultObjectSqlMapping.AddNode(mapping);
            mapping.Type = type;
            // Setting Type renamed the mapping from "unnamed" to the type definition's name.
            Assert.Equal("Person", mapping.Name);
            ObjectMappingTableNode table = new ObjectMappingTableNode();
            mapping.AddNode(table);
            ObjectBindingNode binding = new ObjectBindingNode(new PropertyBindingData("Age"));
            table.AddNode(binding);
            // The binding finds its type by going up through its table to the mapping, whose Type
            // is the Person definition.
            Assert.Same(typeof(Person), binding.GetReferencedType());

            SqlQueryNode query = settings.DefaultSqlQuery;
            ObjectMappingReferenceNode reference = new ObjectMappingReferenceNode(new MappingReferenceData { ObjectId = "Person" });
            query.AddNode(reference);
            ObjectBindingOverwriteNode overwrite = new ObjectBindingOverwriteNode();
            reference.AddNode(overwrite);
            overwrite.Binding = binding;
            // The overwrite took its name from the bound binding, "Age".
            Assert.Equal("Age", overwrite.Name);
            QueryBuilderNode builder = (QueryBuilderNode)Child<QueryBuilderCollectionNode>(settings).Nodes[0];
            query.QueryBuilder = builder;

            // Each Remove below must clear the reference that another node holds to the removed
            // node. For example, removing the type definition leaves the mapping's Type null.
            binding.Remove();
            Assert.Null(overwrite.Binding);
            builder.Remove();
            Assert.Null(query.QueryBuilder);
            assembly.Remove();
            Assert.Null(type.Assembly);
            type.Remove();
            Assert.Null(mapping.Type);
            query.Remove();
            Assert.Null(settings.DefaultSqlQuery);
            settings.DefaultObjectSqlMapping.Remove();
            Assert.Null(settings.DefaultObjectSqlMapping);
        }

        [Fact]
        public void SaveThenOpenGivesTheSameSettings()
        {
            string file = Path.Combine(folder, "app.config");
            // DataFixture.Mapping is written as the file, so Open reads settings from an existing
            // file rather than from a tree built by commands.
            File.WriteAllText(file, DataFixture.Mapping);
            ConfigurationDesignHost host = new ConfigurationDesignHost(file);
            host.LoadPlugin(typeof(ObjectMappingConfigurationDesignManager).Assembly);
            host.Open();
            ObjectMappingSettingsNode opened = (ObjectMappingSettingsNode)Assert.Single(host.RootNode.Nodes);
            Assert.Equal("adults", opened.DefaultSqlQuery.Name);
            // The first node under the default query is the object reference, and its first child
            // is the overwrite of Name.
            ObjectBindingOverwriteNode overwrite = (ObjectBindingOverwriteNode)opened.DefaultSqlQuery.Nodes[0].Nodes[0];
            Assert.Equal("person_name", overwrite.OutName);
            Assert.Equal("Name", overwrite.Binding.BoundProperty);
            host.Save();
            string saved = File.ReadAllText(file);

            ConfigurationDesignHost again = new ConfigurationDesignHost(file);
            again.LoadPlugin(typeof(ObjectMappingConfigurationDesignManager).Assembly);
            again.Open();
            // Saving, reopening and saving again must give exactly the same text, so the text from
            // one save stays unchanged through any further load-and-save cycle.
            again.Save();
            Assert.Equal(saved, File.ReadAllText(file));

            IConfigurationSource source = new FileConfigurationSource(file);
            // The stored procedure is asked for by name, unlike the mapping and query managers
            // below, which are created with null.
            ObjectStoredProcedure procedure = new ObjectStoredProcedureManagerFactory(source).Create("person_with_phones").StoredProcedure;
            Assert.Equal("p_name", procedure.Mappings[0].GetBinding("Name").InputFieldName);
            ObjectSqlMapping person = new ObjectSqlMappingManagerFactory(source).Create(null).GetMapping("Person");
            Assert.Equal(typeof(Person).FullName, person.ObjectType);
            Assert.Equal("address_id", person.GetBinding("Address").ColumnName);
            Assert.Equal("person_id", person.GetTable("person_detail").JointColumn);
            Assert.Equal("-1", person.GetBinding("Age").NullableValue);
            ObjectSqlQuery adults = new ObjectSqlQueryManagerFactory(source).Create(null).Query;
            // The whole SQL text of the default query is compared as it was saved, parameter
            // marker included.
            Assert.Equal("SELECT p.id, p.name AS person_name, p.age, p.address_id FROM person p WHERE p.age >= @age ORDER BY p.id", adults.SqlText);
            Assert.True(Assert.Single(adults.Mappings).GetBinding("Email").Ignore);
        }
    }
}

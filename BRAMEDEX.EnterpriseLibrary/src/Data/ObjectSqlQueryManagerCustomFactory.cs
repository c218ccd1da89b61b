/*
 * Builds an ObjectSqlQueryManager from configuration when the object builder asks for one by name.
 * The named query's SQL text, query builder type and mapping references are read through
 * ObjectSqlQueryConfigurationView. They are assembled into an ObjectSqlQuery, which the manager
 * wraps. The result is then registered with the build context before it is returned.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder;

using BRAMEDEX.EnterpriseLibrary.Data.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    public class ObjectSqlQueryManagerCustomFactory : ICustomFactory 
	{
        public object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource,
            ConfigurationReflectionCache reflectionCache) 
		{
			ObjectSqlQueryConfigurationView configurationView = new ObjectSqlQueryConfigurationView(configurationSource);

            ObjectSqlQueryManager objectCreated = null;
            SqlQueryData sqlQueryData = configurationView.GetSqlQueryData(name);
            // When no query data exists for the name, nothing is built and null is returned.
            if (sqlQueryData != null)
            {
                ObjectSqlQuery sqlQuery = new ObjectSqlQuery(name);
                
                sqlQuery.SqlText = sqlQueryData.Sql;
                
                QueryBuilderData queryBuilderConfig = configurationView.GetQueryBuilderData(sqlQueryData.QueryBuilder);
                // The configured type name is resolved with Type.GetType and created through its
                // public parameterless constructor; the cast fails if that type does not implement
                // ISqlQueryBuilder.
                ISqlQueryBuilder queryBuilder = (ISqlQueryBuilder)System.Activator.CreateInstance(System.Type.GetType(queryBuilderConfig.Type));
                sqlQuery.QueryBuilder = queryBuilder;
                
                sqlQuery.Mappings = new System.Collections.Generic.List<ObjectSqlMapping>();
                foreach (MappingReferenceData mappingReference in sqlQueryData.Mappings)
                {
                    // ObjectId becomes the mapping's Name and the reference's Name becomes its
                    // MapName.
                    ObjectSqlMapping mapping = new ObjectSqlMapping(mappingReference.ObjectId, mappingReference.Name);
                    // Overwrite bindings go into one table named Overwrites, which is marked
                    // primary so that GetPrimaryTable and query building default to it; a
                    // reference without overwrites gets a mapping with no tables.
                    if (mappingReference.OverwriteBindings != null)
                    {
                        ObjectSqlMappingTable table = new ObjectSqlMappingTable("Overwrites");
                        table.IsPrimary = true;
                        mapping.PrimaryTableName = "Overwrites";

                        foreach (PropertyBindingOverwriteData binding in mappingReference.OverwriteBindings)
                        {
                            ObjectPropertySqlBinding sqlBinding = new ObjectPropertySqlBinding(binding.Name);
                            sqlBinding.Ignore = binding.Ignore;
                            sqlBinding.OutputFieldName = binding.OutName;
                            sqlBinding.InputFieldName = binding.InName;
                            sqlBinding.NullableValue = binding.NullableValue;
                            table.AddBinding(sqlBinding);
                        }
                        mapping.AddTable(table);
                    }
                    sqlQuery.Mappings.Add(mapping);
                }

                objectCreated = new ObjectSqlQueryManager(sqlQuery);
            }

            RegisterObject(context, name, objectCreated);
            return objectCreated;

        }

        private void RegisterObject(IBuilderContext context, string name, ObjectSqlQueryManager createdObject)
        {
            // Registration happens only when both a locator and a local lifetime container are
            // present. The object is then keyed by its type and configuration name in the locator,
            // and added to the lifetime container.
            if (context.Locator != null)
            {
                ILifetimeContainer lifetime = 
                    context.Locator.Get<ILifetimeContainer>(typeof(ILifetimeContainer),SearchMode.Local);
                if (lifetime != null)
                {
                    context.Locator.Add(new DependencyResolutionLocatorKey(typeof(ObjectSqlQueryManager), name), createdObject);
                    lifetime.Add(createdObject);
                }
            }
        }

	}
}

/*
 * Builds the ObjectStorageManager named by the caller. The storage entry found under that name
 * gives a file path, and a second configuration source opened on that file supplies default names,
 * mapping sets, queries and stored procedures. Queries and procedures are built by their own
 * custom factories against the file source, and only their inner Query and StoredProcedure are
 * kept in the storage. The finished manager is registered under the requested name and returned;
 * with no matching entry, null goes through the same registration and return.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration;
using Microsoft.Practices.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    public class ObjectStorageManagerCustomFactory : ICustomFactory
    {
        public object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
        {
            ObjectStorageConfigurationView configurationView = new ObjectStorageConfigurationView(configurationSource);
            ObjectStorageManager createdObject = null;
            ObjectStorageData storageData = configurationView.GetStorageData(name);
            if (storageData != null)
            {
                ObjectStorage storage = new ObjectStorage(name);
                // Everything after this point reads from the file named by FilePath, not from the
                // source the factory was given.
                IConfigurationSource fileConfigurationSource = new FileConfigurationSource(
                    storageData.FilePath);

                ObjectSqlMappingConfigurationView mappingConfigurationView =
                    new ObjectSqlMappingConfigurationView(fileConfigurationSource);

                storage.DefaultMappingName = mappingConfigurationView.ObjectMappingSettings.DefaultMapping;
                storage.DefaultQueryName = mappingConfigurationView.ObjectMappingSettings.DefaultQuery;

                ObjectSqlMappingManagerCustomFactory customFactory = new ObjectSqlMappingManagerCustomFactory();

                foreach (MappingQueryData mappingQueryData in mappingConfigurationView.ObjectMappingSettings.Mappings)
                {
                    // Each listed set is fetched again by name, and sets that come back null are
                    // skipped.
                    MappingQueryData mappingQuery = mappingConfigurationView.GetMappingQueryData(mappingQueryData.Name);
                    if (mappingQuery != null)
                    {
                        foreach (ObjectMappingData objectMappingData in mappingQuery.Objects)
                        {
                            // Object mappings that the mapping factory returns as null are left
                            // out of the storage.
                            ObjectSqlMapping objectMapping = customFactory.GetMappingQuery(mappingConfigurationView,
                                mappingQuery.Name, objectMappingData.Name);
                            if (objectMapping != null)
                            {
                                // Each mapping is tagged with the name of the set it came from
                                // before it is stored.
                                objectMapping.MapName = mappingQuery.Name;
                                storage.AddMapping(objectMapping);
                            }
                        }
                    }
                }

                ObjectSqlQueryManagerCustomFactory queryCustomFactory = new ObjectSqlQueryManagerCustomFactory();
                foreach (SqlQueryData sqlQueryData in mappingConfigurationView.ObjectMappingSettings.Queries)
                {
                    ObjectSqlQueryManager query =
                        (ObjectSqlQueryManager)queryCustomFactory.CreateObject(context, sqlQueryData.Name,
                        fileConfigurationSource, reflectionCache);
                    storage.AddQuery(query.Query);
                }

                ObjectStoredProcedureManagerCustomFactory storedproceduresCustomFactory = new ObjectStoredProcedureManagerCustomFactory();

                // Stored procedures follow the same path through
                // ObjectStoredProcedureManagerCustomFactory, one per configured name.
                foreach (StoredProcedureData storedProcedureData in mappingConfigurationView.ObjectMappingSettings.StoredProcedures)
                {
                    ObjectStoredProcedureManager storedprocedure = (ObjectStoredProcedureManager)
                    storedproceduresCustomFactory.CreateObject(context, storedProcedureData.Name,
                    fileConfigurationSource, reflectionCache);
                    storage.AddStoredProcedure(storedprocedure.StoredProcedure);
                }

                createdObject =
                    new ObjectStorageManager(storage);
            }
            RegisterObject(context, name, createdObject);
            return createdObject;
        }
        /// <summary>
        /// Registration needs both a locator and a lifetime container within it. The manager is
        /// then keyed by its type plus name and handed to the container; otherwise nothing is
        /// recorded.
        /// </summary>
        private void RegisterObject(IBuilderContext context, string name, ObjectStorageManager createdObject)
        {
            if (context.Locator != null)
            {
                ILifetimeContainer container = context.Locator.Get<ILifetimeContainer>(typeof(ILifetimeContainer), SearchMode.Local);
                if (container != null)
                {
                    context.Locator.Add(new DependencyResolutionLocatorKey(typeof(ObjectStorageManager), name), createdObject);
                    container.Add(createdObject);
                }
            }
        }

    }
}

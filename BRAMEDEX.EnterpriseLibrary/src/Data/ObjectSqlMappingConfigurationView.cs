using System.Configuration;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Reads the objectSqlMapping section of the configuration source it is handed.
    /// </summary>
    public class ObjectSqlMappingConfigurationView
    {
        private readonly IConfigurationSource configurationSource;

        public ObjectSqlMappingConfigurationView(IConfigurationSource configurationSource)
        {
            this.configurationSource = configurationSource;
        }

        /// <summary>
        /// Throws when the source has no objectSqlMapping section.
        /// </summary>
        public ObjectMappingSettings ObjectMappingSettings
        {
            get
            {
                ObjectMappingSettings settings = ObjectMappingSettings.GetObjectMappingSettings(configurationSource);
                if (settings == null)
                {
                    throw new ConfigurationErrorsException("The configuration source has no " + ObjectMappingSettings.SectionName + " section");
                }
                return settings;
            }
        }

        /// <summary>
        /// Null for a mapping set that is not configured.
        /// </summary>
        public MappingQueryData GetMappingQueryData(string name)
        {
            return ObjectMappingSettings.Mappings.Get(name);
        }

        /// <summary>
        /// The named query builder; without a name, the one marked default.
        /// </summary>
        public QueryBuilderData GetQueryBuilderData(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                return ObjectMappingSettings.QueryBuilders.Get(name);
            }
            foreach (QueryBuilderData builder in ObjectMappingSettings.QueryBuilders)
            {
                if (builder.Default)
                {
                    return builder;
                }
            }
            return null;
        }

        public TypeData GetObjectQueryData(string name)
        {
            return ObjectMappingSettings.Objects.Types.Get(name);
        }

        public AssemblyData GetAssemblyQueryData(string name)
        {
            return ObjectMappingSettings.Objects.Assemblies.Get(name);
        }
    }

    /// <summary>
    /// Reads the queries of the objectSqlMapping section.
    /// </summary>
    public class ObjectSqlQueryConfigurationView : ObjectSqlMappingConfigurationView
    {
        public ObjectSqlQueryConfigurationView(IConfigurationSource configurationSource) : base(configurationSource) { }

        public SqlQueryData GetSqlQueryData(string name)
        {
            return ObjectMappingSettings.Queries.Get(name);
        }
    }

    /// <summary>
    /// Reads the stored procedures of the objectSqlMapping section.
    /// </summary>
    public class ObjectStoredProcedureConfigurationView : ObjectSqlMappingConfigurationView
    {
        public ObjectStoredProcedureConfigurationView(IConfigurationSource configurationSource) : base(configurationSource) { }

        public StoredProcedureData GetStoredProcedureData(string name)
        {
            return ObjectMappingSettings.StoredProcedures.Get(name);
        }
    }

    /// <summary>
    /// Reads the objectStorage section of the configuration source it is handed.
    /// </summary>
    public class ObjectStorageConfigurationView
    {
        private readonly IConfigurationSource configurationSource;

        public ObjectStorageConfigurationView(IConfigurationSource configurationSource)
        {
            this.configurationSource = configurationSource;
        }

        public ObjectStorageSettings ObjectStorageSettings
        {
            get
            {
                ObjectStorageSettings settings = ObjectStorageSettings.GetObjectStorageSettings(configurationSource);
                if (settings == null)
                {
                    throw new ConfigurationErrorsException("The configuration source has no " + ObjectStorageSettings.SectionName + " section");
                }
                return settings;
            }
        }

        /// <summary>
        /// Null for a storage that is not configured.
        /// </summary>
        public ObjectStorageData GetStorageData(string name)
        {
            return ObjectStorageSettings.Storages.Get(name);
        }
    }
}

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Maps a null storage name to the configured defaultStorage.
    /// </summary>
    internal class ObjectStorageDataRetriever : IConfigurationNameMapper
    {
        public string MapName(string name, IConfigurationSource configSource)
        {
            return name ?? new ObjectStorageConfigurationView(configSource).ObjectStorageSettings.DefaultStorage;
        }
    }

    /// <summary>
    /// Maps a null query name to the configured defaultQuery.
    /// </summary>
    internal class ObjectSqlQueryDataRetriever : IConfigurationNameMapper
    {
        public string MapName(string name, IConfigurationSource configSource)
        {
            return name ?? new ObjectSqlMappingConfigurationView(configSource).ObjectMappingSettings.DefaultQuery;
        }
    }

    /// <summary>
    /// Maps a null mapping set name to the configured defaultMapping.
    /// </summary>
    internal class ObjectSqlMappingDataRetriever : IConfigurationNameMapper
    {
        public string MapName(string name, IConfigurationSource configSource)
        {
            return name ?? new ObjectSqlMappingConfigurationView(configSource).ObjectMappingSettings.DefaultMapping;
        }
    }
}

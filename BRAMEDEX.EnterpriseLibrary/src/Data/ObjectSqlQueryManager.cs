using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Manager class for the ObjectSqlQueryManagerCustomFactory. Needed in order to use the Enterprise Library configuration tool.
    /// </summary>
    [ConfigurationNameMapper(typeof(ObjectSqlQueryDataRetriever))]
    [CustomFactory(typeof(ObjectSqlQueryManagerCustomFactory))]
    public class ObjectSqlQueryManager
    {
        ObjectSqlQuery query;

        /// <summary>
        /// Created through ObjectSqlQueryManagerCustomFactory, since the constructor is internal;
        /// the query passed in is returned unchanged by Query.
        /// </summary>
        internal ObjectSqlQueryManager(ObjectSqlQuery query)
        {
            this.query = query;
        }

        /// <summary>
        /// Gets the Object SQL Query.
        /// </summary>
        /// <value>The Object SQL Query.</value>
        public ObjectSqlQuery Query
        {
            get
            {
                return query;
            }
        }
    }
}

using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Manager class for the ObjectStorageManagerCustomFactory. Needed in order to use the Enterprise Library configuration tool.
    /// </summary>
    [ConfigurationNameMapper(typeof(ObjectStorageDataRetriever))]
    [CustomFactory(typeof(ObjectStorageManagerCustomFactory))]
    public class ObjectStorageManager
    {
        ObjectStorage store;

        /// <summary>
        /// Created through ObjectStorageManagerCustomFactory, since the constructor is internal;
        /// the storage passed in is returned unchanged by Storage.
        /// </summary>
        internal ObjectStorageManager(ObjectStorage store)
        {
            this.store = store;
        }

        /// <summary>
        /// Gets the Object Storage.
        /// </summary>
        /// <value>The Object Storage.</value>
        public ObjectStorage Storage
        {
            get
            {
                return store;
            }
        }
    }
}

using System.Collections.Generic;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// The object mappings of one mapping set, by object name.
    /// </summary>
    public class ObjectSqlMappingSet
    {
        private readonly Dictionary<string, ObjectSqlMapping> mappings = new Dictionary<string, ObjectSqlMapping>();

        public Dictionary<string, ObjectSqlMapping> Mappings
        {
            get { return mappings; }
        }

        public void AddObjectMapping(ObjectSqlMapping mapping)
        {
            mappings.Add(mapping.Name, mapping);
        }

        /// <summary>
        /// Null for an object the set does not map.
        /// </summary>
        public ObjectSqlMapping GetObjectMapping(string objectName)
        {
            ObjectSqlMapping mapping;
            return objectName != null && mappings.TryGetValue(objectName, out mapping) ? mapping : null;
        }
    }
}

/*
 * Runs named queries and stored procedures kept in an ObjectStorage and turns their rows into
 * objects. Each public path first looks the query or procedure up by id and resolves every mapping
 * reference in it, cursors included, into a full mapping via GetMapping and OverwriteMapping. The
 * object-list helpers then read each result set through ReadResultSet, while the DataSet and
 * reader methods return raw results. Empty ids fall back to the storage defaults for queries and
 * mapping sets, but not for procedures.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using Microsoft.Practices.ObjectBuilder;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    public class ObjectQueryManager : ObjectQueryRunnerBase
    {
        /// <summary>
        /// Source of all named queries, procedures and mapping sets; set once by the constructor
        /// and only read afterwards.
        /// </summary>
        private ObjectStorage store;
        public ObjectQueryManager(ObjectStorage storage)
        {
            store = storage;
        }


        /// <summary>
        /// Builds a clone of the query whose Mappings is a new list. For each reference, the full
        /// mapping found by MapName and Name is cloned, given the reference's MapName, passed with
        /// the reference to OverwriteMapping, and added as a further clone. The list being
        /// enumerated is the original's, not the one being filled.
        /// </summary>
        protected ObjectSqlQuery ResolveQueryMappings( ObjectSqlQuery objectQuery )
        {
            ObjectSqlQuery resolvedQuery = (ObjectSqlQuery)objectQuery.Clone();
            resolvedQuery.Mappings = new List<ObjectSqlMapping>();
            foreach (ObjectSqlMapping mapping in objectQuery.Mappings)
            {
                ObjectSqlMapping resolvedMapping = (ObjectSqlMapping)GetMapping(mapping.MapName, mapping.Name).Clone();
                // An empty MapName stays empty on the result, even though the lookup above used
                // the default mapping set.
                resolvedMapping.MapName = mapping.MapName;
                OverwriteMapping(resolvedMapping, mapping);

                resolvedQuery.Mappings.Add((ObjectSqlMapping)resolvedMapping.Clone());
            }

            return resolvedQuery;
        }

        /// <summary>
        /// Resolves the procedure's own mappings as ResolveQueryMappings does, then rebuilds each
        /// cursor as a new ObjectStoredProcedureCursor whose mappings are resolved the same way,
        /// keeping cursor order.
        /// </summary>
        protected ObjectStoredProcedure ResolveStoredProcedureMappings(ObjectStoredProcedure objectStoredProcedure)
        {
            ObjectStoredProcedure resolvedStoredProcedure = (ObjectStoredProcedure)objectStoredProcedure.Clone();
            resolvedStoredProcedure.Mappings = new List<ObjectSqlMapping>();
            foreach (ObjectSqlMapping mapping in objectStoredProcedure.Mappings)
            {
                ObjectSqlMapping resolvedMapping = (ObjectSqlMapping)GetMapping(mapping.MapName, mapping.Name).Clone();
                resolvedMapping.MapName = mapping.MapName;
                OverwriteMapping(resolvedMapping, mapping);

                resolvedStoredProcedure.Mappings.Add((ObjectSqlMapping)resolvedMapping.Clone());
            }

            // Cursors is always a new list, empty when the source has none, so callers can
            // enumerate it without a null check.
            resolvedStoredProcedure.Cursors = new List<ObjectStoredProcedureCursor>();
            if (objectStoredProcedure.Cursors != null)
            {
                foreach (ObjectStoredProcedureCursor cursor in objectStoredProcedure.Cursors)
                {
                    ObjectStoredProcedureCursor cloneCursor = new ObjectStoredProcedureCursor(cursor.Name);
                    cloneCursor.Name = cursor.Name;
                    cloneCursor.Mappings = new List<ObjectSqlMapping>();
                    foreach (ObjectSqlMapping mapping in cursor.Mappings)
                    {
                        ObjectSqlMapping resolvedMapping = (ObjectSqlMapping)GetMapping(mapping.MapName, mapping.Name).Clone();
                        resolvedMapping.MapName = mapping.MapName;
                        OverwriteMapping(resolvedMapping, mapping);

                        cloneCursor.Mappings.Add((ObjectSqlMapping)resolvedMapping.Clone());
                    }
                    resolvedStoredProcedure.Cursors.Add(cloneCursor);
                }
            }

            return resolvedStoredProcedure;
        }

        /// <summary>
        /// Unlike GetQuery and GetMappingSet, a null or empty id has no default here and returns
        /// null.
        /// </summary>
        public virtual ObjectStoredProcedure GetStoredProcedure(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            return store.GetStoredProcedure(id);
        }

        public virtual ObjectSqlQuery GetQuery(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return store.GetQuery(store.DefaultQueryName);
            }
            return store.GetQuery(id);
        }

        /// <summary>
        /// A mapping reference with no MapName resolves here to the storage's DefaultMappingName
        /// set.
        /// </summary>
        public virtual ObjectSqlMappingSet GetMappingSet(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return store.GetMappingSet(store.DefaultMappingName);
            }
            return store.GetMappingSet(id);
        }

        /// <summary>
        /// For example, GetMapping("", "A") looks up object "A" in the default mapping set.
        /// </summary>
        public override ObjectSqlMapping GetMapping(string mappingId, string objectId)
        {
            ObjectSqlMappingSet mappingSet = GetMappingSet(mappingId);
            return mappingSet.GetObjectMapping(objectId);
        }

        /// <summary>
        /// The reader is opened for the resolved query and disposed once its single result set has
        /// been read into the list.
        /// </summary>
        protected override IList ExecuteQueryByNameHelper(Database database, string queryId, object inputObject, bool recursive)
        {
            IList list = new ArrayList();
            ObjectSqlQuery query = ResolveQueryMappings(GetQuery(queryId));
            using (IDataReader reader = ExecuteDatareaderQueryByNameHelper(database, query, inputObject))
            {
                ReadResultSet(database, reader, query.Mappings, recursive, list);
            }
            return list;
        }

        /// <summary>
        /// The first result set is read through the procedure's mappings, then each cursor, in
        /// order, reads the next result set through its own.
        /// </summary>
        protected override IList ExecuteStoredProcedureByNameHelper(Database database, string storedProcedureId, object inputObject, bool recursive)
        {
            IList list = new ArrayList();
            ObjectStoredProcedure storedProcedure = ResolveStoredProcedureMappings(GetStoredProcedure(storedProcedureId));
            using (DbCommand sprocCommand = PrepareStoredProcedureCommandInputs(database, storedProcedure, inputObject))
            {
                using (IDataReader reader = database.ExecuteReader(sprocCommand))
                {
                    ReadResultSet(database, reader, storedProcedure.Mappings, recursive, list);
                    foreach (ObjectStoredProcedureCursor cursor in storedProcedure.Cursors)
                    {
                        // If the reader has fewer result sets than there are configured cursors,
                        // the remaining cursors are skipped instead of failing. Rows from every
                        // set go into one flat list, so objects from different cursors are told
                        // apart only by their order.
                        if (!reader.NextResult())
                        {
                            break;
                        }
                        ReadResultSet(database, reader, cursor.Mappings, recursive, list);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Reads the rest of the current result set; every row gives one object per mapping.
        /// </summary>
        private void ReadResultSet(Database database, IDataReader reader, List<ObjectSqlMapping> mappings, bool recursive, IList list)
        {
            // With two mappings and three rows, six objects are added: row 1 through mapping 1
            // then mapping 2, then row 2, and so on. An empty mappings list adds nothing but still
            // consumes the rows.
            while (reader.Read())
            {
                foreach (ObjectSqlMapping mapping in mappings)
                {
                    list.Add(GetObjectFromReaderPosition(database, reader, mapping, recursive));
                }
            }
        }

        public override DataSet ExecuteDatasetStoredProcedureByName(Database database, string storedProcedureId, object inputObject)
        {
            ObjectStoredProcedure storedProcedure = ResolveStoredProcedureMappings(GetStoredProcedure(storedProcedureId));
            using (DbCommand sprocCommand = PrepareStoredProcedureCommandInputs(database, storedProcedure, inputObject))
            {
                return database.ExecuteDataSet(sprocCommand);
            }
        }

        public override DataSet ExecuteDatasetQueryByName(Database database, string queryId, object inputObject)
        {
            ObjectSqlQuery query = ResolveQueryMappings(GetQuery(queryId));
            using (DbCommand command = PrepareCommandInputs(database, query, inputObject))
            {
                return database.ExecuteDataSet(command);
            }
        }

        /// <summary>
        /// The reader is returned open and undisposed, so closing it is left to the caller.
        /// </summary>
        public override IDataReader ExecuteDatareaderQueryByName(Database database, string queryId, object inputObject)
        {
            ObjectSqlQuery query = ResolveQueryMappings(GetQuery(queryId));

            return ExecuteDatareaderQueryByNameHelper(database, query, inputObject);
        }
    }
}

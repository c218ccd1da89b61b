/*
 * Declares the operations that run configured SQL and stored procedures against an Enterprise
 * Library Database. They turn rows into mapped objects, and turn objects back into rows through
 * persist and remove. The object operations come in pairs, one without and one with a mapping set
 * name. The query and lookup operations also have Lightweight variants beside the full ones.
 */
using System.Collections;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Runs the named queries and stored procedures of an object storage, and finds, saves and
    /// removes mapped objects, on a database.
    /// </summary>
    public interface IObjectQueryRunner
    {
        /// <summary>
        /// Returns the mapping of objectId within the mapping set named mappingId.
        /// </summary>
        ObjectSqlMapping GetMapping(string mappingId, string objectId);
        object GetMappingObjectInstance(ObjectSqlMapping mapping);
        /// <summary>
        /// Results of a stored procedure come back either as a list of mapped objects or as a
        /// DataSet.
        /// </summary>
        IList ExecuteStoredProcedureByName(Database database, string storedProcedureId, object inputObject);
        DataSet ExecuteDatasetStoredProcedureByName(Database database, string storedProcedureId, object inputObject);
        IList ExecuteQueryByName(Database database, string queryId, object inputObject);
        IList ExecuteQueryByNameLightweight(Database database, string queryId, object inputObject);
        DataSet ExecuteDatasetQueryByName(Database database, string queryId, object inputObject);
        IDataReader ExecuteDatareaderQueryByName(Database database, string queryId, object inputObject);
        /// <summary>
        /// A primary key lookup returns a single object, while a property lookup returns an IList.
        /// </summary>
        object QueryObjectByPrimaryKey(Database database, string objectId, object pkValue);
        object QueryObjectByPrimaryKey(Database database, string mappingId, string objectId, object pkValue);
        object QueryObjectByPrimaryKeyLightweight(Database database, string objectId, object pkValue);
        object QueryObjectByPrimaryKeyLightweight(Database database, string mappingId, string objectId, object pkValue);
        IList QueryObjectByProperty(Database database, string objectId, string propertyName, object inputValue);
        IList QueryObjectByProperty(Database database, string mappingId, string objectId, string propertyName, object inputValue);
        IList QueryObjectByPropertyLightweight(Database database, string objectId, string propertyName, object inputValue);
        IList QueryObjectByPropertyLightweight(Database database, string mappingId, string objectId, string propertyName, object inputValue);
        int PersistObject(Database database, string objectId, object objectToPersist);
        int PersistObject(Database database, string mappingId, string objectId, object objectToPersist);
        int RemoveObject(Database database, string objectId, object objectToRemove);
        int RemoveObject(Database database, string mappingId, string objectId, object objectToRemove);
    }
}

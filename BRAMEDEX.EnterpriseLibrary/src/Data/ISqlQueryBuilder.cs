using System;
using System.Data;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Writes the SQL statements of a mapping and reads its values back.
    /// </summary>
    public interface ISqlQueryBuilder
    {
        ISqlParser SqlParser { get; }

        /// <summary>
        /// The select of one object by its primary key.
        /// </summary>
        string BuildSqlQueryString(ObjectSqlMapping mapping);

        /// <summary>
        /// The select of the objects whose binding equals the bound property's value; for a
        /// collection binding, the referenced rows whose joint column holds the mapping's key.
        /// </summary>
        string BuildSqlQueryString(ObjectSqlMapping mapping, string bindingName);

        string BuildSqlInsertString(ObjectSqlMapping mapping, string tableName);

        string BuildSqlUpdateString(ObjectSqlMapping mapping, string tableName);

        string BuildSqlDeleteString(ObjectSqlMapping mapping, string tableName);

        /// <summary>
        /// The reader's value at ordinal as a value of propertyType; null for a database null.
        /// </summary>
        object CastObjectFromReader(IDataReader reader, int ordinal, string sqlType, Type propertyType);
    }
}

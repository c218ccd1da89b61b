using System.Collections.Generic;
using System.Data;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Knows a database's parameter syntax and the sqlType names of the mapping configuration.
    /// </summary>
    public interface ISqlParser
    {
        /// <summary>
        /// The names of the input parameters in the SQL text, without their prefix.
        /// </summary>
        List<string> GetInputParameterNames(string sqlText);

        /// <summary>
        /// The parameter as written in SQL text, such as @id.
        /// </summary>
        string BuildInputParameterName(string paramName);

        DbType GetDbTypeFromString(string sqlType);

        /// <summary>
        /// The configured nullable-value text as a value of the sqlType.
        /// </summary>
        object GetNullableObjectValue(string nullableValue, string sqlType);
    }
}

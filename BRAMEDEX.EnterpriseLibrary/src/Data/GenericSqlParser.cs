/*
 * Translates between SQL text that writes its parameters as @name and the values the mapping
 * configuration gives as strings. GetInputParameterNames scans text for parameters, and
 * BuildInputParameterName writes a name back in the same syntax. GetNullableObjectValue resolves a
 * sqlType name through GetDbTypeFromString, then through the private GetClrType table, and
 * converts the configured text to the resulting CLR type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Text.RegularExpressions;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// The parser of SQL whose parameters are written @name.
    /// </summary>
    public class GenericSqlParser : ISqlParser
    {
        private static readonly Regex parameterPattern = new Regex(@"@(\w+)");

        public GenericSqlParser() { }

        public virtual List<string> GetInputParameterNames(string sqlText)
        {
            List<string> names = new List<string>();
            // Null text gives an empty list instead of an exception.
            if (sqlText != null)
            {
                foreach (Match match in parameterPattern.Matches(sqlText))
                {
                    names.Add(match.Groups[1].Value);
                }
            }
            return names;
        }

        public virtual string BuildInputParameterName(string paramName)
        {
            return "@" + paramName;
        }

        /// <summary>
        /// Takes a DbType name, else an SqlDbType name, in any letter case; no type is Object.
        /// </summary>
        public virtual DbType GetDbTypeFromString(string sqlType)
        {
            if (string.IsNullOrEmpty(sqlType))
            {
                return DbType.Object;
            }
            DbType dbType;
            // DbType is tried first, so a name that both enums define, such as DateTime or
            // Decimal, is read as the DbType.
            if (Enum.TryParse(sqlType, true, out dbType))
            {
                return dbType;
            }
            SqlDbType sqlDbType;
            if (Enum.TryParse(sqlType, true, out sqlDbType))
            {
                // SqlParameter translates the SqlDbType to its DbType; for example "nvarchar"
                // parses as SqlDbType.NVarChar, which becomes DbType.String.
                SqlParameter parameter = new SqlParameter();
                parameter.SqlDbType = sqlDbType;
                return parameter.DbType;
            }
            throw new ArgumentException("Unknown sqlType " + sqlType, "sqlType");
        }

        public virtual object GetNullableObjectValue(string nullableValue, string sqlType)
        {
            if (nullableValue == null)
            {
                // A missing nullable value returns at once, without resolving the sqlType.
                return null;
            }
            // An unknown sqlType throws here through GetDbTypeFromString, while an empty one
            // becomes Object and therefore string.
            Type type = GetClrType(GetDbTypeFromString(sqlType));
            // Guid and DateTimeOffset are parsed directly because Convert.ChangeType cannot
            // convert a string to either type.
            if (type == typeof(Guid))
            {
                return new Guid(nullableValue);
            }
            if (type == typeof(DateTimeOffset))
            {
                return DateTimeOffset.Parse(nullableValue, CultureInfo.InvariantCulture);
            }
            // The invariant culture makes "1.5" with sqlType Decimal give 1.5m under any thread
            // culture.
            return Convert.ChangeType(nullableValue, type, CultureInfo.InvariantCulture);
        }

        private static Type GetClrType(DbType dbType)
        {
            // Any DbType without a case here, such as Object, Binary or String, falls to string.
            switch (dbType)
            {
                case DbType.Boolean: return typeof(bool);
                case DbType.Byte: return typeof(byte);
                case DbType.SByte: return typeof(sbyte);
                case DbType.Int16: return typeof(short);
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.UInt16: return typeof(ushort);
                case DbType.UInt32: return typeof(uint);
                case DbType.UInt64: return typeof(ulong);
                case DbType.Single: return typeof(float);
                case DbType.Double: return typeof(double);
                case DbType.Decimal:
                case DbType.Currency:
                case DbType.VarNumeric: return typeof(decimal);
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2: return typeof(DateTime);
                case DbType.DateTimeOffset: return typeof(DateTimeOffset);
                case DbType.Guid: return typeof(Guid);
                default: return typeof(string);
            }
        }
    }
}

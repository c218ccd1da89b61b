/*
 * Plugs Oracle into the Enterprise Library data block: the assembler named in the attribute on
 * OracleDatabase builds it from the connection string, and OracleDatabase runs commands through
 * the Oracle client factory. Parameter names carry a colon prefix: OracleDatabase adds it to
 * names, OracleSqlParser adds it when building names and leaves it off names read from SQL text,
 * and OracleSqlQueryBuilder exposes that parser.
 */
using System;

using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;

using Microsoft.Practices.EnterpriseLibrary.Common;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Configuration;
 
using Oracle.DataAccess.Client;

namespace BRAMEDEX.EnterpriseLibrary.Data.Oracle
{
    class OracleDatabaseAssembler : IDatabaseAssembler
    {

        public Database Assemble(string name,
                                 System.Configuration.ConnectionStringSettings connectionStringSettings,
                                 IConfigurationSource configurationSource)
        {
            // The name and configuration source are not used; only the connection string reaches
            // the database.
            return new OracleDatabase(connectionStringSettings.ConnectionString);
        }
    }

    public class OracleSqlQueryBuilder : GenericSqlQueryBuilder
    {
        private ISqlParser parser;

        public OracleSqlQueryBuilder()
        {
            this.parser = new OracleSqlParser();
        }

        public override ISqlParser SqlParser
        {
            get { return parser; }
        }

    }

    public class OracleSqlParser : GenericSqlParser
    {
        public OracleSqlParser()
            : base()
        { }

        public override List<string> GetInputParameterNames(string sqlText)
        {
            List<string> names = new List<string>();

            // Matches a colon and the word characters after it. String literals are matched whole
            // and skipped, so a colon in 'HH24:MI' or in an assignment ":=" gives no name.
            Regex regex = new Regex(@"'[^']*'|:(\w+)");
            // Repeated names are kept in order of appearance, so "WHERE a = :id OR b = :id" gives
            // ["id", "id"].
            foreach (Match match in regex.Matches(sqlText))
                if (match.Groups[1].Success)
                    names.Add(match.Groups[1].Value);

            return names;
        }

        public override string BuildInputParameterName(string paramName)
        {
            return ":" + paramName;
        }
    }

    [DatabaseAssembler(typeof(OracleDatabaseAssembler))]
    public class OracleDatabase : Database
    {

        public OracleDatabase(string connectionString)
            : base(connectionString, OracleClientFactory.Instance)
        {
        }

        protected char ParameterToken { get { return ':'; } }

        protected override int UserParametersStartIndex()
        {
            return 0;
        }
        public override string BuildParameterName(string name)
        {
            // A null or empty name is returned unchanged, as is one already starting with the
            // colon, so "id" becomes ":id" but ":id" stays ":id".
            if (!(string.IsNullOrEmpty(name) || name.StartsWith(this.ParameterToken.ToString())))
            {
                return name.Insert(0, new string(ParameterToken, 1));
            }
            return name;
        }

        protected override void DeriveParameters(DbCommand discoveryCommand)
        {
            // The cast throws InvalidCastException if the command is not an OracleCommand.
            OracleCommandBuilder.DeriveParameters((OracleCommand)discoveryCommand);
        }
    }
}

// Stand-in for Oracle's ODP.NET (Oracle.DataAccess.Client), which can't be had here, and for an
// Oracle server: the factory hands on to Mono.Data.Sqlite's, which takes Oracle-style :name
// parameters as they are. SQLite keeps no stored procedures, so their parameters can't be derived.
using System;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        private readonly DbProviderFactory sqlite = DbProviderFactories.GetFactory("Mono.Data.Sqlite");

        private OracleClientFactory()
        {
        }

        public override DbConnection CreateConnection()
        {
            return sqlite.CreateConnection();
        }

        public override DbCommand CreateCommand()
        {
            return sqlite.CreateCommand();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return sqlite.CreateDataAdapter();
        }
    }

    /// <summary>An ODP.NET command; the SQLite commands this stand-in hands out are not of this type.</summary>
    public abstract class OracleCommand : DbCommand
    {
    }

    public static class OracleCommandBuilder
    {
        public static void DeriveParameters(OracleCommand command)
        {
            throw new NotSupportedException("The Oracle stand-in runs on SQLite, which keeps no stored procedures to derive parameters from");
        }
    }
}

// Stand-in for Microsoft Enterprise Library's Data block (served by no registry): a database over
// a connection string and an ADO.NET provider factory, with the members this project calls.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public abstract class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory dbProviderFactory;

        protected Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            this.connectionString = connectionString;
            this.dbProviderFactory = dbProviderFactory;
        }

        public virtual DbConnection CreateConnection()
        {
            DbConnection connection = dbProviderFactory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        public virtual string BuildParameterName(string name)
        {
            return name;
        }

        protected virtual int UserParametersStartIndex()
        {
            return 0;
        }

        protected abstract void DeriveParameters(DbCommand discoveryCommand);

        public DbCommand GetSqlStringCommand(string query)
        {
            return CreateCommand(CommandType.Text, query);
        }

        public DbCommand GetStoredProcCommand(string storedProcedureName)
        {
            return CreateCommand(CommandType.StoredProcedure, storedProcedureName);
        }

        private DbCommand CreateCommand(CommandType commandType, string commandText)
        {
            DbCommand command = dbProviderFactory.CreateCommand();
            command.CommandType = commandType;
            command.CommandText = commandText;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = BuildParameterName(name);
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>The reader closes its connection when it is closed.</summary>
        public virtual IDataReader ExecuteReader(DbCommand command)
        {
            DbConnection connection = CreateConnection();
            connection.Open();
            try
            {
                command.Connection = connection;
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                connection.Close();
                throw;
            }
        }

        /// <summary>The reader runs on the transaction's connection, which stays open.</summary>
        public virtual IDataReader ExecuteReader(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteReader();
        }

        public virtual DataSet ExecuteDataSet(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                DbDataAdapter adapter = dbProviderFactory.CreateDataAdapter();
                adapter.SelectCommand = command;
                DataSet dataSet = new DataSet();
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        public virtual int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteNonQuery();
        }

        private static void PrepareCommand(DbCommand command, DbTransaction transaction)
        {
            command.Connection = transaction.Connection;
            command.Transaction = transaction;
        }
    }

    /// <summary>Builds a database of the type that carries the DatabaseAssemblerAttribute.</summary>
    public interface IDatabaseAssembler
    {
        Database Assemble(string name, ConnectionStringSettings connectionStringSettings, IConfigurationSource configurationSource);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DatabaseAssemblerAttribute : Attribute
    {
        private readonly Type assemblerType;

        public DatabaseAssemblerAttribute(Type assemblerType)
        {
            this.assemblerType = assemblerType;
        }

        public Type AssemblerType
        {
            get { return assemblerType; }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>A database of any ADO.NET provider, which knows nothing of its parameter syntax.</summary>
    public class GenericDatabase : Database
    {
        public GenericDatabase(string connectionString, DbProviderFactory dbProviderFactory)
            : base(connectionString, dbProviderFactory)
        {
        }

        protected override void DeriveParameters(DbCommand discoveryCommand)
        {
            throw new NotSupportedException("A generic database can't discover the parameters of a stored procedure");
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    using Microsoft.Practices.EnterpriseLibrary.Data.Configuration;

    /// <summary>
    /// Builds the database that a connection string of the application's configuration names: the
    /// dataConfiguration section maps its provider to a database type, whose DatabaseAssembler
    /// builds it; an unmapped provider gives a GenericDatabase over the registered provider factory.
    /// </summary>
    public static class DatabaseFactory
    {
        public static Database CreateDatabase(string name)
        {
            IConfigurationSource source = new SystemConfigurationSource();
            ConnectionStringSettings connectionString = ConfigurationManager.ConnectionStrings[name];
            if (connectionString == null)
                throw new ConfigurationErrorsException("No connection string named " + name);
            DatabaseSettings settings = (DatabaseSettings)source.GetSection(DatabaseSettings.SectionName);
            DbProviderMapping mapping = settings == null ? null : settings.ProviderMappings.Get(connectionString.ProviderName);
            // A provider with no mapping gives a GenericDatabase in this stub, unlike Enterprise
            // Library, whose own mappings give SqlDatabase for System.Data.SqlClient and
            // OracleDatabase for System.Data.OracleClient even without a dataConfiguration
            // section.
            if (mapping == null)
                return new GenericDatabase(connectionString.ConnectionString, DbProviderFactories.GetFactory(connectionString.ProviderName));

            Type databaseType = Type.GetType(mapping.DatabaseTypeName, true);
            DatabaseAssemblerAttribute assembler = (DatabaseAssemblerAttribute)Attribute.GetCustomAttribute(databaseType, typeof(DatabaseAssemblerAttribute));
            if (assembler == null)
                throw new ConfigurationErrorsException("Database type " + databaseType.FullName + " has no DatabaseAssembler attribute");
            return ((IDatabaseAssembler)Activator.CreateInstance(assembler.AssemblerType, true)).Assemble(name, connectionString, source);
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data.Configuration
{
    /// <summary>The dataConfiguration section: which database type serves each ADO.NET provider.</summary>
    public class DatabaseSettings : SerializableConfigurationSection
    {
        public const string SectionName = "dataConfiguration";
        private const string providerMappingsProperty = "providerMappings";

        [ConfigurationProperty(providerMappingsProperty)]
        public NamedElementCollection<DbProviderMapping> ProviderMappings
        {
            get { return (NamedElementCollection<DbProviderMapping>)this[providerMappingsProperty]; }
        }
    }

    /// <summary>A provider's invariant name and the assembly-qualified name of its database type.</summary>
    public class DbProviderMapping : NamedConfigurationElement
    {
        private const string databaseTypeProperty = "databaseType";

        [ConfigurationProperty(databaseTypeProperty, IsRequired = true)]
        public string DatabaseTypeName
        {
            get { return (string)this[databaseTypeProperty]; }
            set { this[databaseTypeProperty] = value; }
        }
    }
}

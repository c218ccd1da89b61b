/*
 * Creates the database that the application configuration calls "oracle" and makes sure its book
 * table exists through a raw connection. It then builds an object storage manager from the same
 * configuration and uses its query runner to save, fetch by primary key and delete one Book
 * against that database, printing each result.
 */
using System;
using System.Data.Common;
using BRAMEDEX.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Example
{
    public class Book
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    /// <summary>Runs 001's storage on 003's OracleDatabase, over the Oracle stand-in.</summary>
    public static class Program
    {
        public static void Main()
        {
            // Relative paths used after this point resolve against the program's own folder rather
            // than the folder it was started from.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Database database = DatabaseFactory.CreateDatabase("oracle");
            Console.WriteLine("database: " + database.GetType().Name);
            using (DbConnection connection = database.CreateConnection())
            {
                connection.Open();
                DbCommand command = connection.CreateCommand();
                // IF NOT EXISTS lets the program run again over an existing table without failing.
                command.CommandText = "CREATE TABLE IF NOT EXISTS book (id INTEGER PRIMARY KEY, title TEXT)";
                command.ExecuteNonQuery();
            }
            IObjectQueryRunner runner = new ObjectStorageManagerFactory(new SystemConfigurationSource()).Create(null).Storage.GetQueryRunner();
            Book book = new Book { Id = 1, Title = "Oracle mapping" };
            Console.WriteLine("saved rows: " + runner.PersistObject(database, "Book", book));
            // The cast assumes the runner hands back a Book for the "Book" mapping.
            Console.WriteLine("found: " + ((Book)runner.QueryObjectByPrimaryKey(database, "Book", 1)).Title);
            Console.WriteLine("removed rows: " + runner.RemoveObject(database, "Book", book));
        }
    }
}

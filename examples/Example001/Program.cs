/*
 * Runs three demonstrations in turn against configuration files beside the executable. It creates
 * the book table, then saves, finds and removes one Book through the object query runner. It looks
 * up a Greeter in a naming context, then sends the Book through a message queue and waits for
 * Printer to report it.
 */
using System;
using System.Configuration;
using System.Messaging;
using System.Threading;
using BRAMEDEX.EnterpriseLibrary.Data;
using BRAMEDEX.EnterpriseLibrary.Messaging;
using BRAMEDEX.EnterpriseLibrary.Naming;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MySqlConnector;

namespace Example
{
    [Serializable]
    public class Book
    {
        public int Id { get; set; }
        public string Title { get; set; }
    }

    public class Greeter
    {
        public string Text { get; set; }
    }

    public class Printer : IMessageProcessor
    {
        /// <summary>
        /// Main never creates a Printer; the sink gets only its type name, so this static event is
        /// how Main learns that a message arrived.
        /// </summary>
        public static readonly ManualResetEvent Done = new ManualResetEvent(false);

        public void Process(Message message)
        {
            Console.WriteLine("received: " + ((Book)message.Body).Title + " (" + message.Label + ")");
            Done.Set();
        }
    }

    /// <summary>Uses 001's storage, naming context and message queues with their configuration files.</summary>
    public static class Program
    {
        public static void Main()
        {
            // Makes the relative "ondi.config" path resolve beside the executable.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            Database database = new GenericDatabase(ConfigurationManager.ConnectionStrings["mariadb"].ConnectionString, MySqlConnectorFactory.Instance);
            using (var connection = (MySqlConnection)database.CreateConnection())
            {
                connection.Open();
                new MySqlCommand("CREATE TABLE IF NOT EXISTS book (id INT PRIMARY KEY, title VARCHAR(80))", connection).ExecuteNonQuery();
            }
            // The runner is taken from the storage of the ObjectStorageManager built from the
            // application configuration.
            IObjectQueryRunner runner = new ObjectStorageManagerFactory(new SystemConfigurationSource()).Create(null).Storage.GetQueryRunner();
            Book book = new Book { Id = 1, Title = "Object mapping" };
            Console.WriteLine("saved rows: " + runner.PersistObject(database, "Book", book));
            // Key 1 matches the Id saved just above; removal comes last so this lookup still finds
            // the row.
            Console.WriteLine("found: " + ((Book)runner.QueryObjectByPrimaryKey(database, "Book", 1)).Title);
            Console.WriteLine("removed rows: " + runner.RemoveObject(database, "Book", book));

            InitialContext context = new InitialContext("ondi.config");
            Console.WriteLine("looked up: " + ((Greeter)context.Lookup("greeter")).Text);

            MessageSinkInfo info = new MessageSinkInfo();
            info.Type = "public";
            info.Path = "example001";
            info.Processor = "Example.Printer, Example001";
            new MessageSource(info).SendObjectMessage(book, "new book");
            MessageSink sink = new MessageSink(info);
            // Waits at most ten seconds; if nothing arrives, the sink is closed anyway.
            Printer.Done.WaitOne(TimeSpan.FromSeconds(10));
            sink.Close();
        }
    }
}

/*
 * Tests a message source and sink over queues, the way queue names are formed, an endpoint's XML
 * round trip and level-based logging. Each test instance gets a new temporary folder holding a
 * logging config that sends the file log to messages.log, and Dispose deletes the folder. A sink
 * hands each message it receives to Collector, which stores it in one static blocking collection.
 * Tests read that collection through Next, in the order the messages arrived. Tests that read it
 * hold a lock on it so they cannot take each other's messages. Info gives each call a GUID-based
 * queue path, so no two tests use the same queue.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Messaging;
using System.Xml.Serialization;
using BRAMEDEX.EnterpriseLibrary.Common.Logging;
using BRAMEDEX.EnterpriseLibrary.Messaging;
using BRAMEDEX.EnterpriseLibrary.Naming;
using Xunit;

namespace Tests.Messaging
{
    [Serializable]
    public class Order
    {
        public int Number;
    }

    /// <summary>
    /// The processor that sinks build from its type name. It throws for a negative order number and
    /// otherwise queues the message for the test to read.
    /// </summary>
    public class Collector : IMessageProcessor
    {
        /// <summary>
        /// Static because the sink creates the Collector itself from a type name, so the test has
        /// no instance of its own to read from.
        /// </summary>
        public static readonly BlockingCollection<Message> Received = new BlockingCollection<Message>();

        public void Process(Message message)
        {
            // Throwing here lets the naming-context test send a refused message followed by a good
            // one and check that only the good one arrives.
            if (((Order)message.Body).Number < 0)
                throw new InvalidOperationException("refused");
            Received.Add(message);
        }
    }

    /// <summary>
    /// Gives a concrete LoggingObjectBase on which the logging methods and settings can be called
    /// directly.
    /// </summary>
    public class Logged : LoggingObjectBase
    {
    }

    public class MessagingTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps the log files of separate tests apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "backend-messaging-" + Guid.NewGuid().ToString("N"));
        private readonly string logFile;
        private readonly string loggingConfig;

        public MessagingTests()
        {
            Directory.CreateDirectory(folder);
            logFile = Path.Combine(folder, "messages.log");
            loggingConfig = Path.Combine(folder, "logging.config");
            // The section type is loaded from the Stubs assembly, and fileName is the log file
            // that the logging tests read back.
            File.WriteAllText(loggingConfig, @"<configuration><configSections>
  <section name='loggingConfiguration' type='Microsoft.Practices.EnterpriseLibrary.Logging.Configuration.LoggingSettings, Stubs' />
</configSections><loggingConfiguration fileName='" + logFile + "' /></configuration>");
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Builds sink info for the local server "." with a path of "q" followed by a dash-free
        /// GUID, so each call names a new queue.
        /// </summary>
        private static MessageSinkInfo Info(string type, string processor)
        {
            MessageSinkInfo info = new MessageSinkInfo();
            info.ServerName = ".";
            info.Type = type;
            info.Path = "q" + Guid.NewGuid().ToString("N");
            info.Processor = processor;
            return info;
        }

        private static Message Next()
        {
            Message message;
            // Waits at most ten seconds, so a message that never arrives fails the test instead of
            // blocking it.
            Assert.True(Collector.Received.TryTake(out message, TimeSpan.FromSeconds(10)), "no message arrived");
            return message;
        }

        [Fact]
        public void SinkReceivesWhatTheSourceSendsWithItsLabel()
        {
            // Other tests also read this shared collection, so holding the lock stops them running
            // alongside this one.
            lock (Collector.Received)
            {
                MessageSinkInfo info = Info("public", "Tests.Messaging.Collector, Tests");
                info.Label = "configured";
                MessageSource source = new MessageSource(info);
                // The label given in the call is used for this message. The next send has no
                // label, so the configured "configured" label goes on it.
                source.SendObjectMessage(new Order { Number = 1 }, "given");
                source.SendObjectMessage(new Order { Number = 2 });
                // The source reads info.Label on every send, so clearing it here makes the third
                // message go out with a null label.
                info.Label = null;
                source.SendObjectMessage(new Order { Number = 3 });

                // The sink opens after all three sends. The messages wait in the queue and reach
                // Collector in the order they were sent, and the three Next calls read them in
                // that order.
                MessageSink sink = new MessageSink(info);
                Message first = Next();
                Assert.Equal(1, ((Order)first.Body).Number);
                Assert.Equal("given", first.Label);
                Assert.Equal("configured", Next().Label);
                Message third = Next();
                Assert.Equal(3, ((Order)third.Body).Number);
                Assert.Null(third.Label);
                sink.Close();
            }
        }

        [Fact]
        public void SinkTakesItsProcessorFromANamingContext()
        {
            lock (Collector.Received)
            {
                File.WriteAllText(Path.Combine(folder, "collector.config"),
                    "<component><type><class>Tests.Messaging.Collector</class><assembly>Tests</assembly></type></component>");
                File.WriteAllText(Path.Combine(folder, "ondi.config"), "<context><root>" + folder + "</root></context>");
                // The processor "collector" is a name, not a type. The context rooted at the test
                // folder resolves it through collector.config to Collector.
                MessageSinkInfo info = Info("private", "collector");
                // This private queue is created before the sink is opened on it.
                MessageQueue.Create(info.QueueName);

                MessageSink sink = new MessageSink(info, new InitialContext(Path.Combine(folder, "ondi.config")));
                // A message the processor refuses is logged, and the sink goes on listening.
                new MessageSource(info).SendObjectMessage(new Order { Number = -1 });
                new MessageSource(info).SendObjectMessage(new Order { Number = 9 });
                // Collector threw on -1 before adding it, so the first message collected is 9.
                Assert.Equal(9, ((Order)Next().Body).Number);
                sink.Close();
            }
        }

        [Fact]
        public void SinkWithoutAProcessorIsRejected()
        {
            Assert.Throws<NoProcessorDefinedException>(() => new MessageSink(Info("public", null)));
            // A type that does not implement IMessageProcessor is refused as well, with a
            // NoProcessorDefinedException as the inner exception.
            Exception notProcessor = Assert.Throws<NoProcessorDefinedException>(() => new MessageSink(Info("public", "Tests.Messaging.Order, Tests")));
            Assert.IsType<NoProcessorDefinedException>(notProcessor.InnerException);
        }

        [Fact]
        public void QueueNamesFollowTheQueueType()
        {
            // With no Type set the queue is private and gets a direct format name. Id defaults to
            // that name, Public gives server\path, and a null server becomes ".".
            MessageSourceInfo info = new MessageSourceInfo();
            info.ServerName = "srv";
            info.Path = "q";
            Assert.Equal(@"FormatName:DIRECT=OS:srv\Private$\q", info.QueueName);
            Assert.Equal(info.QueueName, info.Id);
            info.Type = "Public";
            Assert.Equal(@"srv\q", info.QueueName);
            info.ServerName = null;
            Assert.Equal(@".\q", info.QueueName);
        }

        [Fact]
        public void EndPointRoundTripsThroughXmlAndRestampsServerName()
        {
            MessageEndPoint endPoint = new MessageEndPoint();
            endPoint.Sinks = new[] { Info("public", "Tests.Messaging.Collector, Tests") };
            MessageSourceInfo source = new MessageSourceInfo();
            source.Id = "out";
            source.Path = "outgoing";
            endPoint.Sources = new[] { source };
            // The server name is set after the sources. After deserializing, the source's queue
            // name still contains srv, so the name is stamped onto the sources.
            endPoint.ServerName = "srv";

            XmlSerializer serializer = new XmlSerializer(typeof(MessageEndPoint));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, endPoint);
            MessageEndPoint read = (MessageEndPoint)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(@"FormatName:DIRECT=OS:srv\Private$\outgoing", read.GetMessageSourceInfo("out").QueueName);
            MessageSinkInfo sink = read.Sinks[0];
            Assert.Equal("Tests.Messaging.Collector, Tests", read.GetMessageSinkInfo(sink.Id).Processor);
            // Setting an empty server name stamps "." onto the sources.
            read.ServerName = "";
            Assert.Equal(".", read.GetMessageSourceInfo("out").ServerName);
            // An unknown sink id gives null instead of throwing.
            Assert.Null(read.GetMessageSinkInfo("none"));
        }

        [Fact]
        public void LogEntriesGoUnderTheirLevelCategory()
        {
            Logged logged = new Logged();
            logged.LoggerConfigurationFilePath = loggingConfig;
            logged.LogDebug("d1");
            logged.LogInfo("i1");
            logged.LogWarning("w1");
            logged.LogError("e1", new InvalidOperationException("boom"));
            // Turning DebugOn off drops d2 but still lets info entries through.
            logged.DebugOn = false;
            logged.LogDebug("d2");

            Logged copy = new Logged();
            // The copy takes DebugOn as false, so d3 is dropped while i2 is written.
            logged.CopyLoggingSettings(copy);
            copy.LogDebug("d3");
            copy.LogInfo("i2");

            string log = File.ReadAllText(logFile);
            Assert.Contains("[Debug] d1", log);
            Assert.Contains("[Info] i1", log);
            Assert.Contains("[Warning] w1", log);
            Assert.Contains("[Error] e1", log);
            Assert.Contains("Exception: boom", log);
            Assert.DoesNotContain("d2", log);
            Assert.DoesNotContain("d3", log);
            Assert.Contains("[Info] i2", log);
        }

        [Fact]
        public void SourceAndRemoteManagerLogTheirFailures()
        {
            // No queue is ever created at this path, so the send throws MessageQueueException and
            // the source logs the failure as an error.
            MessageSource source = new MessageSource(Info("private", null));
            source.LoggerConfigurationFilePath = loggingConfig;
            Assert.Throws<MessageQueueException>(() => source.SendObjectMessage(new Order()));

            RemoteContextManager manager = new RemoteContextManager();
            source.CopyLoggingSettings(manager);
            // The manager has no Host, so it returns null and logs the error using the settings
            // copied from the source.
            Assert.Null(manager.GetRemoteObject("anything"));

            string log = File.ReadAllText(logFile);
            Assert.Contains("[Error] MessageSource: Send object message action failed", log);
            Assert.Contains("[Error] RemoteContextManager configured incorrectly, a Host name is needed", log);
            // A value outside the defined levels maps to the category name "Unknown".
            Assert.Equal("Unknown", LoggingObjectBase.GetLevelCategoryName((LogLevel)99));
        }
    }
}

using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Messaging;
using BRAMEDEX.EnterpriseLibrary.Messaging;
using Microsoft.CSharp;
using Xunit;

namespace Tests.Messaging
{
    public class CrossProcessTests
    {
        /// <summary>Another process sends to the queue; this one receives through a MessageSink.</summary>
        [Fact]
        public void MessageSentByAnotherProcessIsReceived()
        {
            lock (Collector.Received)
            {
                string folder = Path.Combine(Path.GetTempPath(), "backend-sender-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                string queueLibrary = typeof(MessageQueue).Assembly.Location;
                File.Copy(queueLibrary, Path.Combine(folder, Path.GetFileName(queueLibrary)));
                CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", queueLibrary }, Path.Combine(folder, "sender.exe"));
                parameters.GenerateExecutable = true;
                CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                    "class Sender { static void Main(string[] args) { new System.Messaging.MessageQueue(args[0]).Send(\"from another process\", \"sender\"); } }");
                Assert.Empty(compiled.Errors);
                File.WriteAllText(Path.Combine(folder, "sender.exe.config"), "<configuration><appSettings><add key='MessageQueueRoot' value='"
                    + ConfigurationManager.AppSettings["MessageQueueRoot"] + "' /></appSettings></configuration>");

                MessageSinkInfo info = new MessageSinkInfo();
                info.Path = "q" + Guid.NewGuid().ToString("N");
                info.Processor = "Tests.Messaging.Collector, Tests";
                MessageQueue.Create(info.QueueName);
                MessageSink sink = new MessageSink(info);
                Process sender = Process.Start(new ProcessStartInfo("mono", "sender.exe \"" + info.QueueName + "\"") { WorkingDirectory = folder, UseShellExecute = false });
                Assert.True(sender.WaitForExit(60000));
                Assert.Equal(0, sender.ExitCode);

                System.Messaging.Message message;
                Assert.True(Collector.Received.TryTake(out message, TimeSpan.FromSeconds(10)));
                Assert.Equal("from another process", message.Body);
                Assert.Equal("sender", message.Label);
                sink.Close();
                Directory.Delete(folder, true);
            }
        }
    }
}

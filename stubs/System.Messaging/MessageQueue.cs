// Stand-in for System.Messaging (MSMQ can't be had here, and Mono's does not work). Queues are
// folders under the root that the app setting "MessageQueueRoot" names (the temporary folder when
// unset), and each message is a file in its queue's folder, so a message sent by one process is
// received by another. Only the members this project calls are here.
using System;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace System.Messaging
{
    public class MessageQueueException : Exception
    {
        public MessageQueueException(string message) : base(message) { }
    }

    public class Message
    {
        public object Body { get; set; }
        public string Label { get; set; }
    }

    public interface IMessageFormatter
    {
        void Write(Stream stream, object body);
        object Read(Stream stream);
    }

    public class BinaryMessageFormatter : IMessageFormatter
    {
        public void Write(Stream stream, object body)
        {
            new BinaryFormatter().Serialize(stream, body);
        }

        public object Read(Stream stream)
        {
            return new BinaryFormatter().Deserialize(stream);
        }
    }

    public class DefaultPropertiesToSend
    {
        /// <summary>Every message of this stand-in is kept on disk until it is received.</summary>
        public bool Recoverable { get; set; }
    }

    public class ReceiveCompletedEventArgs : EventArgs
    {
        private readonly IAsyncResult asyncResult;

        internal ReceiveCompletedEventArgs(IAsyncResult asyncResult)
        {
            this.asyncResult = asyncResult;
        }

        public IAsyncResult AsyncResult
        {
            get { return asyncResult; }
        }
    }

    public delegate void ReceiveCompletedEventHandler(object sender, ReceiveCompletedEventArgs e);

    public class MessageQueue
    {
        private const string FormatNamePrefix = "FormatName:DIRECT=OS:";
        private const int PollMilliseconds = 50;
        private static long sequence;

        private readonly string path;
        private readonly string folder;
        private volatile bool closed;
        private readonly DefaultPropertiesToSend defaultProperties = new DefaultPropertiesToSend();

        public event ReceiveCompletedEventHandler ReceiveCompleted;

        public MessageQueue(string path)
        {
            this.path = path;
            folder = GetFolder(path);
        }

        /// <summary>
        /// When no formatter is set, this stub reads and writes bodies with BinaryMessageFormatter.
        /// System.Messaging's queues default to XmlMessageFormatter instead.
        /// </summary>
        public IMessageFormatter Formatter { get; set; }

        public DefaultPropertiesToSend DefaultPropertiesToSend
        {
            get { return defaultProperties; }
        }

        /// <summary>Maps "FormatName:DIRECT=OS:server\Private$\q" and "server\q" to folders under the root.</summary>
        private static string GetFolder(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentException("A queue path is needed", "path");
            string name = path;
            if (name.StartsWith(FormatNamePrefix, StringComparison.OrdinalIgnoreCase))
                name = name.Substring(FormatNamePrefix.Length);
            string folder = ConfigurationManager.AppSettings["MessageQueueRoot"];
            if (string.IsNullOrEmpty(folder))
                folder = IO.Path.Combine(IO.Path.GetTempPath(), "MessageQueues");
            foreach (string part in name.Split('\\', '/'))
            {
                if (part.Length == 0 || part == "..")
                    throw new ArgumentException("Invalid queue path " + path, "path");
                folder = IO.Path.Combine(folder, part.ToLowerInvariant());
            }
            return folder;
        }

        public static bool Exists(string path)
        {
            return Directory.Exists(GetFolder(path));
        }

        public static MessageQueue Create(string path)
        {
            string folder = GetFolder(path);
            if (Directory.Exists(folder))
                throw new MessageQueueException("Queue " + path + " already exists");
            Directory.CreateDirectory(folder);
            return new MessageQueue(path);
        }

        public void Send(object obj)
        {
            Send(obj, null);
        }

        /// <summary>Writes the message beside the queue, then moves it in whole.</summary>
        public void Send(object obj, string label)
        {
            if (!Directory.Exists(folder))
                throw new MessageQueueException("Queue " + path + " does not exist");
            string name = DateTime.UtcNow.Ticks.ToString("D19") + "-" + Interlocked.Increment(ref sequence).ToString("D10")
                + "-" + Guid.NewGuid().ToString("N");
            string temporary = IO.Path.Combine(folder, name + ".tmp");
            try
            {
                using (FileStream stream = File.Create(temporary))
                {
                    BinaryWriter writer = new BinaryWriter(stream);
                    writer.Write(label != null);
                    writer.Write(label ?? string.Empty);
                    writer.Flush();
                    (Formatter ?? new BinaryMessageFormatter()).Write(stream, obj);
                }
            }
            catch
            {
                File.Delete(temporary);
                throw;
            }
            File.Move(temporary, IO.Path.Combine(folder, name + ".msg"));
        }

        /// <summary>Waits on a worker thread for the next message; ReceiveCompleted is raised when one is taken.</summary>
        public IAsyncResult BeginReceive()
        {
            ReceiveAsyncResult result = new ReceiveAsyncResult();
            Thread worker = new Thread(() => WaitForMessage(result));
            worker.IsBackground = true;
            worker.Start();
            return result;
        }

        public Message EndReceive(IAsyncResult asyncResult)
        {
            ReceiveAsyncResult result = (ReceiveAsyncResult)asyncResult;
            result.AsyncWaitHandle.WaitOne();
            return result.Message;
        }

        private void WaitForMessage(ReceiveAsyncResult result)
        {
            while (!closed)
            {
                Message message = TakeNext();
                if (message != null)
                {
                    result.Complete(message);
                    ReceiveCompletedEventHandler handler = ReceiveCompleted;
                    if (handler != null)
                        handler(this, new ReceiveCompletedEventArgs(result));
                    return;
                }
                Thread.Sleep(PollMilliseconds);
            }
        }

        /// <summary>Claims the oldest message by renaming it, so that only one receiver gets it.</summary>
        private Message TakeNext()
        {
            if (!Directory.Exists(folder))
                return null;
            string[] files = Directory.GetFiles(folder, "*.msg");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string claimed = file + "." + Guid.NewGuid().ToString("N") + ".taken";
                try
                {
                    File.Move(file, claimed);
                }
                catch (IOException)
                {
                    continue;
                }
                try
                {
                    using (FileStream stream = File.OpenRead(claimed))
                    {
                        BinaryReader reader = new BinaryReader(stream);
                        Message message = new Message();
                        bool hasLabel = reader.ReadBoolean();
                        string label = reader.ReadString();
                        message.Label = hasLabel ? label : null;
                        message.Body = (Formatter ?? new BinaryMessageFormatter()).Read(stream);
                        return message;
                    }
                }
                finally
                {
                    File.Delete(claimed);
                }
            }
            return null;
        }

        public void Close()
        {
            closed = true;
        }

        private class ReceiveAsyncResult : IAsyncResult
        {
            private readonly ManualResetEvent done = new ManualResetEvent(false);

            public Message Message { get; private set; }

            public void Complete(Message message)
            {
                Message = message;
                done.Set();
            }

            public object AsyncState
            {
                get { return null; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return done; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return Message != null; }
            }
        }
    }
}

// Stand-in for Microsoft Enterprise Library's Logging block (served by no registry): a writer
// that appends each entry (time, category, message) to the file that the source's
// loggingConfiguration section names.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public string Message { get; set; }
        public ICollection<string> Categories { get; set; }
        public string Win32ThreadId { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    public class LogWriter
    {
        private static readonly object fileLock = new object();
        private readonly string fileName;

        public LogWriter(string fileName)
        {
            this.fileName = fileName;
        }

        public void Write(LogEntry log)
        {
            string categories = log.Categories == null ? string.Empty : string.Join(",", log.Categories);
            string line = log.TimeStamp.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + categories + "] " + log.Message;
            try
            {
                lock (fileLock)
                {
                    File.AppendAllText(fileName, line + Environment.NewLine);
                }
            }
            catch (IOException exception)
            {
                // As in the logging block, a listener's failure is reported, not thrown at the caller.
                System.Diagnostics.Trace.TraceError("Log entry not written to " + fileName + ": " + exception.Message);
            }
        }
    }

    public class LogWriterFactory
    {
        private readonly IConfigurationSource configurationSource;

        public LogWriterFactory(IConfigurationSource configurationSource)
        {
            this.configurationSource = configurationSource;
        }

        public LogWriter Create()
        {
            Configuration.LoggingSettings settings =
                (Configuration.LoggingSettings)configurationSource.GetSection(Configuration.LoggingSettings.SectionName);
            if (settings == null)
                throw new ConfigurationErrorsException("The configuration source has no " + Configuration.LoggingSettings.SectionName + " section");
            return new LogWriter(settings.FileName);
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>The loggingConfiguration section: the file that entries are written to.</summary>
    public class LoggingSettings : SerializableConfigurationSection
    {
        public const string SectionName = "loggingConfiguration";
        private const string fileNameProperty = "fileName";

        [ConfigurationProperty(fileNameProperty, IsRequired = true)]
        public string FileName
        {
            get { return (string)this[fileNameProperty]; }
        }
    }
}

/*
 * Gives subclasses level-based logging through an Enterprise Library LogWriter. The writer is
 * either assigned directly or built lazily from the configuration file path the first time Logger
 * is read. Every LogDebug/LogInfo/LogWarning/LogError overload funnels into Log, which drops Debug
 * entries when DebugOn is false, tags each entry with one category named after its level, and
 * appends any exception's details to the message. CopyLoggingSettings passes the path and debug
 * flag, not a built writer, to another instance.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Common.Logging
{
    /// <summary>
    /// Base Object for those have logging functions.
    /// </summary>
    public abstract class LoggingObjectBase
    {
        #region Member Variables

        /// <summary>
        /// Debug output is on until a caller turns it off.
        /// </summary>
        private bool mDebugOn = true;
        private string mLoggerConfigFilePath = null;
        /// <summary>
        /// Protected so subclasses can read or replace the writer directly; the Logger getter fills
        /// it only while it is still null.
        /// </summary>
        protected LogWriter mLogger = null;
        #endregion

        #region Properties

        public string LoggerConfigurationFilePath
        {
            get { return this.mLoggerConfigFilePath; }
            set { this.mLoggerConfigFilePath = value; }
        }

        public virtual LogWriter Logger
        {
            get
            {
                // The writer is built at most once; once one exists, later changes to
                // LoggerConfigurationFilePath have no effect on it. With neither a path nor an
                // assigned writer this returns null, and Log then writes nothing.
                if (this.mLogger == null && this.mLoggerConfigFilePath != null)
                {
                    FileConfigurationSource configurationSource = new FileConfigurationSource(this.mLoggerConfigFilePath);

                    LogWriterFactory factory = new LogWriterFactory(configurationSource);
                    this.mLogger = factory.Create();
                }
                return this.mLogger;
            }
            set 
            {
                this.mLogger = value;
            }
        }

        public bool DebugOn
        {
            get { return this.mDebugOn; }
            set { this.mDebugOn = value; }
        }

        #endregion

        #region Logging Operations

        public void LogDebug(string message)
        {
            this.LogDebug(message, null);
        }

        public void LogDebug(string message, Exception exception)
        {
            this.Log(message, exception, LogLevel.Debug);
        }

        public void LogInfo(string message)
        {
            this.LogInfo(message, null);
        }

        public void LogInfo(string message, Exception exception)
        {
            this.Log(message, exception, LogLevel.Information);
        }

        public void LogWarning(string message)
        {
            this.LogWarning(message, null);
        }

        public void LogWarning(string message, Exception exception)
        {
            this.Log(message, exception, LogLevel.Warning);
        }

        public void LogError(string message)
        {
            this.LogError(message, null);
        }

        public void LogError(string message, Exception exception)
        {
            this.Log(message, exception, LogLevel.Error);
        }

        public void Log(string message, Exception exception, LogLevel level)
        {
            // Disabled Debug entries return before Logger is read, so they never cause the
            // configuration file to be loaded.
            if (level == LogLevel.Debug && this.DebugOn == false)
            {
                return;
            }
            // Reading Logger here may build the writer on first use; a null writer silently
            // discards the entry.
            if (this.Logger != null)
            {
                LogEntry logEntry = new LogEntry();
                logEntry.Message = message;
                logEntry.Categories = new List<string>();
                // The single category comes from GetLevelCategoryName, e.g. LogLevel.Warning gives
                // "Warning", so these are the category names the writer's configuration sees.
                logEntry.Categories.Add(GetLevelCategoryName(level));
                // Stores the current managed thread's Name, which is null for a thread that was
                // never named.
                logEntry.Win32ThreadId = System.Threading.Thread.CurrentThread.Name;
                logEntry.TimeStamp = DateTime.Now;
                if (exception != null)
                {
                    // Example: message "Save failed" with an exception whose Message is "Timeout"
                    // becomes "Save failed; ", a new line, a tab, "Exception: Timeout", a new
                    // line, a tab, then "Stacktrace: " and the stack trace.
                    logEntry.Message += "; " + Environment.NewLine
                        + "\tException: " + exception.Message + Environment.NewLine
                        + "\tStacktrace: " + exception.StackTrace;
                }
                this.Logger.Write(logEntry);
            }
        }

        /// <summary>
        /// Only the path and flag are copied; if the target already holds a writer, that writer is
        /// kept and the copied path is not used.
        /// </summary>
        public void CopyLoggingSettings(LoggingObjectBase targetObj)
        {
            targetObj.LoggerConfigurationFilePath = this.LoggerConfigurationFilePath;
            targetObj.DebugOn = this.DebugOn;
        }

        #endregion

        public static string GetLevelCategoryName(LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Information:
                    return "Info";
                case LogLevel.Debug:
                    return "Debug";
                case LogLevel.Warning:
                    return "Warning";
                case LogLevel.Error:
                    return "Error";
                default:
                    // Any level not listed above maps to "Unknown".
                    return "Unknown";
            }
        }
    }
}

/*
 * Adapts the communication library's ILogger interface to Serilog's static logger. Log builds one
 * message string from the caller's class name, the entry text and any exception details. It then
 * calls the Serilog method that matches the entry's severity while holding a lock shared by every
 * instance. SetCallingType sets the class name used in that prefix, so it must run before Log for
 * the prefix to show anything but the default text.
 */
using Sytaro.Communication.Logging;
using Serilog;
using System;

namespace Sytaro.ServiceHost.Logging
{
    /// <summary>
    /// Communication logger that forwards entries to Serilog
    /// </summary>
    public class CommunicationLogger : Sytaro.Communication.Logging.ILogger
    {
        private Type type = null;
        private string className = "undefined class name";

        /// <summary>
        /// Logs trace entries
        /// </summary>
        /// <param name="entry">
        /// The entry.
        /// </param>
        public void Log(LogEntry entry)
        {
            try
            {
                // A convenient place to set a breakpoint will full log message
                if (entry != null)
                {
                    // With class name "A.B", message "x" and no exception this gives "Log: A.B :
                    // x"; an exception adds its message and stack trace on new lines.
                    string fullLogMessage = "Log: " + className + " : " + entry.Message + (entry.Exception != null ? "\r\n" + entry.Exception.Message + "\r\n" + entry.Exception.StackTrace : "");

                    lock (sync)
                    {
                        // A severity outside the six cases below matches no branch, so the entry
                        // is dropped without output.
                        switch (entry.Severity)
                        {
                            case LoggingEventType.Verbose:
                                Serilog.Log.Verbose(fullLogMessage);
                                break;
                            case LoggingEventType.Information:
                                Serilog.Log.Information(fullLogMessage);
                                break;
                            case LoggingEventType.Debug:
                                Serilog.Log.Debug(fullLogMessage);
                                break;
                            case LoggingEventType.Warning:
                                Serilog.Log.Warning(fullLogMessage);
                                break;
                            case LoggingEventType.Error:
                                Serilog.Log.Error(fullLogMessage);
                                break;
                            case LoggingEventType.Fatal:
                                Serilog.Log.Fatal(fullLogMessage);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures while building or writing the message are reported as a fatal Serilog
                // event instead of reaching the caller.
                Serilog.Log.Fatal(ex, "Logging error");
            }
        }

        public void SetCallingType(Type t)
        {
            type = t;

            // A null type is stored but keeps the previous class name.
            if (t != null)
            {
                className = t.FullName;
            }
        }

        private static object sync = new object();
    }
}

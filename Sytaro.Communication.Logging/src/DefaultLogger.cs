/*
 * Writes log entries to the console, colored by severity, for entries at or above the threshold in
 * LoggerManager. SetCallingType sets the class name that prefixes each line. One static lock is
 * shared by all instances.
 */
using System;

namespace Sytaro.Communication.Logging
{
	public class DefaultLogger : ILogger
    {
        private Type type = null;
        /// <summary>
        /// Printed until SetCallingType receives a non-null type.
        /// </summary>
        private string className = "undefined class name";

        public void Log(LogEntry entry)
        {
            if (entry != null)
            {
                // Compares the numeric enum values. With the default threshold Information (2),
                // Warning (3) prints and Debug (1) is skipped.
                var doPrint = LoggerManager.OutputAtLoggingEventType <= entry.Severity;
                if (doPrint)
                {
                    // The lock is static, so two loggers cannot mix their color changes or their
                    // lines.
                    lock (sync)
                    {
                        // The color is saved here and restored after writing, so later console
                        // output keeps the caller's color.
                        var savedColor = System.Console.ForegroundColor;
                        switch (entry.Severity)
                        {
                            case LoggingEventType.Verbose: System.Console.ForegroundColor = ConsoleColor.Blue; break;
                            case LoggingEventType.Information: System.Console.ForegroundColor = ConsoleColor.DarkGray; break;
                            case LoggingEventType.Debug: System.Console.ForegroundColor = ConsoleColor.Gray; break;
                            case LoggingEventType.Warning: System.Console.ForegroundColor = ConsoleColor.Yellow; break;
                            case LoggingEventType.Error: System.Console.ForegroundColor = ConsoleColor.Red; break;
                            case LoggingEventType.Fatal: System.Console.ForegroundColor = ConsoleColor.DarkRed; break;
                        }

                        // An attached exception adds its message and its stack trace, each on its
                        // own line, after the main message.
                        var txt = "Log: " + this.className + " : " + entry.Message
                            + (entry.Exception != null ? "\r\n" + entry.Exception.Message + "\r\n" + entry.Exception.StackTrace
                                : "");
                        System.Console.WriteLine(txt);
                        System.Console.ForegroundColor = savedColor;
                    }
                }
            }
        }

        public void SetCallingType(Type t)
        {
            this.type = t;
            if (t != null)
            {
                // A null type leaves the earlier class name in place.
                this.className = t.FullName;
            }
        }

        private static object sync = new object();
    }
}

/*
 * Holds one log message with its severity and an optional exception, which cannot be replaced
 * after construction; the parameterless constructor makes an empty Information entry.
 */
using System;

namespace Sytaro.Communication.Logging
{
    public class LogEntry
    {
        public LoggingEventType Severity;
        public String Message;
        public readonly Exception Exception;

        /// <summary>
        /// Type reads and writes the same Severity field, so setting either changes both.
        /// </summary>
        public LoggingEventType Type { get => Severity; set => Severity = value; }

        public LogEntry() : this(LoggingEventType.Information, "")
        {
        }

        public LogEntry(LoggingEventType severity, String message, Exception exception = null)
        {
            // Null is stored as an empty string, so Message is never null.
            if (string.IsNullOrEmpty(message))
                message = "";

            Severity = severity;
            Message = message;
            Exception = exception;
        }
    }
}

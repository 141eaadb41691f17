using System;

namespace Sytaro.Communication.Logging
{
	public static class LoggerExtensions
	{
		//extended methods for typed to Loggable objects
		//creates the Logger by the callers type an pass the LogEntry to the Logger
		public static void Log(this ILoggable loggable, String message)
		{
			// A logger is created per call, for the runtime type rather than the declared one.
			var logger = LoggerManager.GetLogger(loggable.GetType());
			logger.Log(new LogEntry(LoggingEventType.Information, message));
		}

		public static void Log(this ILoggable loggable, Exception exception)
		{
			var logger = LoggerManager.GetLogger(loggable.GetType());
			// A null exception throws here, because its Message is read before logging.
			logger.Log(new LogEntry(LoggingEventType.Error, exception.Message, exception));
		}

		/// <summary>
		/// The entry is passed through as given, with no severity change.
		/// </summary>
		public static void Log(this ILoggable loggable, LogEntry logEntry)
		{
			var logger = LoggerManager.GetLogger(loggable.GetType());
			logger.Log(logEntry);
		}

		public static void Log(this ILogger logger, String message)
		{
			logger.Log(new LogEntry(LoggingEventType.Information, message));
		}

		public static void Log(this ILogger logger, Exception exception)
		{
			logger.Log(new LogEntry(LoggingEventType.Error, exception.Message, exception));
		}
	}
}

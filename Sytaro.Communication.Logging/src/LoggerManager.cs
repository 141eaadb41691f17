/*
 * Holds the process-wide logger factory and the minimum severity that loggers print. GetLogger
 * falls back to a DefaultLogger factory when no factory has been defined.
 */
using System;

namespace Sytaro.Communication.Logging
{
    public static class LoggerManager
    {
        private static ILoggerFactory _factory;
        public static ILoggerFactory Factory
        {
            get { return _factory; }
        }
        public static void DefineFactory(ILoggerFactory factory)
        {
            _factory = factory;
        }

		public static ILogger GetLogger(Type type)
        {
            if (_factory == null)
            {
                // The factory is created on the first request if DefineFactory was never called or
                // was given null.
                _factory = new LoggerFactory<DefaultLogger>();
            }
            return _factory.getLogger(type);
        }

        /// <summary>
        /// DefaultLogger reads this on every Log call, so a change applies right away.
        /// </summary>
        public static LoggingEventType OutputAtLoggingEventType = LoggingEventType.Information;
    }
}

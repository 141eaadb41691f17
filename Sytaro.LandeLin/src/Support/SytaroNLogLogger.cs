using System;
using Splat;
using ILogger = Splat.ILogger;
using LogLevel = Splat.LogLevel;
using NLogNetLogger = NLog.Logger;
using NLogNetLogLevel = NLog.LogLevel;

namespace Sytaro.LandeLin.Support
{
    /// <summary>
    /// NLog wrapper to be used with Splat
    /// </summary>
    internal class SytaroNLogLogger : ILogger
    {
        private readonly NLogNetLogger logger;

        /// <summary>
        /// Initializes with wrapping the NLog.Logger instance
        /// </summary>
        /// <param name="logger"></param>
        public SytaroNLogLogger(NLogNetLogger logger)
        {
            // Null is rejected here so the Write methods never need to check.
            if (logger == null) throw new ArgumentNullException("logger");

            this.logger = logger;
        }

        /// <summary>
        /// Not currently supported
        /// </summary>
        public LogLevel Level { get; set; }

        /// <summary>
        /// Logs a message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logLevel"></param>
        public void Write(string message, LogLevel logLevel)
        {
            // Level is not consulted. Every message is forwarded and filtering is left to the NLog
            // configuration.
            logger.Log(NLogLogLevelToSplatLogLevel(logLevel), message);
        }

        /// <summary>
        /// Maps each Splat level to the NLog level of the same name.
        /// </summary>
        private static NLogNetLogLevel NLogLogLevelToSplatLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Debug:
                    return NLogNetLogLevel.Debug;

                case LogLevel.Error:
                    return NLogNetLogLevel.Error;

                case LogLevel.Fatal:
                    return NLogNetLogLevel.Fatal;

                case LogLevel.Info:
                    return NLogNetLogLevel.Info;

                case LogLevel.Warn:
                    return NLogNetLogLevel.Warn;

                // Any other value, such as an out-of-range cast integer, makes every Write
                // overload throw.
                default:
                    throw new NotImplementedException("LogLevel isn't implemented");
            }
        }

        #region Explicit ISplatLogger Implementation
        /// <summary>
        /// Logs a message
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="message"></param>
        /// <param name="logLevel"></param>
        void ILogger.Write(Exception exception, string message, LogLevel logLevel)
        {
            logger.Log(NLogLogLevelToSplatLogLevel(logLevel), exception, message);
        }

        /// <summary>
        /// Logs a message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="type"></param>
        /// <param name="logLevel"></param>
        void ILogger.Write(string message, Type type, LogLevel logLevel)
        {
            logger.Log(NLogLogLevelToSplatLogLevel(logLevel), message);
        }

        /// <summary>
        /// Logs a message
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="message"></param>
        /// <param name="type"></param>
        /// <param name="logLevel"></param>
        void ILogger.Write(Exception exception, string message, Type type, LogLevel logLevel)
        {
            logger.Log(NLogLogLevelToSplatLogLevel(logLevel), exception, message);
        }
        #endregion
    }
}

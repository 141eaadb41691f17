/*
 * Adapts Splat's ILogger to an NLog Logger. Each Write call translates the Splat level to the NLog
 * level of the same name and hands the message to the wrapped logger. The constructor rejects a
 * null logger, so Write can always call it.
 */
using System;
using NLog;
using Splat;
using LogLevel = Splat.LogLevel;

namespace Sytaro.LandeLin.Support
{
    class NLogLogger : ILogger
    {
        readonly Logger logger;

        public NLogLogger(Logger logger)
        {
            if (logger is null)
                throw new ArgumentNullException("logger");

            this.logger = logger;
        }

        public LogLevel Level { get; set; }

        public void Write(string message, LogLevel logLevel)
        {
            this.logger.Log(NLogLogLevelToSplatLogLevel(logLevel), message);
        }

        /// <summary>
        /// Despite the name, this maps a Splat level to NLog, one to one by name. Any Splat level
        /// outside these five reaches the default branch and throws NotImplementedException, so
        /// Write fails for that level and logs nothing.
        /// </summary>
        static NLog.LogLevel NLogLogLevelToSplatLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Debug:
                    return NLog.LogLevel.Debug;

                case LogLevel.Error:
                    return NLog.LogLevel.Error;

                case LogLevel.Fatal:
                    return NLog.LogLevel.Fatal;

                case LogLevel.Info:
                    return NLog.LogLevel.Info;

                case LogLevel.Warn:
                    return NLog.LogLevel.Warn;

                default:
                    throw new NotImplementedException("LogLevel isn't implemented");
            }
        }
    }
}

/*
 * Each getLogger call builds a new T and sets its calling type before returning it, so no two
 * callers share a logger.
 */
using System;

namespace Sytaro.Communication.Logging
{
	public class LoggerFactory<T> : ILoggerFactory
		where T : ILogger, new()
    {
        public static T logger;
        public ILogger getLogger(Type type)
        {
	        var result = new T();
	        result.SetCallingType(type);
	        return result;
        }
    }
}

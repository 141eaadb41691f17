/*
 * The contract a logger meets: it is told its calling type, then it receives entries.
 */
using System;

namespace Sytaro.Communication.Logging
{
	public interface ILogger
	{
		void SetCallingType(Type t);
		void Log(LogEntry entry);
	}
}

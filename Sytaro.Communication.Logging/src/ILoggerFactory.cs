/*
 * The contract for creating a logger bound to a given calling type.
 */
using System;

namespace Sytaro.Communication.Logging
{
	public interface ILoggerFactory
	{
		ILogger getLogger(Type type);
	}
}

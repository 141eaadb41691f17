using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using System;
using System.ComponentModel.Composition;
using System.Security;
using System.ServiceModel;

namespace Sytaro.Business.Managers
{
	/// <summary>
	/// Base class for Manager classes
	/// </summary>
	public class ManagerBase : ILoggable
	{
		public ManagerBase()
		{
			// Imports are satisfied only when a container exists. Otherwise imported members stay
			// null unless a constructor assigns them.
			if (ObjectBase.Container != null)
				ObjectBase.Container.SatisfyImportsOnce(this);
		}

		/// <summary>
		/// Executes the code and handles any exceptions thrown as FaultExceptions
		/// </summary>
		/// <typeparam name="T">Return Type of the lambda expression</typeparam>
		/// <param name="codetoExecute">Operation to perform.  Should be a lambda that returns type T.</param>
		/// <returns>T</returns>
		protected T ExecuteFaultHandledOperation<T>(Func<T> codetoExecute)
		{
			try
			{
				return codetoExecute();
			}
			catch (FaultException<InvalidOperationException> ioe)
			{
				// Typed faults are rethrown unlogged, so callers still receive the specific fault
				// type. This catch comes before the plain FaultException catch because it derives
				// from it.
				throw ioe;
			}
			catch (SecurityException e)
			{
				// SecurityException, such as a failed claim demand, is logged with its inner
				// exception and rethrown unwrapped.
				this.Log(new LogEntry(LoggingEventType.Error, "Operator does not have access to call service", e));
				if (e.InnerException != null)
				{
					this.Log(new LogEntry(LoggingEventType.Error, "  InnerException: ", e.InnerException));
				}
				throw e;
			}
			catch (FaultException fe)
			{
				throw fe;
			}
			catch (Exception e)
			{
				this.Log(new LogEntry(LoggingEventType.Error, "Error calling service", e));
				if (e.InnerException != null)
				{
					this.Log(new LogEntry(LoggingEventType.Error, "  InnerException: ", e.InnerException));
				}
				// Any other exception reaches the client as an untyped fault carrying only the
				// message. The inner exception appears only in the log.
				throw new FaultException(e.Message);
			}
		}

		/// <summary>
		/// Executes the code and handles any exceptions thrown as FaultExceptions
		/// </summary>
		/// <param name="codetoExecute">Operation to perform.</param>
		protected void ExecuteFaultHandledOperation(Action codetoExecute)
		{
			try
			{
				codetoExecute();
			}
			catch (FaultException fe)
			{
				// Unlike the Func overload, this one also logs faults before rethrowing them.
				this.Log(new LogEntry(LoggingEventType.Error, "FaultException calling service", fe));
				throw fe;
			}
			catch (Exception e)
			{
				this.Log(new LogEntry(LoggingEventType.Error, "Error calling service", e));
				throw new FaultException(e.Message);
			}
		}
	}
}

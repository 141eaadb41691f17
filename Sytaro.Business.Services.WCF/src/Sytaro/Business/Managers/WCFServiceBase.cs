/*
 * Runs MEF import satisfaction when an object is constructed and provides two wrappers that run a
 * delegate so that failures leave as a WCF FaultException. Faults already raised are rethrown, and
 * any other exception becomes a fault carrying only its message.
 */
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using System;
using System.ComponentModel.Composition;
using System.ServiceModel;

namespace Sytaro.Business.Managers
{
    public class WCFServiceBase : ILoggable
    {
        #region CTORS

        /// <summary>
        /// CTOR
        /// </summary>
        public WCFServiceBase()
        {
            // Imports are satisfied only when a shared container is set; otherwise fields keep
            // their initial values.
            if (ObjectBase.Container != null)
                ObjectBase.Container.SatisfyImportsOnce(this);
        }
        #endregion ctor

        protected T ExecuteFaultHandledOperation<T>(Func<T> codetoExecute)
        {
            try
            {
                return codetoExecute.Invoke();
            }
            catch (FaultException<InvalidOperationException> ex)
            {
                throw ex;
            }
            catch (FaultException fault)
            {
                throw fault;
            }
            catch (Exception ex)
            {
                // The new fault keeps only the message, dropping the original exception's type and
                // stack trace.
                throw new FaultException(ex.Message);
            }
        }

        protected void ExecuteFaultHandledOperation(Action codetoExecute)
        {
            try
            {
                codetoExecute.Invoke();
            }
            catch (FaultException exp)
            {
                // Only this void overload logs, and only for faults; other exceptions are
                // converted without logging.
                this.Log(new LogEntry(LoggingEventType.Error, "Error calling service", exp));
                throw exp;
            }
            catch (Exception exp)
            {
                throw new FaultException(exp.Message);
            }

        }

    }

}

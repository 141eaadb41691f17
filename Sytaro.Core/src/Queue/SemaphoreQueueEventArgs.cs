/*
 * Carries one job's message, its task result (default until completed) and any captured exception
 * to queue event handlers.
 */
using System;

namespace Sytaro.Core.Queue
{
    public class SemaphoreQueueEventArgs<T, U>: EventArgs
    {
        public SemaphoreQueueEventArgs(T message, U result, Exception exception)
        {
            Message = message;
            Result = result;
            Exception = exception;
        }

        public T Message { get; set; }
        public U Result { get; set; }
        public Exception Exception { get; set; }
    }
}

/*
 * Tracks one queued message: whether it has started, its running task and any exception it threw;
 * it is settable only within this assembly.
 */
using System;
using System.Threading.Tasks;

namespace Sytaro.Core.Queue
{
    public class SemaphoreQueueJob<T, U>
    {
        public T Message { get; internal set; }
        public bool IsStarted { get; internal set; }
        public Task<U> Task { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}

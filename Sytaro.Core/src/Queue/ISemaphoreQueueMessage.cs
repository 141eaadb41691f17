using System;

namespace Sytaro.Core.Queue
{
    /// <summary>
    /// Contract for a message object that can be used with <see cref="SemaphoreQueueProcessor{T}"/>.
    /// </summary>
    public interface ISemaphoreQueueMessage
    {
        /// <summary>
        /// The message will be skipped (and discarded) if this time has passed without the message being processed.
        /// </summary>
        DateTime? Expiration { get; set; }

        /// <summary>
        /// Messages with higher numbers are processed before messages with lower ones.
        /// </summary>
        int Priority { get; set; }
    }

    /// <summary>
    /// Higher values are processed first, so High at 2 runs before Normal at 1 and Low at 0.
    /// </summary>
    public static class SemaphoreQueueMessagePriority
    {
        public const int Low = 0;
        public const int Normal = 1;
        public const int High = 2;
    }
}

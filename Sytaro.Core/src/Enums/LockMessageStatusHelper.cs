namespace Sytaro.Core.Enums
{
    public static class LockMessageStatusHelper
    {
        /// <summary>
        /// Check if the LockMessage status is it active status
        /// </summary>
        /// <param name="status">The LockMessageStatus to check</param>
        /// <returns>True if this is active lock message</returns>
        public static bool IsActiveStatus(LockMessageStatus status)
        {
            // Only these seven statuses count as inactive. Any other value returns true, including
            // members added later and undefined numbers.
            return status switch
            {
                LockMessageStatus.DONE
                    or LockMessageStatus.FAILURE_STOP
                    or LockMessageStatus.FAILURE_INVALID_KEYS
                    or LockMessageStatus.FAILURE_NOT_IN_RANGE
                    or LockMessageStatus.BLE_CANCELED
                    or LockMessageStatus.CANCELLED
                    or LockMessageStatus.ERROR => false,
                _ => true,
            };
        }
    }
}

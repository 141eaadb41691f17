/*
 * Accepts a job only when it belongs to the door, dropping started jobs unless includeIsStarted is
 * true.
 */
namespace Sytaro.Core.Queue
{
    public static class QueuedDoorJobFilter
    {
        public static bool ShouldIncludeJobForDoor(bool isMessageForDoor, bool isStarted, bool includeIsStarted)
        {
            return isMessageForDoor && (includeIsStarted || !isStarted);
        }
    }
}

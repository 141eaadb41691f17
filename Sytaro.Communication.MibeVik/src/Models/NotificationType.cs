/*
 * Notification kinds: a test notification and one signalling pending lock data.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public enum NotificationType
    {
        NOTIFICATION_TEST,
        PENDING_LOCK_DATA
    }
}

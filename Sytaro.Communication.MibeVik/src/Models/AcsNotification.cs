/*
 * Wraps a single notification type, as emitted by the notification observable.
 */
namespace Sytaro.Communication.MibeVik.Models
{
    public class AcsNotification
    {
        public NotificationType NotificationType { get; set; }
    }
}

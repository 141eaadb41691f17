/*
 * Exposes read-only state for an event detail panel: the selected event, its details, and flags
 * for a prompt and a loading message.
 */
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    public interface INotificationEventDetailsViewModel
    {
        NotificationEvent SelectedEvent { get; }
        AssistanceActionNotification Details { get; }
        bool ShowSelectPrompt { get; }
        bool ShowLoadingMessage { get; }
    }
}

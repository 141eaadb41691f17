/*
 * Exposes one assistance action notification, plus two flags telling the view whether to show a
 * selection prompt or a loading message.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IAssistanceActionDetailsViewModel
    {
        AssistanceActionNotification Details { get; }
        bool ShowSelectPrompt { get; }
        bool ShowLoadingMessage { get; }
    }
}

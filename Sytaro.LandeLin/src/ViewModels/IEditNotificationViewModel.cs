/*
 * Defines a routable, loggable notification editor with a header: tab items with a selected tab,
 * the NotificationTrigger being edited, and a settable SaveCommand yielding GenericSaveEventArgs.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditNotificationViewModel : IRoutableViewModel, IEnableLogger, IContainsHeader
    {
        string Title { get; }
        CustomObservableCollection<TabReactiveObject> TabItems { get; }
        TabReactiveObject SelectedItem { get; set; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        NotificationTrigger Notification { get; set; }
    }
}

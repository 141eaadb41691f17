/*
 * Defines the contract for a list of notification triggers with commands to refresh, create, edit
 * and remove a trigger, and to move to the notification events view. Removal is confirmed through
 * the ConfirmRemove interaction.
 */
namespace Sytaro.LandeLin.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Sytaro.LandeLin.Support;
    using Sytaro.Client.Entities;
    using ReactiveUI;
    using System.Reactive;

    public interface IManageNotificationsDynamicViewModel : IDisposableRoutableViewModel, IContainsHeader
    {
        string Title { get; }

        IEnumerable<string> Breadcrumbs { get; }

        Interaction<string, bool> ConfirmRemove { get; }

        ReadOnlyObservableCollection<NotificationTrigger> Notifications { get; }

        #region Commands
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> ViewAllNotificationEventsCommand { get; }
        ReactiveCommand<Unit, Unit> NewNotificationCommand { get; }
        ReactiveCommand<NotificationTrigger, Unit> EditNotificationCommand { get; }
        /// <summary>
        /// Acts on one trigger only, with no selection collection, and yields one string.
        /// </summary>
        ReactiveCommand<NotificationTrigger, string> RemoveNotificationCommand { get; }
        #endregion
    }
}

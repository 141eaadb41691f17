/*
 * Declares a tab that lists notification events. It has a read-only list, a flag for whether more
 * items are available, a refresh command and a command that loads by notification.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Sytaro.LandeLin.Support;
using MahApps.Metro.IconPacks;
using Sytaro.Client.Proxies;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Views;
using DynamicData;
using System.Windows;
using Newtonsoft.Json;

namespace Sytaro.LandeLin.ViewModels
{
    public interface INotificationEventsViewModel : IRoutableViewModel, ITabViewModel
    {
        /// <summary>
        /// The list is read-only, so the view can observe it but cannot change it.
        /// </summary>
        ReadOnlyObservableCollection<NotificationEvent> NotificationEvents { get; }
        bool HasMoreItems { get; }

        //UI Commands
        ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        ReactiveCommand<Unit, Unit> LoadByNotificationCommand { get; }
    }
}

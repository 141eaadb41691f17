/*
 * The constructor resolves the provider and subscribes to its All list, sorted by
 * GenerationDateTime from newest to oldest, moved to the main thread and bound into
 * NotificationEvents. That subscription is held in _cleanUp, which Dispose ends. RefreshCommand
 * calls the provider's RefreshAsync and yields nothing itself, so the shown list changes only by
 * way of the All subscription.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Text;
using Serilog;
using Splat;
using Sytaro.Core.UI;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Tab listing notification events newest first from the provider's shared cache, with a
    /// command that reloads that cache from the server. Disposing it lets go of that cache.
    /// </summary>
    public class NotificationEventsViewModel : TabReactiveObject, INotificationEventsViewModel, IActivatableViewModel, IDisposable
    {
        #region DEPENDENCIES

        private INotificationEventProvider _notificationEventProvider;

        #endregion

        #region PROPERTIES

        #region BOUND ATTRIBUTES

        private readonly ReadOnlyObservableCollection<NotificationEvent> _notificationEvents;
        public ReadOnlyObservableCollection<NotificationEvent> NotificationEvents => _notificationEvents;

        private ObservableAsPropertyHelper<bool> _hasMoreItems;
        public bool HasMoreItems => _hasMoreItems?.Value ?? false;

        #endregion

        #region COMMANDS
        public ReactiveCommand<Unit, Unit> LoadMoreItems { get; private set; }
        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> LoadByNotificationCommand { get; }
        #endregion

        #region INTERNALS

        private readonly CompositeDisposable _cleanUp;

        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        #endregion

        #endregion

        #region CONSTRUCTORS

        public NotificationEventsViewModel(
            IScreen screen,
            NotificationTrigger notification = null,
            INotificationEventProvider notificationEventProvider = null)
        {
            // The tab title comes from resources in the culture current at construction, so it
            // does not follow a later culture change.
            _title = Resources.ResourceManager.GetString("NotificationsNotificationEvents", TranslationSource.Instance.CurrentCulture);
            // As in the search modal, a provider not passed in is taken from the service locator.
            _notificationEventProvider = notificationEventProvider ?? Locator.Current.GetService<INotificationEventProvider>();
            _cleanUp = new CompositeDisposable();
            HostScreen = screen;


            List<string> crumbs = new List<string> { "View All", _title, };


            // Sorting runs before ObserveOn so only the sorted changes are marshalled, and the
            // bound collection is touched only on the main thread as the UI needs. With a reset
            // threshold of 25, a change set larger than 25 (such as a full reload) raises one
            // reset instead of per-item notifications, and DisposeMany disposes any disposable
            // item removed from the list.
            _notificationEventProvider.All.Connect()
                     .Sort(SortExpressionComparer<NotificationEvent>.Descending(t => t.GenerationDateTime))
                    .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _notificationEvents, 25)
                     .DisposeMany()
                    .Subscribe()
                    .DisposeWith(_cleanUp);

            #region REFRESH

            // Emits Unit once RefreshAsync completes; a failure surfaces through the command's
            // ThrownExceptions, which are not subscribed here.
            RefreshCommand = ReactiveCommand.CreateFromTask(
                _ => _notificationEventProvider.RefreshAsync());

            RefreshCommand.Subscribe(_ =>
            {
                this.Log().Debug("Refreshed Notification Event List");
                // GetTotalMemory(true) forces a full garbage collection before measuring, so every
                // refresh pays that cost even when this log level is off.
                this.Log().Debug("===Log: Total Memory after RefreshCommand " + GC.GetTotalMemory(true).ToString());
            });

            #endregion
        }

        #endregion

        #region IScreen and IRoutableViewModel members
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment { get; } = "notificationtriggerevents";
        #endregion

        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;

        public void Dispose()
        {
            // Only the All subscription was added to _cleanUp; the RefreshCommand subscription is
            // not part of it.
            _cleanUp.Dispose();
        }
    }
}

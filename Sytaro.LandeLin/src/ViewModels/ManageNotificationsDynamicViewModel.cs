/*
 * View model for a screen that lists notification triggers and manages them. The provider's live
 * collection is mirrored onto the UI thread into a read-only collection for binding. Commands open
 * the event list, the new-trigger editor or the edit-trigger editor through the host router, and
 * one command refreshes the provider. Removal first asks the view through the ConfirmRemove
 * interaction. The removal result then feeds a subscriber that logs the outcome and runs the
 * refresh command.
 */
using DynamicData;
using DynamicData.Aggregation;
using DynamicData.Binding;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    public class ManageNotificationsDynamicViewModel : DisposableReactiveObject,
        IDisposableRoutableViewModel, IManageNotificationsDynamicViewModel, IActivatableViewModel
    {
        private INotificationProvider _notificationProvider;
        /// <summary>
        /// The view must register a handler that answers with a bool. ReactiveUI throws when Handle
        /// is called on an interaction with no handler.
        /// </summary>
        private readonly Interaction<string, bool> _confirmRemove;
        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        private HeaderViewModel _header;

        /// <summary>
        /// The resource is looked up on each read against the current culture, so the title follows
        /// a culture change made before the next read.
        /// </summary>
        public string Title { get { return Sytaro.Core.Properties.Resources.ResourceManager.GetString("Notifications", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture); } }

        public IEnumerable<string> Breadcrumbs
        {
            // Builds a new single-item list on every read.
            get { return new List<string> { Title }; }
        }

        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Assigned by the Bind call in the constructor's pipeline, not by direct assignment.
        /// </summary>
        private readonly ReadOnlyObservableCollection<NotificationTrigger> _notifications;

        public ReadOnlyObservableCollection<NotificationTrigger> Notifications => _notifications;

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> ViewAllNotificationEventsCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> NewNotificationCommand { get; private set; }
        public ReactiveCommand<NotificationTrigger, Unit> EditNotificationCommand { get; private set; }

        public ReactiveCommand<NotificationTrigger, string> RemoveNotificationCommand { get; private set; }

        public string UrlPathSegment => "managenotifications";
        private readonly CompositeDisposable _cleanUp;

        public ManageNotificationsDynamicViewModel(
            IScreen screen,
            INotificationProvider notificationProvider = null,
            string navigationSource = "Cloud Services")
        {
            var _permission = Locator.Current.GetService<IPermissionService>();
            // When the permission check fails, the constructor returns here, and the collection,
            // header, commands and _cleanUp are all left unset.
            if (!_permission.CheckPermission(helper => helper.SystemAdministrationModuleEnabled))
                return;

            // The back text always comes from the localized resource, whatever value the caller
            // passes for navigationSource.
            navigationSource = Sytaro.Core.Properties.Resources.ResourceManager.GetString("CloudServices", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            _cleanUp = new System.Reactive.Disposables.CompositeDisposable();

            HostScreen = screen;

            _notificationProvider = notificationProvider ?? Locator.Current.GetService<INotificationProvider>();

            _confirmRemove = new Interaction<string, bool>();

            Header = new HeaderViewModel(screen);
            Header.Breadcrumbs = Breadcrumbs;
            Header.BackText = navigationSource;

            // ObserveOn comes before Bind so the bound collection is only changed on the main
            // thread. DisposeMany disposes items as they leave the source.
            _notificationProvider.All
                .Connect()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _notifications)
                .DisposeMany()
                .Subscribe();

            ViewAllNotificationEventsCommand = ReactiveCommand.Create(() =>
            {
                var subProvider = Locator.Current.GetService<INotificationEventProvider>();
                // The events screen is given the literal "Notifications" as its back text.
                HostScreen.Router.Navigate.Execute(new ManageNotificationEventsViewModel(HostScreen, subProvider, "Notifications"));
                return Unit.Default;
            });
            ViewAllNotificationEventsCommand.Subscribe();

            NewNotificationCommand = ReactiveCommand.Create(() =>
            {
                // A fresh trigger flagged IsNew is handed to the editor together with the same
                // provider this screen uses.
                var model = new NotificationTrigger
                {
                    IsNew = true
                };

                HostScreen.Router.Navigate.Execute(new EditNotificationViewModel(HostScreen, model, _notificationProvider, 0));
                return Unit.Default;
            });
            NewNotificationCommand.Subscribe();

            EditNotificationCommand = ReactiveCommand.Create<NotificationTrigger, Unit>(notification =>
            {
                // A null parameter is logged and nothing is opened.
                if (notification == null)
                {
                    this.Log().Error("Error editing notification. Notification parameter was null");
                    return Unit.Default;
                }

                // This clears IsNew on the instance taken from the bound collection itself, not on
                // a copy.
                notification.IsNew = false;
                // This passes the constructor's screen argument, the same object that was stored
                // in HostScreen above.
                HostScreen.Router.Navigate.Execute(new EditNotificationViewModel(screen, notification, _notificationProvider, 0));
                return Unit.Default;
            });
            EditNotificationCommand.Subscribe();
            // Exceptions from this command are observed and discarded here, so they don't reach
            // ReactiveUI's default exception handler.
            EditNotificationCommand.ThrownExceptions.Subscribe(ex => { });

            // Failures of the provider's refresh are reported by the ThrownExceptions subscription
            // below rather than surfacing to the caller.
            RefreshCommand = ReactiveCommand.CreateFromTask(_ => _notificationProvider.RefreshAsync());
            RefreshCommand.Subscribe(_ => { });
            RefreshCommand.ThrownExceptions.Subscribe(ex => {
                this.Log().ErrorException("Error on refresh notifications", ex);
            });

            RemoveNotificationCommand = ReactiveCommand.CreateFromTask<NotificationTrigger, string>(async notification => {
                return await RemoveNotificationAsync(notification);
            });

            // A non-empty result is the removed trigger's name. A null result means the user
            // declined. Either way the list refresh below is requested.
            RemoveNotificationCommand.Subscribe(result => {
                if (!string.IsNullOrEmpty(result))
                {
                    var user = IdentityManager.Instance.CurrentPrincipal.Identity.Name;
                    this.Log().Info($"Notification '{result}' was removed by operator '{user}'.");
                }
                else
                {
                    this.Log().Debug("Remove notification was canceled");
                }

                RefreshCommand.Execute(Unit.Default);
            });

            RemoveNotificationCommand.ThrownExceptions.Subscribe(ex => {
                this.Log().ErrorException("Error on delete notification", ex); 
            });
        }
        public async Task<string> RemoveNotificationAsync(NotificationTrigger notification)
        {
            // Interpolating a null Name gives an empty string.
            var title = $"{notification.Name}";
            // Waits for the view's handler to answer whether removal was confirmed.
            var remove = await _confirmRemove.Handle(title);
            if (remove)
            {
                // Removes the trigger by its NotificationId and returns the title so the command's
                // subscriber can log which trigger was removed.
                _notificationProvider.RemoveNotification(notification.NotificationId);
                return title;
            }
            return null;
        }

        /// <summary>
        /// Backs the explicitly implemented IActivatableViewModel.Activator.
        /// </summary>
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        ViewModelActivator IActivatableViewModel.Activator
        {
            get
            {
                return this._viewModelActivator;
            }
        }

        private void OnDispose()
        {
            _cleanUp.Dispose();
        }

        void IDisposable.Dispose()
        {
            // The null check is needed because _cleanUp stays null when the constructor returned
            // at the permission check.
            _cleanUp?.Dispose();
        }
    }
}

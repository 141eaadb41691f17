/*
 * A routed ReactiveUI page that puts every online, connectable door into lockdown or lifts it, and
 * reports door lock-state notifications on the shell's status text. The constructor takes
 * providers from Splat when they are not passed in. It builds a live, name-sorted list of door
 * view models from the door provider's cache and wires three commands. Lockdown and cancel each
 * write one audit batch event and then start each door's own command without awaiting it. Cancel
 * does this only after a password dialog succeeds. The list pipeline's subscription is held in a
 * CompositeDisposable that Dispose releases.
 */
#nullable enable
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels;

public class GlobalLockdownViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger, IGlobalLockdownViewModel, IContainsHeader, IDisposable
{
    #region Constructors



    /// <summary>
    /// Filled only by the pipeline built in the constructor. It holds only doors whose ControllerId
    /// is above zero, sorted by name.
    /// </summary>
    private readonly ReadOnlyObservableCollection<SimpleDoorViewModel> _onlineDoorVMs;
    private HeaderViewModel _header = null!;
    private readonly CompositeDisposable disposables;
    private IDoorProvider _doorProvider;
    private IDoorStateProvider _doorStateProvider;
    private INotificationProvider _notificationProvider;
    private IAuditLogProvider _auditLogProvider;
    private ICustomDialogManager _dialogManager;

    public string Title => Sytaro.Core.Properties.Resources.ResourceManager.GetString("GlobalLockdown", TranslationSource.Instance.CurrentCulture);
    public IEnumerable<string> Breadcrumbs => new List<string> { Title };
    public HeaderViewModel Header { get => _header; set => this.RaiseAndSetIfChanged(ref _header, value); }

    public ReadOnlyObservableCollection<SimpleDoorViewModel> OnlineDoorVMs => _onlineDoorVMs;

    public ReactiveCommand<Unit, Unit> GlobalLockdownCommand { get; private set; }
    public ReactiveCommand<Unit, Unit> CancelGlobalLockdownCommand { get; private set; }

    public ReactiveCommand<Unit, IEnumerable<DoorStateNotification>> GetDoorStateNotificationsCommand { get; private set; }

    /// <summary>
    /// Resolved by a field initializer, so it is set before the constructor body runs. Every status
    /// message in this class is written to it.
    /// </summary>
    ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
    public GlobalLockdownViewModel(IScreen screen, IDoorProvider? doorProvider = null, IDoorStateProvider? doorStateProvider = null, ICustomDialogManager? dialogManager = null, IAuditLogProvider? auditLogProvider = null)
    {
        // Arguments passed in take precedence over the locator. The notification and audit
        // providers always come from the locator.
        _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
        _doorStateProvider = doorStateProvider ?? Locator.Current.GetService<IDoorStateProvider>();
        _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
        _notificationProvider = Locator.Current.GetService<INotificationProvider>();
        _auditLogProvider = Locator.Current.GetService<IAuditLogProvider>();

        Header = new HeaderViewModel(screen);
        Header.Breadcrumbs = Breadcrumbs;
        Header.BackText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Doors", TranslationSource.Instance.CurrentCulture);

        HostScreen = screen;

        disposables = new CompositeDisposable();

        // The pipeline drops doors with ControllerId zero or below. On an update it reuses the
        // existing view model, so bound rows keep their identity. A null name sorts as an empty
        // string, so it comes first. A batch of more than 25 changes resets the bound collection
        // instead of sending item notifications. DisposeMany disposes a view model when its door
        // leaves the cache.
        _doorProvider.All.Connect()
            .Filter(x => x.ControllerId > 0)
            .TransformWithInlineUpdate(x => new SimpleDoorViewModel(x), (existingViewModel, newDoor) =>
            {
                // Update properties of the existing DoorViewModel here
                existingViewModel.SimpleDoor = newDoor;
                // Both lockdown commands filter on the view model's IsOnlineAndConnectable. This
                // copy is what keeps that filter current when a door's state changes.
                existingViewModel.IsOnline = newDoor.IsOnline;
                existingViewModel.IsOnlineAndConnectable = newDoor.IsOnlineAndConnectable;
            })
            .Sort(SortExpressionComparer<SimpleDoorViewModel>.Ascending(t => t.SimpleDoor.Name == null ? "" : t.SimpleDoor.Name), SortOptimisations.None, 100)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(out _onlineDoorVMs, resetThreshold: 25)
            .DisposeMany()
            .Subscribe()
            .DisposeWith(disposables);



        GlobalLockdownCommand = ReactiveCommand.CreateFromTask(async _ =>
        {
            // One audit event is logged per run, before any door is touched. It is logged even
            // when no door turns out to be connectable.
            var ec = EventCodes.REMOTE_ADMIN_BATCH_LOCKDOWN_INITIATED;
            _auditLogProvider.LogRemoteDoorBatchEvent(ec, new RemoteDoorBatch() { Type = RemoteDoorBatchType.GLOBAL });

            var connectableList = OnlineDoorVMs.Where(x => x.IsOnlineAndConnectable);
            // ToList takes a snapshot, so changes the main thread makes to the bound collection
            // cannot disturb the loop. Each door command is started by Subscribe and not awaited.
            // The task therefore finishes once all commands are started, not once they are done.
            foreach (var simpleDoorVM in connectableList.ToList())
            {
                // Each pass overwrites the status. With doors A, B and C, the status names C after
                // the loop.
                _shellViewModel.StatusUpdate = string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorsLockdownStatus", TranslationSource.Instance.CurrentCulture), simpleDoorVM.SimpleDoor.Name);
                simpleDoorVM.LockdownOnlineDoorCommand.Execute(true).Subscribe();
            }
        });
        // Exceptions from the task arrive here. Without a subscriber, ReactiveUI would send them
        // to its default exception handler.
        GlobalLockdownCommand.ThrownExceptions.Subscribe(ex =>
        {
            this.Log().ErrorException("Error setting Global Lockdown", ex);
            _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorsErrorSettingLockdown", TranslationSource.Instance.CurrentCulture);
        });

        CancelGlobalLockdownCommand = ReactiveCommand.CreateFromTask(async _ =>
        {
            var currentUsername = _shellViewModel.UserName;
            var dialogVm = new EnterPasswordDialogViewModel(HostScreen, currentUsername);
            // The password is checked against the shell's current user name. A false result leaves
            // all doors untouched and writes no audit event.
            bool authenticated = await _dialogManager.ShowDialogAsync(dialogVm);

            if (authenticated)
            {
                // The cancel audit event is written only after authentication succeeds, unlike
                // lockdown, which audits straight away.
                var ec = EventCodes.REMOTE_ADMIN_BATCH_LOCKDOWN_CANCELED;
                _auditLogProvider.LogRemoteDoorBatchEvent(ec, new RemoteDoorBatch() { Type = RemoteDoorBatchType.GLOBAL });

                var connectableList = OnlineDoorVMs.Where(x => x.IsOnlineAndConnectable);
                foreach (var simpleDoorVM in connectableList.ToList())
                {
                    _shellViewModel.StatusUpdate = string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorsCancellingLockdown", TranslationSource.Instance.CurrentCulture), simpleDoorVM.SimpleDoor.Name);
                    simpleDoorVM.CancelLockdownOnlineDoorCommand.Execute(true).Subscribe();
                }
            }
            else
            {
                _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorsAuthenticationFailedLockdown", TranslationSource.Instance.CurrentCulture);
                this.Log().Info("Authentication failed for canceling global lockdown");
            }
        });
        CancelGlobalLockdownCommand.ThrownExceptions.Subscribe(ex =>
        {
            this.Log().ErrorException("Error canceling Global Lockdown", ex);
            _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorErrorCancellingLockdown", TranslationSource.Instance.CurrentCulture);
        });

        GetDoorStateNotificationsCommand = ReactiveCommand.CreateFromTask(async _ =>
        {
            return await _doorStateProvider.GetDoorStateNotificationsAsync();
        });
        // Each notification overwrites the status, so only the last one stays visible. A door with
        // id 12 shows as the localized door word, then "12 : ", then its LockState.
        GetDoorStateNotificationsCommand.Subscribe(result =>
        {
            // A null or empty result leaves the status unchanged.
            if (result != null && result.Count() > 0)
            {
                foreach (var i in result)
                {
                    _shellViewModel.StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Door", TranslationSource.Instance.CurrentCulture) + " " + i.DoorId.ToString() + " : " + i.LockState.ToString();
                }
            }
        });
        GetDoorStateNotificationsCommand.ThrownExceptions.Subscribe(ex =>
        {
            this.Log().ErrorException($"Unable to run GetDoorStateNotificationCommand", ex);
        });

        #endregion Constructors
    }
    #region Properties

    /// <summary>
    /// The route segment ReactiveUI uses to identify this page in the navigation stack.
    /// </summary>
    public string UrlPathSegment => "globallockdown";

    public IScreen HostScreen { get; protected set; }

    #endregion Properties
    public void Dispose()
    {
        // RunDispose logs the navigation stack depth, then returns a disposable that is disposed
        // at once. The net effect is that the log line is written and the door list pipeline is
        // released.
        RunDispose().Dispose();
    }

    private IDisposable RunDispose()
    {
        this.Log().Debug($"NavigationStack count: {HostScreen.Router.NavigationStack.Count}");
        return Disposable.Create(() => OnDispose());
    }

    private void OnDispose()
    {
        disposables.Dispose();
    }
}

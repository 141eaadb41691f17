/*
 * Acts as the view model for a single door. It exposes permission flags and commands that send
 * quick-unlock, toggle, lockdown, cancel-lockdown and lock-state requests for that door through
 * the door provider. The permission flags mirror values on PrincipalModulePermissionHelper, and
 * each command's can-execute follows one of them. Each sending command first makes sure
 * CurrentDoorStatusVM exists for the door's id. It then stamps that object with a fresh Guid and a
 * message type, and passes the same Guid to the provider call. Lockdown confirmation goes through
 * the ConfirmLockdown interaction, and cancelling a lockdown can require a password dialog.
 * Subscriptions and helpers are gathered in _cleanup, which is disposed on deactivation or on
 * explicit Dispose.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Extensions;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    public class SimpleDoorViewModel : ReactiveObject, ISimpleDoorViewModel, ISelectable, IActivatableViewModel, IDisposable
    {

        /// <summary>
        /// Owns every subscription, property helper and the reader-comm child view model created in
        /// the constructor; it is disposed once, in Dispose(true).
        /// </summary>
        private readonly CompositeDisposable _cleanup = new CompositeDisposable();

        // Stored as a field (not get-only property) so Dispose can release the resolved
        // reference and break the DI-held reference chain back to this view model.
        private ShellViewModel _shellViewModel = Splat.Locator.Current.GetService<ShellViewModel>();

        /// <summary>
        /// Returns the cached shell view model, or looks it up again from the locator when the
        /// field is null, as it is after Dispose has cleared it.
        /// </summary>
        private ShellViewModel ResolveShellViewModel() => _shellViewModel ?? Splat.Locator.Current.GetService<ShellViewModel>();

        /// <summary>
        /// Input is the door name and output is whether the operator confirmed. A view must
        /// register a handler, otherwise ReactiveUI's Handle throws when lockdown runs without
        /// skipping confirmation.
        /// </summary>
        private readonly Interaction<string, bool> _confirmLockdown = new Interaction<string, bool>();

        /// <summary>
        /// Set in the constructor from the argument, or resolved from the locator when the argument
        /// is null.
        /// </summary>
        private IDoorProvider _doorProvider;
        private ICustomDialogManager _dialogManager;
        /// <summary>
        /// Always resolved from the locator; it has no constructor parameter.
        /// </summary>
        private IDoorStateProvider _doorStateProvider;

        private DoorStatusViewModel _currentDoorStatusVM;
        private ReaderCommStatusViewModel _currentReaderCommStatusVM;

        private SimpleDoor _simpleDoor;
        private bool _isSelected;
        private bool _isOnline;
        /// <summary>
        /// These read-only helpers are assigned once in the constructor and added to _cleanup.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _canLockdown;
        private readonly ObservableAsPropertyHelper<bool> _canToggle;
        private readonly ObservableAsPropertyHelper<bool> _canQuickUnlock;
        private readonly ObservableAsPropertyHelper<bool> _canCancelLockdown;
        private readonly ObservableAsPropertyHelper<bool> _canGetLockState;
        private readonly ObservableAsPropertyHelper<bool> _hasBatchCommandsPrivilege;
        private bool _isOnlineAndConnectable = false;
        private bool _isInLockdown;
        /// <summary>
        /// Assigned last in the constructor because it watches IsOnlineAndConnectable and
        /// SimpleDoor, which must already be set.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _isOnlineAndConnectableViaBridge;

        private bool _disposed = false;

        /// <summary>
        /// Signature used for the canSetLock local built in the constructor.
        /// </summary>
        private delegate bool CanSetLockdown(DoorStateNotification doorStateNotification);
        private delegate bool CanSetCancel(DoorStateNotification doorStateNotification);

        public ReactiveCommand<Unit, Unit> QuickUnlockOnlineDoorCommand { get; private set; }

        public ReactiveCommand<Unit, Unit> ToggleOnlineDoorCommand { get; private set; }

        /// <summary>
        /// The bool parameter is skipConfirmation: when false, the ConfirmLockdown interaction runs
        /// before anything is sent.
        /// </summary>
        public ReactiveCommand<bool, Unit> LockdownOnlineDoorCommand { get; private set; }

        public Interaction<string,bool> ConfirmLockdown => _confirmLockdown;

        /// <summary>
        /// The bool parameter tells whether the operator is already authenticated; when false, a
        /// password dialog is shown first.
        /// </summary>
        public ReactiveCommand<bool, Unit> CancelLockdownOnlineDoorCommand { get; private set; }

        /// <summary>
        /// Fetches the latest stimuli tracker item for the door and stores it on
        /// CurrentDoorStatusVM.
        /// </summary>
        public ReactiveCommand<Unit, LockMessageTrackerItem> RecoverTrackerStateCommand { get; private set; }


        public ReactiveCommand<Unit, Unit> GetLockStateCommand { get; private set; }


        public DoorStatusViewModel CurrentDoorStatusVM
        {
            get { return _currentDoorStatusVM; }
            set { this.RaiseAndSetIfChanged(ref _currentDoorStatusVM, value); }

        }

        public ReaderCommStatusViewModel CurrentReaderCommStatusVM
        {
            get { return _currentReaderCommStatusVM; }
            set { this.RaiseAndSetIfChanged(ref _currentReaderCommStatusVM, value); }
        }

        public SimpleDoor SimpleDoor
        {
            get { return _simpleDoor; }
            set { this.RaiseAndSetIfChanged(ref _simpleDoor, value); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { this.RaiseAndSetIfChanged(ref _isSelected, value); }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set { this.RaiseAndSetIfChanged(ref _isOnline, value); }
        }

        public bool IsOnlineAndConnectable
        {
            get { return _isOnlineAndConnectable; }
            set { this.RaiseAndSetIfChanged(ref _isOnlineAndConnectable, value); }
        }


        /// <summary>
        /// Reads the helper's cached value; ToProperty raises the change notification whenever the
        /// permission flag changes.
        /// </summary>
        public bool CanLockdown => _canLockdown.Value;

        public bool CanToggle => _canToggle.Value;

        public bool CanQuickUnlock => _canQuickUnlock.Value;

        public bool CanCancelLockdown => _canCancelLockdown.Value;

        public bool CanGetLockState => _canGetLockState.Value;

        public bool HasBatchCommandsPrivilege => _hasBatchCommandsPrivilege.Value;

        public bool IsInLockdown
        {
            get { return _isInLockdown; }
            set { this.RaiseAndSetIfChanged(ref _isInLockdown, value); }
        }

        /// <summary>
        /// True only when IsOnlineAndConnectable is true and the door's LockType is not Controller.
        /// </summary>
        public bool IsOnlineAndConnectableViaBridge => _isOnlineAndConnectableViaBridge.Value;

        /// <summary>
        /// Does nothing when no shell view model can be resolved.
        /// </summary>
        private void SetShellStatusUpdate(string message)
        {
            var shellVm = ResolveShellViewModel();
            if (shellVm != null)
            {
                shellVm.StatusUpdate = message;
            }
        }

        /// <summary>
        /// Prefers the shell's UserName and falls back to the current principal's identity name.
        /// When the shell is null and the principal has no name, it returns an empty string.
        /// </summary>
        private static string ResolveOperatorUsername(ShellViewModel shellVm)
        {
            var name = shellVm?.UserName;
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }
            return IdentityManager.Instance?.CurrentPrincipal?.Identity?.Name ?? string.Empty;
        }


        /// <summary>
        /// A null doorProvider or dialogManager falls back to the locator. All properties and
        /// helpers are set up here, so the object is fully wired before any view activates it.
        /// </summary>
        public SimpleDoorViewModel(SimpleDoor simpleDoor, IDoorProvider doorProvider = null, ICustomDialogManager dialogManager = null)
        {
            // Fall back to an empty door when none is given so the initialisers below
            // don't dereference null.
            if (simpleDoor == null)
            {
                simpleDoor = new SimpleDoor();
            }

            _doorProvider = doorProvider ?? Splat.Locator.Current.GetService<IDoorProvider>();
            _dialogManager = dialogManager ?? Splat.Locator.Current.GetService<ICustomDialogManager>();

            _doorStateProvider = Splat.Locator.Current.GetService<IDoorStateProvider>();

            // Copies the door's flags into this view model's own properties; later changes on the
            // SimpleDoor instance are not tracked by these properties.
            IsSelected = simpleDoor.IsSelected;
            SimpleDoor = simpleDoor;
            IsOnline = simpleDoor.IsOnline;
            IsOnlineAndConnectable = simpleDoor.IsOnlineAndConnectable;
            CurrentReaderCommStatusVM = new ReaderCommStatusViewModel(simpleDoor, doorProvider, dialogManager);
            // Tying the child to _cleanup makes it disposed together with this view model.
            CurrentReaderCommStatusVM.DisposeWith(_cleanup);

            // Release this view model and the child VMs it owns once it's no longer active.
            this.WhenActivated(disposables =>
            {
                // Deactivation disposes this whole view model. After the first deactivation the
                // flags stop updating and the command result handlers are gone, so a reactivated
                // instance keeps no live subscriptions.
                Disposable.Create(() => Dispose(true)).DisposeWith(disposables);
            });
           
            // WhenAnyValue emits the current value immediately, so each permission property starts
            // with the helper's present setting and then tracks it.
            _canQuickUnlock = PrincipalModulePermissionHelper.Instance.WhenAnyValue(x => x.DoorQuickUnlockEnabled)
                .ToProperty(this, x => x.CanQuickUnlock)
                   .DisposeWith(_cleanup);

            _canLockdown = PrincipalModulePermissionHelper.Instance.WhenAnyValue(x => x.LockdownEnabled)
                .ToProperty(this, x => x.CanLockdown)
                   .DisposeWith(_cleanup);

            _canToggle = PrincipalModulePermissionHelper.Instance.WhenAnyValue(x => x.DoorToggleEnabled)
                .ToProperty(this, x => x.CanToggle)
                   .DisposeWith(_cleanup);

            _canCancelLockdown = PrincipalModulePermissionHelper.Instance.WhenAnyValue(x => x.LockdownCancelEnabled)
                .ToProperty(this, x => x.CanCancelLockdown)
                   .DisposeWith(_cleanup);

            _canGetLockState = PrincipalModulePermissionHelper.Instance.WhenAnyValue(x => x.DoorGetLockInfoEnabled)
                .ToProperty(this, x => x.CanGetLockState)
                   .DisposeWith(_cleanup);

            _hasBatchCommandsPrivilege = PrincipalModulePermissionHelper.Instance.WhenAnyValue(x => x.BatchRemoteCommandsEnabled)
                .ToProperty(this, x => x.HasBatchCommandsPrivilege)
                   .DisposeWith(_cleanup);

            // The lambda captures the constructor's simpleDoor argument, so it keeps querying that
            // door's id even if the SimpleDoor property is later replaced.
            RecoverTrackerStateCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _doorStateProvider.GetLatestLockMessageTrackerItemsForDoorAsync(simpleDoor.DoorId, LockMessageType.LM_STIMULI);
            });

            // Null results are dropped. Otherwise the status view model is created if missing and
            // given the tracker item.
            RecoverTrackerStateCommand
                .Where(x => x != null)
                .Subscribe(tracker =>
            {
                    // Handle tracker result.
                    if (CurrentDoorStatusVM == null)
                    {
                        CurrentDoorStatusVM = new DoorStatusViewModel(_simpleDoor.DoorId);
                    }
                    CurrentDoorStatusVM.LastLockMessageTrackerItem = tracker;
            });

            // Subscribing to ThrownExceptions keeps ReactiveUI from routing the failure to its
            // default exception handler; the message is only written to the console.
            RecoverTrackerStateCommand.ThrownExceptions.Subscribe(ex =>
            {
                // Handle error
                Console.WriteLine("Error occurred: " + ex.Message);
            });

            // No can-execute observable is supplied, so this command is gated only by
            // ReactiveCommand's own block on running twice at once. Unlike unlock and toggle, it
            // keeps LastLockMessageTrackerItem.
            GetLockStateCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                //first make sure GUID is set in current door status object and generate a new one
                Guid currentDoorCommGuid = Guid.NewGuid();

                if (CurrentDoorStatusVM == null)
                {
                    CurrentDoorStatusVM = new DoorStatusViewModel(_simpleDoor.DoorId);

                }
                else
                {
                    CurrentDoorStatusVM.DoorId = _simpleDoor.DoorId;

                }

                CurrentDoorStatusVM.CurrentLockMessageUuid = currentDoorCommGuid;
                CurrentDoorStatusVM.CurrentLockMessageType = LockMessageType.LM_STIMULI;
                // Raises a change notification named CurrentDoorStatusVM on the child object
                // itself, not on this view model.
                CurrentDoorStatusVM.RaisePropertyChanged(nameof(CurrentDoorStatusVM));
                // here to force the UI to be aware of the init or clearing that happens to 
                // this property when it is a copy is done.

                await _doorProvider.SendRequestLockInfoUpdateMessageAsync(SimpleDoor.DoorId,currentDoorCommGuid);
                 
            });
               
            // An empty subscription, kept in _cleanup with the others.
            GetLockStateCommand.Subscribe().DisposeWith(_cleanup);


            //Create quick unlock command
            var quickUnlockOnCanExecute = this.WhenAnyValue(x => x.CanQuickUnlock);

            // Can-execute follows CanQuickUnlock. The previous tracker item is cleared before the
            // new Guid and the stimuli type are set, and the provider's return value is not used.
            QuickUnlockOnlineDoorCommand = ReactiveCommand.CreateFromTask(
                async _ =>
                {
                    //first make sure GUID is set in current door status object and generate a new one
                    Guid currentDoorCommGuid = Guid.NewGuid();

                    if (CurrentDoorStatusVM == null)
                    {
                        CurrentDoorStatusVM = new DoorStatusViewModel(_simpleDoor.DoorId);

                    }
                    else
                    {
                        CurrentDoorStatusVM.DoorId = _simpleDoor.DoorId;

                    }

                    CurrentDoorStatusVM.LastLockMessageTrackerItem = null;
                    CurrentDoorStatusVM.CurrentLockMessageType = LockMessageType.LM_STIMULI;
                    CurrentDoorStatusVM.CurrentLockMessageUuid = currentDoorCommGuid;

                    var result = await _doorProvider.SendUnlockDoorMessageAsync(SimpleDoor.DoorId, currentDoorCommGuid);
                }, quickUnlockOnCanExecute);
            // Runs on the main thread after each successful execution. It logs the current
            // principal's name and posts "Door Unlock" to the shell status.
            QuickUnlockOnlineDoorCommand.ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(success =>
                {
                    //handle success

                    string operatorUsername = IdentityManager.Instance.CurrentPrincipal.Identity.Name;
                    this.Log().Info(string.Format("Door was unlocked by operator '{0}'.", operatorUsername));
                    SetShellStatusUpdate("Door Unlock");
                }).DisposeWith(_cleanup);
            // Failures are logged and reported through the shell status text rather than rethrown.
            QuickUnlockOnlineDoorCommand.ThrownExceptions.Subscribe(ex =>
            {
                //handle exceptions here.
                this.Log().ErrorException("Quick open door error", ex);
                SetShellStatusUpdate("Error opening door");
            }).DisposeWith(_cleanup);

            // create toggle onlineDoor command
            var toggleOnCanExecute = this.WhenAnyValue(x => x.CanToggle);

            // Same steps as quick unlock (ensure the status view model, clear the tracker item,
            // stamp the Guid and type), then sends a toggle message; can-execute follows
            // CanToggle.
            ToggleOnlineDoorCommand = ReactiveCommand.CreateFromTask(
            async _ =>
            {
                   //first make sure GUID is set in current door status object and generate a new one
                   Guid currentDoorCommGuid = Guid.NewGuid();

                   if (CurrentDoorStatusVM == null)
                   {
                       CurrentDoorStatusVM = new DoorStatusViewModel(_simpleDoor.DoorId);

                   }
                   else
                   {
                       CurrentDoorStatusVM.DoorId = _simpleDoor.DoorId;

                   }
                   CurrentDoorStatusVM.LastLockMessageTrackerItem = null;
                   CurrentDoorStatusVM.CurrentLockMessageType = LockMessageType.LM_STIMULI;
                   CurrentDoorStatusVM.CurrentLockMessageUuid = currentDoorCommGuid;

                   var result = await _doorProvider.SendToggleDoorMessageAsync(SimpleDoor.DoorId, currentDoorCommGuid);
               }, toggleOnCanExecute);
            ToggleOnlineDoorCommand.Subscribe().DisposeWith(_cleanup);

            //create lockdown command
            //bool action - when false a confirmation dialog will be displayed to prompt the operator
            // to send a lockdown command. When true the operator is not prompted
            CanSetLockdown canSetLock = (doorStateNotification) =>
            {
                if (doorStateNotification != null && doorStateNotification.LockState == LockState.LOCK_DOWN)
                {
                    return false;
                }
                return true;
            };
            var canLockdownOnCanExecute = this.WhenAnyValue(x => x.CanLockdown);

            // When skipConfirmation is false and the operator declines, it returns without
            // touching CurrentDoorStatusVM or sending anything. For example, Execute(false) with a
            // "No" answer sends nothing. Unlike unlock, it does not clear the last tracker item.
            LockdownOnlineDoorCommand = ReactiveCommand.CreateFromTask<bool, Unit>(
               async skipConfirmation =>
               {
                   bool lockdown;
                   if (!skipConfirmation)
                   {
                       lockdown = await ConfirmLockdown.Handle(SimpleDoor?.Name ?? String.Empty);
                       if (!lockdown) return Unit.Default;
                   }

                   //first make sure GUID is set in current door status object and generate a new one
                   Guid currentDoorCommGuid = Guid.NewGuid();

                   if (CurrentDoorStatusVM == null)
                   {
                       CurrentDoorStatusVM = new DoorStatusViewModel(_simpleDoor.DoorId);

                   }
                   else
                   {
                       CurrentDoorStatusVM.DoorId = _simpleDoor.DoorId;
                   }
                   CurrentDoorStatusVM.CurrentLockMessageType = LockMessageType.LM_STIMULI;
                   CurrentDoorStatusVM.CurrentLockMessageUuid = currentDoorCommGuid;

                   var result = await _doorProvider.SendLockdownDoorMessageAsync(SimpleDoor.DoorId, currentDoorCommGuid);
                   return Unit.Default;
               }, canLockdownOnCanExecute);
            // The handler is empty; the subscription lives in _cleanup.
            LockdownOnlineDoorCommand.Subscribe(success =>
            {
            }).DisposeWith(_cleanup);
            // Logs the failure and sets a fixed English status message, while cancel-lockdown uses
            // a localized resource.
            LockdownOnlineDoorCommand.ThrownExceptions.Subscribe(ex =>
            {
                //handle exceptions here.
                this.Log().ErrorException("Lockdown door error", ex);
                SetShellStatusUpdate("Error setting door in lockdown");

            }).DisposeWith(_cleanup);

            // The mirror of canSetLock: false for a non-null notification not in LOCK_DOWN, true
            // for null or LOCK_DOWN.
            CanSetCancel canSetCancel = (doorStateNotification) =>
            {
                if (doorStateNotification != null && doorStateNotification.LockState != LockState.LOCK_DOWN)
                {
                    return false;
                }
                return true;
            };

            // The parameter is true when the caller has already authenticated the operator;
            // otherwise the password dialog is shown first. Can-execute follows
            // CanCancelLockdown.
            CancelLockdownOnlineDoorCommand = ReactiveCommand.CreateFromTask<bool, Unit>(
               async alreadyAuthenticated =>
               {
                   bool authenticated = false;

                   //handle the object input properly - it could be one of two types based on services index
                   if (alreadyAuthenticated.GetType() == typeof(bool))
                   {
                       authenticated = alreadyAuthenticated;
                   }

                   // The dialog is shown with the operator name from ResolveOperatorUsername, and
                   // authenticated becomes the dialog's result.
                   if (!authenticated)
                   {
                       //This starts the login dialog - that will close when username and password
                       //are provided and checked.
                       var screen = Splat.Locator.Current.GetService<IScreen>();

                       //get the operator name from the resolved ShellViewModel (see ResolveShellViewModel)
                       string operatorUsername = SimpleDoorViewModel.ResolveOperatorUsername(ResolveShellViewModel());
                       var vm = new EnterPasswordDialogViewModel(screen, operatorUsername);
                       //show dialog and return result
                       authenticated = await _dialogManager.ShowDialogAsync(vm);
                   }

                   // The Guid is stamped on the status view model only after authentication
                   // succeeds, so a failed login leaves the current message id unchanged.
                   if (authenticated)
                   {
                        //first make sure GUID is set in current door status object and generate a new one
                        Guid currentDoorCommGuid = Guid.NewGuid();

                       if (CurrentDoorStatusVM == null)
                       {
                           CurrentDoorStatusVM = new DoorStatusViewModel(_simpleDoor.DoorId);

                       }
                       else
                       {
                           CurrentDoorStatusVM.DoorId = _simpleDoor.DoorId;
                       }
                       CurrentDoorStatusVM.CurrentLockMessageType = LockMessageType.LM_STIMULI;
                       CurrentDoorStatusVM.CurrentLockMessageUuid = currentDoorCommGuid;

                        await _doorProvider.SendCancelLockdownDoorMessageAsync(SimpleDoor.DoorId, currentDoorCommGuid);
                   }
                   else
                   {
                       //operator failed to enter password, show status update
                       SetShellStatusUpdate(Resources.ResourceManager.GetString("DoorsAuthenticationFailedLockdown", TranslationSource.Instance.CurrentCulture));

                       this.Log().Info("Authentication failed for canceling global lockdown");
                   }
                   return Unit.Default;

               }, this.WhenAnyValue(x => x.CanCancelLockdown));
            CancelLockdownOnlineDoorCommand.Subscribe(_ =>
            {
            }).DisposeWith(_cleanup);
            // Errors are logged and shown as a localized status message.
            CancelLockdownOnlineDoorCommand.ThrownExceptions.Subscribe(ex =>
            {
                //handle exceptions here.
                this.Log().ErrorException("Cancel door lockdown error", ex);
                SetShellStatusUpdate(Resources.ResourceManager.GetString("DoorErrorCancelingDoorLockdown", TranslationSource.Instance.CurrentCulture));
            }).DisposeWith(_cleanup);

            // Recomputes on changes to either IsOnlineAndConnectable or SimpleDoor.LockType. For
            // example, connectable true with LockType Controller yields false, while connectable
            // true with any other type yields true.
            _isOnlineAndConnectableViaBridge = this.WhenAnyValue(x => x.IsOnlineAndConnectable,y=>y.SimpleDoor.LockType, (connectable, type) => { return connectable == true && type != LockType.Controller; }).ToProperty(this, x => x.IsOnlineAndConnectableViaBridge).DisposeWith(_cleanup);
           
        }

        #region IActivatableViewModel Implementation

        ViewModelActivator IActivatableViewModel.Activator { get { return _viewModelActivator; } }

        /// <summary>
        /// Field initializers run before the constructor body, so the activator already exists when
        /// WhenActivated is called there.
        /// </summary>
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        #endregion IActivatableViewModel Implementation

        #region IDisposable Support

        /// <summary>
        /// Guarded by _disposed, so repeated calls from deactivation and from IDisposable.Dispose
        /// act only once. Managed cleanup clears the shell reference, disposes _cleanup and nulls
        /// both child view model properties, which raises change notifications.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            if (!_disposed)
            {

                if (disposing)
                {
                    _shellViewModel = null;
                    _cleanup.Dispose();
                    CurrentReaderCommStatusVM = null;
                    CurrentDoorStatusVM = null;
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// The finalizer path passes false, so it only marks the object disposed and touches no
        /// managed members.
        /// </summary>
        ~SimpleDoorViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// Explicit implementation; it runs full managed cleanup and then tells the GC that the
        /// finalizer is no longer needed.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support

    }

}

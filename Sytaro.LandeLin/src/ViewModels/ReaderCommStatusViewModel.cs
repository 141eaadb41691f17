/*
 * Shows one door's reader communication status and offers a reset for readers whose comm state is
 * unhealthy. The constructor copies status flags from the SimpleDoor and derives CanReset from the
 * door's reader-state notification plus the user's reset permission. That same observable gates
 * the reset command, which sends the unhealthy reader ids to the door provider. Failures go to the
 * log and the shell status text. Subscriptions are held in a CompositeDisposable released through
 * the explicit IDisposable implementation.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Newtonsoft.Json;
using NodaTime;
using NodaTime.Text;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions;
using Sytaro.LandeLin.Extensions.Dialogs;

namespace Sytaro.LandeLin.ViewModels
{
    public class ReaderCommStatusViewModel : ReactiveObject, IReaderCommStatusViewModel, ISelectable, IEnableLogger, IDisposable
    {
        private readonly CompositeDisposable _cleanup = new CompositeDisposable();
        private IDoorProvider _doorProvider;
        private IDoorStateProvider _doorStateProvider;
        private bool _disposed = false;
        private bool _isSelected;
        private bool _isOnline;
        private bool _isOnlineAndConnectable = false;
        private SimpleDoor _simpleDoor;
        private ObservableAsPropertyHelper<bool> _canReset;
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
        private ICustomDialogManager _dialogManager;
        private delegate bool CanSetLockdown(DoorStateNotification doorStateNotification);
        private delegate bool CanSetCancel(DoorStateNotification doorStateNotification);

        public bool IsSelected
        {
            get => _isSelected;
            set => this.RaiseAndSetIfChanged(ref _isSelected, value);
        }
        public bool IsOnlineAndConnectable
        {
            get => _isOnlineAndConnectable;
            set => this.RaiseAndSetIfChanged(ref _isOnlineAndConnectable, value);
        }
        public bool IsOnline
        {
            get => _isOnline;
            set => this.RaiseAndSetIfChanged(ref _isOnline, value);
        }
        public SimpleDoor SimpleDoor
        {
            get => _simpleDoor;
            set => this.RaiseAndSetIfChanged(ref _simpleDoor, value);
        }
        /// <summary>
        /// The null check covers reads made before ToProperty has created the helper in the
        /// constructor.
        /// </summary>
        public bool CanReset => _canReset != null && _canReset.Value;
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ResetReaderCommsCommand { get; private set; }

        public ReaderCommStatusViewModel(SimpleDoor simpleDoor, IDoorProvider doorProvider = null, ICustomDialogManager dialogManager = null)
        {
            // An absent door is replaced by an empty SimpleDoor, so the flag copies and
            // WhenAnyValue below have an object to read.
            if (simpleDoor is null)
            {
                simpleDoor = new SimpleDoor();
            }

            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();
            _doorStateProvider = Locator.Current.GetService<IDoorStateProvider>();

            // Initialize the property from the SimpleDoor
            IsSelected = simpleDoor.IsSelected;
            // These flags are copied once. Later changes on the SimpleDoor are not mirrored by
            // this code.
            IsOnline = simpleDoor.IsOnline;
            IsOnlineAndConnectable = simpleDoor.IsOnlineAndConnectable;
            SimpleDoor = simpleDoor;

            // The permission is read once, so a change after construction affects neither CanReset
            // nor the command.
            bool hasResetPermission = PrincipalModulePermissionHelper.Instance.ResetReaderCommsEnabled;

            // Re-evaluates when SimpleDoor or its DoorReaderStateNotification changes. For
            // example, reader states [healthy, unhealthy] with permission give true, while all
            // healthy, a null list, or no permission give false.
            var canResetObserver = this.WhenAnyValue(x => x.SimpleDoor.DoorReaderStateNotification)
                .Select(x => x != null && x.ReaderStates != null && hasResetPermission && x.ReaderStates.Any(y => y != null && y.CommState == LockReaderCommState.COMM_STATE_UNHEALTHY));

            canResetObserver
                .ToProperty(this, x => x.CanReset, out _canReset)
                .ThrownExceptions
                .Subscribe(e =>
                {
                    // Errors from the CanReset pipeline are only written to the console.
                    System.Console.WriteLine($"Error with can reset, {e.Message}");
                })
                .DisposeWith(_cleanup);

            ResetReaderCommsCommand = ReactiveCommand.CreateFromTask(
                async (_) =>
                {
                    // Collects every reader id whose comm state is unhealthy, e.g. readers 3 and 7
                    // when both are unhealthy, and sends them for this door in one call.
                    var idsToReset = SimpleDoor.DoorReaderStateNotification.ReaderStates
                        .Where(x => x.CommState == LockReaderCommState.COMM_STATE_UNHEALTHY)
                        .Select(x => x.ReaderId)
                        .ToList();
                    await _doorProvider.SendResetReaderCommsAsync(SimpleDoor.DoorId, idsToReset);
                }, canResetObserver);

            // Subscribing with no handler discards the command's Unit results. The subscription is
            // tied to _cleanup.
            ResetReaderCommsCommand
                .Subscribe()
                .DisposeWith(_cleanup);

            ResetReaderCommsCommand
                .ThrownExceptions
                .Subscribe(ex =>
                {
                    // A failed reset is logged and shown through the shell's status text, and the
                    // command remains available for another attempt.
                    this.Log().ErrorException("Reset reader comms error", ex);
                    _shellViewModel.StatusUpdate = "Error resetting reader comms";
                })
                .DisposeWith(_cleanup);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only an explicit Dispose releases the subscriptions. The finalizer path just
                // marks the object disposed, and the _disposed guard makes repeated calls
                // harmless.
                if (disposing)
                {
                    _cleanup.Dispose();
                }

                _disposed = true;
            }
        }

        ~ReaderCommStatusViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// This is an explicit interface implementation, so callers must go through IDisposable.
        /// SuppressFinalize skips the finalizer once cleanup has run.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

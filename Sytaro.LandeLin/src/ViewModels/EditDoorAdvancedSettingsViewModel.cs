using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The door's advanced settings tab: the lock's timing, LED, beep and audit options (each an
    /// editor over the door's own setting), reset and key rolls, and the lock firmware push.
    /// </summary>
    public class EditDoorAdvancedSettingsViewModel : TabReactiveObject, IEditDoorAdvancedSettingsViewModel
    {
        private readonly IDoorProvider _doorProvider;
        private readonly IDoorStateProvider _doorStateProvider;
        private readonly ObservableAsPropertyHelper<DoorExtendedProperties> _doorExtendedProperties;
        private Door _door;
        private bool _isBridgeAvailable;
        private int _selectedFirmwareId;
        private Guid _firmwareMessageUuid;

        public EditDoorAdvancedSettingsViewModel(IScreen screen, Door door, bool hasManagementPermissions, IDoorProvider doorProvider = null)
        {
            HostScreen = screen;
            HasManagementPermissions = hasManagementPermissions;
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _doorStateProvider = Locator.Current.GetService<IDoorStateProvider>();
            var firmwareProvider = Locator.Current.GetService<IFirmwareProvider>();

            _title = Core.Properties.Resources.ResourceManager.GetString("Advanced", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>(2) { door.Name, _title };
            RefreshDoorProperties(door);
            FirmwarePushDoorStatusVM = new DoorStatusViewModel(door.DoorId);

            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);
            SaveCommand = ReactiveCommand.CreateFromTask(() => _doorProvider.SaveDoorAsync(Door), canManage);
            SaveCommand.Subscribe(async result =>
            {
                if (result?.SavedObject == null)
                    return;
                await SaveConfirmation.Handle(Core.Properties.Resources.ResourceManager.GetString("DoorsSaveConfirm", TranslationSource.Instance.CurrentCulture));
                RefreshDoorProperties((Door)result.SavedObject);
            });
            SaveCommand.ThrownExceptions.Subscribe(async ex =>
            {
                this.Log().ErrorException("Error saving door", ex);
                await ErrorConfirmation.Handle(ex.Message);
            });

            // The dialog's answer picks the kind of reset; cancel resets nothing.
            ResetDoorCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var option = await ResetForNewHardwareDialog.Handle(Door.Name);
                if (option == ResetOptions.CANCEL)
                    return Door;
                var resetDoor = await _doorProvider.ResetDoorAsync(Door.DoorId, option == ResetOptions.RESET_FOR_NEW_HARDWARE);
                RefreshDoorProperties(resetDoor);
                return resetDoor;
            }, canManage);
            ResetDoorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error resetting door", ex));
            RollBundleKeyCommand = ReactiveCommand.CreateFromTask(async () => { await _doorProvider.RollBundleKeyAsync(Door.DoorId); }, canManage);
            RollBundleKeyCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error rolling the bundle key", ex));
            RollBLEKeyCommand = ReactiveCommand.CreateFromTask(async () => { await _doorProvider.RollBLEKeyAsync(Door.DoorId); }, canManage);
            RollBLEKeyCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error rolling the BLE key", ex));

            var getExtendedProperties = ReactiveCommand.CreateFromTask(() => _doorProvider.GetDoorExtendedPropertiesAsync(Door.DoorId));
            getExtendedProperties.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error getting extended door properties", ex));
            _doorExtendedProperties = getExtendedProperties.ToProperty(this, x => x.DoorExtendedProperties);
            getExtendedProperties.Execute().Subscribe();

            LoadLockFirmwaresCommand = ReactiveCommand.CreateFromTask(() => firmwareProvider.GetLockFirmwareListAsync());
            LoadLockFirmwaresCommand.ObserveOn(RxApp.MainThreadScheduler).Subscribe(files =>
            {
                LockFirmwareList.Clear();
                foreach (var file in files ?? Enumerable.Empty<FirmwareFile>())
                    LockFirmwareList.Add(file);
            });
            LoadLockFirmwaresCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading lock firmware", ex));

            // The firmware goes to the lock through the bridge; the status view model follows the
            // message by its uuid.
            var canUpdateFirmware = this.WhenAnyValue(x => x.IsBridgeAvailable, x => x.SelectedFirmwareId, x => x.HasManagementPermissions, (b, f, p) => b && f > 0 && p);
            UpdateFirmwareCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                _firmwareMessageUuid = Guid.NewGuid();
                var status = (DoorStatusViewModel)FirmwarePushDoorStatusVM;
                status.CurrentLockMessageType = LockMessageType.LM_FIRMWARE;
                status.CurrentLockMessageUuid = _firmwareMessageUuid;
                var sent = await _doorProvider.SendRemoteUpdateFirmwareMessageAsync(Door.DoorId, _firmwareMessageUuid, SelectedFirmwareId);
                return sent ? FirmwareUpdateResultCodes.SUCCESS : FirmwareUpdateResultCodes.SERVER_ERROR;
            }, canUpdateFirmware);
            UpdateFirmwareCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error updating lock firmware", ex));
            CheckForUploadingFirmwareCommand = ReactiveCommand.CreateFromTask(() => _doorStateProvider.GetLatestLockMessageTrackerItemsForDoorAsync(Door.DoorId, LockMessageType.LM_FIRMWARE));
            CheckForUploadingFirmwareCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error checking the firmware upload", ex));

            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper { Content = Core.Properties.Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand }
            };
        }

        /// <summary>
        /// Takes a (saved or reset) door and rebuilds the option editors over its settings.
        /// </summary>
        public void RefreshDoorProperties(Door door)
        {
            Door = door;
            SupervisionSeriesResistorVM = new IntegerWithDefaultViewModel(door.SupervisionSeriesResistor);
            SupervisionParallelResistorVM = new IntegerWithDefaultViewModel(door.SupervisionParallelResistor);
            ToggleMaxDelayTimeVM = new IntegerWithDefaultViewModel(door.ToggleMaxDelayTime);
            LockDownMinDelayTimeVM = new IntegerWithDefaultViewModel(door.LockDownMinDelayTime);
            InteriorLEDLockdownTimeOn = new IntegerWithDefaultViewModel(door.InteriorLEDLockdownTimeOn);
            InteriorLEDLockdownTimeOff = new IntegerWithDefaultViewModel(door.InteriorLEDLockdownTimeOff);
            ExteriorLEDInvalidAccessOnTime = new IntegerWithDefaultViewModel(door.ExteriorLEDInvalidAccessOnTime);
            ExteriorLEDValidAccessOnTime = new IntegerWithDefaultViewModel(door.ExteriorLEDValidAccessOnTime);
            EgressDisableLockdownVM = new BoolWithDefaultViewModel(door.EgressDisableLockdown);
            PassThroughCancelsLockdownVM = new BoolWithDefaultViewModel(door.PassThroughCancelsLockdown);
            BeepWithProgrammingVM = new BoolWithDefaultViewModel(door.BeepWithProgramming);
            BeepWhenAccessGrantedVM = new BoolWithDefaultViewModel(door.BeepWhenAccessGranted);
            BeepWhenAccessDeniedVM = new BoolWithDefaultViewModel(door.BeepWhenAccessDenied);
            RecordValidAccessAttemptsVM = new BoolWithDefaultViewModel(door.RecordValidAccessAttempts);
            RecordInvalidAccessAttemptsVM = new BoolWithDefaultViewModel(door.RecordInvalidAccessAttempts);
            RecordContactPointsVM = new BoolWithDefaultViewModel(door.RecordContactPoints);
            RecordLockEventsVM = new BoolWithDefaultViewModel(door.RecordLockEvents);
            RecordCommunicationsVM = new BoolWithDefaultViewModel(door.RecordCommunications);
            EnableEventRecordingToCardVM = new BoolWithDefaultViewModel(door.EnableNocAudits);
            AuditOverwritePolicyVM = new OverwritePolicyWithDefaultViewModel(door.AuditOverwritePolicy);
            FailureConditionVM = new FailureConditionWithDefaultViewModel(door.FailureCondition);
            EnableInteriorLockdownLEDNotificationVM = new BoolWithDefaultViewModel(door.EnableInteriorLockdownLEDNotification);
            EnableExteriorLockdownLEDNotificationVM = new BoolWithDefaultViewModel(door.EnableExteriorLockdownLEDNotification);
            LockdownLEDColorMaskWithDefaultVM = new LEDColorMaskWithDefaultViewModel(door.LockdownNotificationColorMask, new[] { LEDColorMask.Red, LEDColorMask.Green, LEDColorMask.Cyan, LEDColorMask.Magenta });
            // An empty name tells bindings that every editor was replaced.
            this.RaisePropertyChanged(string.Empty);
        }

        public Door Door { get => _door; private set => this.RaiseAndSetIfChanged(ref _door, value); }
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        public ReactiveCommand<Unit, Door> ResetDoorCommand { get; }
        public ReactiveCommand<Unit, Unit> RollBundleKeyCommand { get; }
        public ReactiveCommand<Unit, Unit> RollBLEKeyCommand { get; }
        public Interaction<string, bool> ErrorConfirmation { get; } = new Interaction<string, bool>();
        public Interaction<string, ResetOptions> ResetForNewHardwareDialog { get; } = new Interaction<string, ResetOptions>();
        public Interaction<string, bool> SaveConfirmation { get; } = new Interaction<string, bool>();

        public IntegerWithDefaultViewModel SupervisionSeriesResistorVM { get; private set; }
        public IntegerWithDefaultViewModel SupervisionParallelResistorVM { get; private set; }
        public IntegerWithDefaultViewModel ToggleMaxDelayTimeVM { get; private set; }
        public IntegerWithDefaultViewModel LockDownMinDelayTimeVM { get; private set; }
        public IntegerWithDefaultViewModel InteriorLEDLockdownTimeOn { get; private set; }
        public IntegerWithDefaultViewModel InteriorLEDLockdownTimeOff { get; private set; }
        public IntegerWithDefaultViewModel ExteriorLEDInvalidAccessOnTime { get; private set; }
        public IntegerWithDefaultViewModel ExteriorLEDValidAccessOnTime { get; private set; }
        public BoolWithDefaultViewModel EgressDisableLockdownVM { get; private set; }
        public BoolWithDefaultViewModel PassThroughCancelsLockdownVM { get; private set; }
        public BoolWithDefaultViewModel BeepWithProgrammingVM { get; private set; }
        public BoolWithDefaultViewModel BeepWhenAccessGrantedVM { get; private set; }
        public BoolWithDefaultViewModel BeepWhenAccessDeniedVM { get; private set; }
        public BoolWithDefaultViewModel RecordValidAccessAttemptsVM { get; private set; }
        public BoolWithDefaultViewModel RecordInvalidAccessAttemptsVM { get; private set; }
        public BoolWithDefaultViewModel RecordContactPointsVM { get; private set; }
        public BoolWithDefaultViewModel RecordLockEventsVM { get; private set; }
        public BoolWithDefaultViewModel RecordCommunicationsVM { get; private set; }
        public BoolWithDefaultViewModel EnableEventRecordingToCardVM { get; private set; }
        public OverwritePolicyWithDefaultViewModel AuditOverwritePolicyVM { get; private set; }
        public FailureConditionWithDefaultViewModel FailureConditionVM { get; private set; }
        public BoolWithDefaultViewModel EnableInteriorLockdownLEDNotificationVM { get; private set; }
        public BoolWithDefaultViewModel EnableExteriorLockdownLEDNotificationVM { get; private set; }
        public LEDColorMaskWithDefaultViewModel LockdownLEDColorMaskWithDefaultVM { get; private set; }

        public bool IsSwitchTech => Door?.LockType == LockType.SwitchTechCore;
        public int SelectedFirmwareId { get => _selectedFirmwareId; set => this.RaiseAndSetIfChanged(ref _selectedFirmwareId, value); }
        public bool IsMotorRuntimeOverrideEnabled => Door?.LockType == LockType.Mortise;
        public int MotorRuntimeOverride { get => Door?.MotorRuntimeOverride ?? 0; set { Door.MotorRuntimeOverride = value; this.RaisePropertyChanged(); } }
        public CustomObservableCollection<FirmwareFile> LockFirmwareList { get; } = new CustomObservableCollection<FirmwareFile>();
        public ReactiveCommand<Unit, IEnumerable<FirmwareFile>> LoadLockFirmwaresCommand { get; set; }
        public ReactiveCommand<Unit, FirmwareUpdateResultCodes> UpdateFirmwareCommand { get; }
        public ReactiveCommand<Unit, LockMessageTrackerItem> CheckForUploadingFirmwareCommand { get; }
        public DoorExtendedProperties DoorExtendedProperties => _doorExtendedProperties?.Value;
        public IFirmwarePushDoorStatusViewModel FirmwarePushDoorStatusVM { get; }
        public bool IsBridgeAvailable { get => _isBridgeAvailable; set => this.RaiseAndSetIfChanged(ref _isBridgeAvailable, value); }
        public bool HasManagementPermissions { get; }
        public bool IsLockedNotificationEnabled => Door != null && (Door.EnableInteriorLockedLEDNotification || Door.EnableExteriorLockedLEDNotification);
        public bool IsUnlockedNotificationEnabled => Door != null && (Door.EnableInteriorUnlockedLEDNotification || Door.EnableExteriorUnlockedLEDNotification);
        public bool IsLockedStateCancelWarningEnabled => Door != null && Door.EnableLockedStateCancelTimer;
        public bool IsExtendedLockFunctionsAvailable => Door != null && Door.LockType != LockType.Controller && Door.LockType != LockType.Unassigned;

        public string UrlPathSegment => "editdooradvancedsettings";

        public void Dispose()
        {
            Disposables.Dispose();
            (FirmwarePushDoorStatusVM as IDisposable)?.Dispose();
        }
    }
}

#if TXSYTARO || FUTUREPROOF_PROX || !SYTARO && !HID && !VALAUTHENTICATION && !LOGICALACCESS
using System;
using System.Reactive;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDoorAdvancedSettingsViewModel : IRoutableViewModel, IDisposable
    {
        #region Properties

        string Title { get; }
        Door Door { get; }

        #endregion

        #region Reactive Commands

        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ReactiveCommand<Unit, Door> ResetDoorCommand { get; }
        ReactiveCommand<Unit, Unit> RollBundleKeyCommand { get; }
        ReactiveCommand<Unit, Unit> RollBLEKeyCommand { get; }

        #endregion

        #region Reactive Confirmations

        Interaction<string, bool> ErrorConfirmation { get; }
        Interaction<string, ResetOptions> ResetForNewHardwareDialog { get; }
        #endregion

        #region Reactive properties

        IntegerWithDefaultViewModel SupervisionSeriesResistorVM { get; }
        IntegerWithDefaultViewModel SupervisionParallelResistorVM { get; }
        IntegerWithDefaultViewModel ToggleMaxDelayTimeVM { get; }
        IntegerWithDefaultViewModel LockDownMinDelayTimeVM { get; }
        IntegerWithDefaultViewModel InteriorLEDLockdownTimeOn { get; }
        IntegerWithDefaultViewModel InteriorLEDLockdownTimeOff { get; }
        IntegerWithDefaultViewModel ExteriorLEDInvalidAccessOnTime { get; }
        IntegerWithDefaultViewModel ExteriorLEDValidAccessOnTime { get; }
        BoolWithDefaultViewModel EgressDisableLockdownVM { get; }
        BoolWithDefaultViewModel PassThroughCancelsLockdownVM { get; }
        BoolWithDefaultViewModel BeepWithProgrammingVM { get; }
        BoolWithDefaultViewModel BeepWhenAccessGrantedVM { get; }
        BoolWithDefaultViewModel BeepWhenAccessDeniedVM { get; }
        BoolWithDefaultViewModel RecordValidAccessAttemptsVM { get; }
        BoolWithDefaultViewModel RecordInvalidAccessAttemptsVM { get; }
        BoolWithDefaultViewModel RecordContactPointsVM { get; }
        BoolWithDefaultViewModel RecordLockEventsVM { get; }
        BoolWithDefaultViewModel RecordCommunicationsVM { get; }
        BoolWithDefaultViewModel EnableEventRecordingToCardVM { get; }
        OverwritePolicyWithDefaultViewModel AuditOverwritePolicyVM { get; }
        FailureConditionWithDefaultViewModel FailureConditionVM { get; }
        Interaction<string, bool> SaveConfirmation { get; }
        bool IsSwitchTech { get; }
        int SelectedFirmwareId { get; set; }
        bool IsMotorRuntimeOverrideEnabled { get; }
        int MotorRuntimeOverride { get; set; }
        Core.Common.CustomObservableCollection<FirmwareFile> LockFirmwareList { get; }
        ReactiveCommand<Unit, System.Collections.Generic.IEnumerable<FirmwareFile>> LoadLockFirmwaresCommand { get; set; }
        ReactiveCommand<Unit, FirmwareUpdateResultCodes> UpdateFirmwareCommand { get; }
        ReactiveCommand<Unit, LockMessageTrackerItem> CheckForUploadingFirmwareCommand { get; }
        DoorExtendedProperties DoorExtendedProperties { get; }
        IFirmwarePushDoorStatusViewModel FirmwarePushDoorStatusVM { get; }
        bool IsBridgeAvailable { get; set; }
        bool HasManagementPermissions { get; }
        bool IsLockedNotificationEnabled { get; }
        bool IsUnlockedNotificationEnabled { get; }
        bool IsLockedStateCancelWarningEnabled { get; }
        bool IsExtendedLockFunctionsAvailable { get; }
        BoolWithDefaultViewModel EnableInteriorLockdownLEDNotificationVM { get; }
        BoolWithDefaultViewModel EnableExteriorLockdownLEDNotificationVM { get; }
        LEDColorMaskWithDefaultViewModel LockdownLEDColorMaskWithDefaultVM { get; }

        void RefreshDoorProperties(Door door);

        #endregion
    }
}
#endif

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Door: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    [KnownType(typeof(IntegerWithDefault))]
    public class Door : CustomFieldsReactiveObject
    {
        private int _doorId;
        private string _externalId;
        private string _lockModel;
        private bool _deleteFlag;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private DateTime _lastUpdateDateTime;
        private DateTime _minimumValidationDate;
        private bool _updateRequired;
        private string _name;
        private int _locationId;
        private StringWithDefault _timeZone;
        private string _notes;
        private string _lockNumber;
        private DoorType _doorType;
        private LockType _lockType;
        private int? _organizationId;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private LockModeWithDefault _lockMode;
        private IntegerWithDefault _unlockTime;
        private IntegerWithDefault _unlockTimeExtended;
        private IntegerWithDefault _doorHeldOpenDetectTime;
        private IntegerWithDefault _doorHeldOpenDetectTimeExtended;
        private BoolWithDefault _firstPersonIn;
        private bool _egressCancelsLockedState = false;
        private bool _requireDoorPositionForEgress = false;
        private bool _enableSinglePresentationToggle = false;
        private bool _enableLockedStateCancelTimer = false;
        private int _lockCancelTimerSeconds = 180;
        private int _lockCancelWarningTimerSeconds = 150;
        private LEDColorMask _lockCancelWarningColorMask = LEDColorMask.Red;
        private int _lockCancelWarningLEDOnTimeMS = 300;
        private int _lockCancelWarningLEDDelayMS = 1;
        private bool _buttonResetsUnlockTimer = false;
        private BoolWithDefault _buttonToggleEnabled;
        private bool _enableUnlockTimerExpirationWarning = false;
        private bool _enableInteriorLockedLEDNotification = false;
        private bool _enableExteriorLockedLEDNotification = false;
        private bool _enableInteriorUnlockedLEDNotification = false;
        private bool _enableExteriorUnlockedLEDNotification = false;
        private LEDColorMask _unlockedNotificationColorMask = LEDColorMask.Green;
        private int _unlockedNotificationDelaySeconds = 3;
        private int _unlockedNotificationOnTimeMS = 300;
        private LEDColorMask _lockedNotificationColorMask = LEDColorMask.Red;
        private int _lockedNotificationDelaySeconds = 3;
        private int _lockedNotificationOnTimeMS = 300;
        private int? _bleAdvertisementIntervalOverride = 0;
        private int? _cardDetectIntervalOverride = 0;
        private int? _egressRelockDelay = 0;
        private bool? _enableRelockAfterEgress = false;
        private BoolWithDefault _buttonLockdownEnabled;
        private BoolWithDefault _buttonCancelsLockdownEnabled;
        private BoolWithDefault _lockdownRequiresHandle;
        private IntegerWithDefault _lockdownGestureTimer;
        private BoolWithDefault _deadboltEnablesLockdown;
        private BoolWithDefault _deadboltCancelsLockdown;
        private BoolWithDefault _enableNocAudits;
        private IntegerWithDefault _batteryFailureThreshold;
        private IntegerWithDefault _batteryLowPercent;
        private HardwareVariant _hardwareVariant;
        private bool _enableDPS;
        private IntegerWithDefault _batteryCriticalPercent;
        private RelayOptionWithDefault _relayOption;
        private DoorPostionSwitchOptionWithDefault _doorPositionSwitchOption;
        private RequestToExitOptionWithDefault _requestToExitOption;
        private DoorAlarmOptionWithDefault _doorHeldOpenAlarmSetting;
        private DoorAlarmOptionWithDefault _doorForcedOpenAlarmSetting;
        private BoolWithDefault _motorEnabled;
        private BoolWithDefault _encryptReaderCommunications;
        private int? _controllerId;
        private int? _cardOnlyTimeScheduleId;
        private TimeSchedule _cardOnlyTimeSchedule;
        private int _calendarId;
        private int? _unlockTimeScheduleId;
        private int? _toggleEnableTimeScheduleId;
        private TimeSchedule _toggleEnableTimeSchedule;
        private ICollection<DoorGroup> _assignedDoorGroups;
        private FailureConditionWithDefault _failureCondition;
        private OverwritePolicyWithDefault _auditOverwritePolicy;
        private IntegerWithDefault _supervisionSeriesResistor;
        private IntegerWithDefault _supervisionParallelResistor;
        private IntegerWithDefault _toggleMaxDelayTime;
        private IntegerWithDefault _lockDownMinDelayTime;
        private BoolWithDefault _egressDisableLockdown;
        private BoolWithDefault _passThroughCancelsLockdown;
        private IntegerWithDefault _interiorLEDLockdownTimeOn;
        private IntegerWithDefault _interiorLEDLockdownTimeOff;
        private IntegerWithDefault _exteriorLEDInvalidAccessOnTime;
        private IntegerWithDefault _exteriorLEDValidAccessOnTime;
        private BoolWithDefault _beepWithProgramming;
        private BoolWithDefault _beepWhenAccessGranted;
        private BoolWithDefault _beepWhenAccessDenied;
        private BoolWithDefault _recordValidAccessAttempts;
        private BoolWithDefault _recordInvalidAccessAttempts;
        private BoolWithDefault _recordContactPoints;
        private BoolWithDefault _recordLockEvents;
        private BoolWithDefault _recordCommunications;
        private DoorState _defaultDoorState;
        private DateTime _batteryLastChanged;
        private DateTime _installationDate;
        private ICollection<CredentialDoorPrivilege> _assignedCredentialDoorPrivileges;
        private int _controllerOrder;
        private bool? _enableBridgeAutoAuditPullLocal;
        private int? _bridgeAutoAuditPullScheduleId;
        private int? _motorRuntimeOverride;
        private BoolWithDefault _enableInteriorLockdownLEDNotification;
        private BoolWithDefault _enableExteriorLockdownLEDNotification;
        private LEDColorMaskWithDefault _lockdownNotificationColorMask;
        private LockAudioTheme? _lockAudioTheme;
        private int? _ledNotificationScheduleId;
        private string _appliedDoorTemplateId;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        /// <summary>
        /// ExternalData stands in CustomFieldsReactiveObject; this member carries it in the
        /// server's member order.
        /// </summary>
        [DataMember(Name = nameof(ExternalData))]
        private string ExternalDataMember { get => ExternalData; set => ExternalData = value; }

        [DataMember]
        public string LockModel { get => _lockModel; set => this.RaiseAndSetIfChanged(ref _lockModel, value); }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public DateTime LastUpdateDateTime { get => _lastUpdateDateTime; set => this.RaiseAndSetIfChanged(ref _lastUpdateDateTime, value); }

        [DataMember]
        public DateTime MinimumValidationDate { get => _minimumValidationDate; set => this.RaiseAndSetIfChanged(ref _minimumValidationDate, value); }

        [DataMember]
        public bool UpdateRequired { get => _updateRequired; set => this.RaiseAndSetIfChanged(ref _updateRequired, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public int LocationId { get => _locationId; set => this.RaiseAndSetIfChanged(ref _locationId, value); }

        [DataMember(EmitDefaultValue = false)]
        public StringWithDefault TimeZone { get => _timeZone; set => this.RaiseAndSetIfChanged(ref _timeZone, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public string LockNumber { get => _lockNumber; set => this.RaiseAndSetIfChanged(ref _lockNumber, value); }

        [DataMember]
        public DoorType DoorType { get => _doorType; set => this.RaiseAndSetIfChanged(ref _doorType, value); }

        [DataMember]
        public LockType LockType { get => _lockType; set => this.RaiseAndSetIfChanged(ref _lockType, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember(EmitDefaultValue = false)]
        public LockModeWithDefault LockMode { get => _lockMode; set => this.RaiseAndSetIfChanged(ref _lockMode, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault UnlockTime { get => _unlockTime; set => this.RaiseAndSetIfChanged(ref _unlockTime, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault UnlockTimeExtended { get => _unlockTimeExtended; set => this.RaiseAndSetIfChanged(ref _unlockTimeExtended, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault DoorHeldOpenDetectTime { get => _doorHeldOpenDetectTime; set => this.RaiseAndSetIfChanged(ref _doorHeldOpenDetectTime, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault DoorHeldOpenDetectTimeExtended { get => _doorHeldOpenDetectTimeExtended; set => this.RaiseAndSetIfChanged(ref _doorHeldOpenDetectTimeExtended, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault FirstPersonIn { get => _firstPersonIn; set => this.RaiseAndSetIfChanged(ref _firstPersonIn, value); }

        [DataMember]
        public bool EgressCancelsLockedState { get => _egressCancelsLockedState; set => this.RaiseAndSetIfChanged(ref _egressCancelsLockedState, value); }

        [DataMember]
        public bool RequireDoorPositionForEgress { get => _requireDoorPositionForEgress; set => this.RaiseAndSetIfChanged(ref _requireDoorPositionForEgress, value); }

        [DataMember]
        public bool EnableSinglePresentationToggle { get => _enableSinglePresentationToggle; set => this.RaiseAndSetIfChanged(ref _enableSinglePresentationToggle, value); }

        [DataMember]
        public bool EnableLockedStateCancelTimer { get => _enableLockedStateCancelTimer; set => this.RaiseAndSetIfChanged(ref _enableLockedStateCancelTimer, value); }

        [DataMember]
        public int LockCancelTimerSeconds { get => _lockCancelTimerSeconds; set => this.RaiseAndSetIfChanged(ref _lockCancelTimerSeconds, value); }

        [DataMember]
        public int LockCancelWarningTimerSeconds { get => _lockCancelWarningTimerSeconds; set => this.RaiseAndSetIfChanged(ref _lockCancelWarningTimerSeconds, value); }

        [DataMember]
        public LEDColorMask LockCancelWarningColorMask { get => _lockCancelWarningColorMask; set => this.RaiseAndSetIfChanged(ref _lockCancelWarningColorMask, value); }

        [DataMember]
        public int LockCancelWarningLEDOnTimeMS { get => _lockCancelWarningLEDOnTimeMS; set => this.RaiseAndSetIfChanged(ref _lockCancelWarningLEDOnTimeMS, value); }

        [DataMember]
        public int LockCancelWarningLEDDelayMS { get => _lockCancelWarningLEDDelayMS; set => this.RaiseAndSetIfChanged(ref _lockCancelWarningLEDDelayMS, value); }

        [DataMember]
        public bool ButtonResetsUnlockTimer { get => _buttonResetsUnlockTimer; set => this.RaiseAndSetIfChanged(ref _buttonResetsUnlockTimer, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault ButtonToggleEnabled { get => _buttonToggleEnabled; set => this.RaiseAndSetIfChanged(ref _buttonToggleEnabled, value); }

        [DataMember]
        public bool EnableUnlockTimerExpirationWarning { get => _enableUnlockTimerExpirationWarning; set => this.RaiseAndSetIfChanged(ref _enableUnlockTimerExpirationWarning, value); }

        [DataMember]
        public bool EnableInteriorLockedLEDNotification { get => _enableInteriorLockedLEDNotification; set => this.RaiseAndSetIfChanged(ref _enableInteriorLockedLEDNotification, value); }

        [DataMember]
        public bool EnableExteriorLockedLEDNotification { get => _enableExteriorLockedLEDNotification; set => this.RaiseAndSetIfChanged(ref _enableExteriorLockedLEDNotification, value); }

        [DataMember]
        public bool EnableInteriorUnlockedLEDNotification { get => _enableInteriorUnlockedLEDNotification; set => this.RaiseAndSetIfChanged(ref _enableInteriorUnlockedLEDNotification, value); }

        [DataMember]
        public bool EnableExteriorUnlockedLEDNotification { get => _enableExteriorUnlockedLEDNotification; set => this.RaiseAndSetIfChanged(ref _enableExteriorUnlockedLEDNotification, value); }

        [DataMember]
        public LEDColorMask UnlockedNotificationColorMask { get => _unlockedNotificationColorMask; set => this.RaiseAndSetIfChanged(ref _unlockedNotificationColorMask, value); }

        [DataMember]
        public int UnlockedNotificationDelaySeconds { get => _unlockedNotificationDelaySeconds; set => this.RaiseAndSetIfChanged(ref _unlockedNotificationDelaySeconds, value); }

        [DataMember]
        public int UnlockedNotificationOnTimeMS { get => _unlockedNotificationOnTimeMS; set => this.RaiseAndSetIfChanged(ref _unlockedNotificationOnTimeMS, value); }

        [DataMember]
        public LEDColorMask LockedNotificationColorMask { get => _lockedNotificationColorMask; set => this.RaiseAndSetIfChanged(ref _lockedNotificationColorMask, value); }

        [DataMember]
        public int LockedNotificationDelaySeconds { get => _lockedNotificationDelaySeconds; set => this.RaiseAndSetIfChanged(ref _lockedNotificationDelaySeconds, value); }

        [DataMember]
        public int LockedNotificationOnTimeMS { get => _lockedNotificationOnTimeMS; set => this.RaiseAndSetIfChanged(ref _lockedNotificationOnTimeMS, value); }

        [DataMember]
        public int? BleAdvertisementIntervalOverride { get => _bleAdvertisementIntervalOverride; set => this.RaiseAndSetIfChanged(ref _bleAdvertisementIntervalOverride, value); }

        [DataMember]
        public int? CardDetectIntervalOverride { get => _cardDetectIntervalOverride; set => this.RaiseAndSetIfChanged(ref _cardDetectIntervalOverride, value); }

        [DataMember]
        public int? EgressRelockDelay { get => _egressRelockDelay; set => this.RaiseAndSetIfChanged(ref _egressRelockDelay, value); }

        [DataMember]
        public bool? EnableRelockAfterEgress { get => _enableRelockAfterEgress; set => this.RaiseAndSetIfChanged(ref _enableRelockAfterEgress, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault ButtonLockdownEnabled { get => _buttonLockdownEnabled; set => this.RaiseAndSetIfChanged(ref _buttonLockdownEnabled, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault ButtonCancelsLockdownEnabled { get => _buttonCancelsLockdownEnabled; set => this.RaiseAndSetIfChanged(ref _buttonCancelsLockdownEnabled, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault LockdownRequiresHandle { get => _lockdownRequiresHandle; set => this.RaiseAndSetIfChanged(ref _lockdownRequiresHandle, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault LockdownGestureTimer { get => _lockdownGestureTimer; set => this.RaiseAndSetIfChanged(ref _lockdownGestureTimer, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault DeadboltEnablesLockdown { get => _deadboltEnablesLockdown; set => this.RaiseAndSetIfChanged(ref _deadboltEnablesLockdown, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault DeadboltCancelsLockdown { get => _deadboltCancelsLockdown; set => this.RaiseAndSetIfChanged(ref _deadboltCancelsLockdown, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault EnableNocAudits { get => _enableNocAudits; set => this.RaiseAndSetIfChanged(ref _enableNocAudits, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault BatteryFailureThreshold { get => _batteryFailureThreshold; set => this.RaiseAndSetIfChanged(ref _batteryFailureThreshold, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault BatteryLowPercent { get => _batteryLowPercent; set => this.RaiseAndSetIfChanged(ref _batteryLowPercent, value); }

        [DataMember]
        public HardwareVariant HardwareVariant { get => _hardwareVariant; set => this.RaiseAndSetIfChanged(ref _hardwareVariant, value); }

        [DataMember]
        public bool EnableDPS { get => _enableDPS; set => this.RaiseAndSetIfChanged(ref _enableDPS, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault BatteryCriticalPercent { get => _batteryCriticalPercent; set => this.RaiseAndSetIfChanged(ref _batteryCriticalPercent, value); }

        [DataMember(EmitDefaultValue = false)]
        public RelayOptionWithDefault RelayOption { get => _relayOption; set => this.RaiseAndSetIfChanged(ref _relayOption, value); }

        [DataMember(EmitDefaultValue = false)]
        public DoorPostionSwitchOptionWithDefault DoorPositionSwitchOption { get => _doorPositionSwitchOption; set => this.RaiseAndSetIfChanged(ref _doorPositionSwitchOption, value); }

        [DataMember(EmitDefaultValue = false)]
        public RequestToExitOptionWithDefault RequestToExitOption { get => _requestToExitOption; set => this.RaiseAndSetIfChanged(ref _requestToExitOption, value); }

        [DataMember(EmitDefaultValue = false)]
        public DoorAlarmOptionWithDefault DoorHeldOpenAlarmSetting { get => _doorHeldOpenAlarmSetting; set => this.RaiseAndSetIfChanged(ref _doorHeldOpenAlarmSetting, value); }

        [DataMember(EmitDefaultValue = false)]
        public DoorAlarmOptionWithDefault DoorForcedOpenAlarmSetting { get => _doorForcedOpenAlarmSetting; set => this.RaiseAndSetIfChanged(ref _doorForcedOpenAlarmSetting, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault MotorEnabled { get => _motorEnabled; set => this.RaiseAndSetIfChanged(ref _motorEnabled, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault EncryptReaderCommunications { get => _encryptReaderCommunications; set => this.RaiseAndSetIfChanged(ref _encryptReaderCommunications, value); }

        [DataMember]
        public int? ControllerId { get => _controllerId; set => this.RaiseAndSetIfChanged(ref _controllerId, value); }

        [DataMember]
        public int? CardOnlyTimeScheduleId { get => _cardOnlyTimeScheduleId; set => this.RaiseAndSetIfChanged(ref _cardOnlyTimeScheduleId, value); }

        [DataMember]
        public TimeSchedule CardOnlyTimeSchedule { get => _cardOnlyTimeSchedule; set => this.RaiseAndSetIfChanged(ref _cardOnlyTimeSchedule, value); }

        [DataMember]
        public int CalendarId { get => _calendarId; set => this.RaiseAndSetIfChanged(ref _calendarId, value); }

        [DataMember]
        public int? UnlockTimeScheduleId { get => _unlockTimeScheduleId; set => this.RaiseAndSetIfChanged(ref _unlockTimeScheduleId, value); }

        [DataMember]
        public int? ToggleEnableTimeScheduleId { get => _toggleEnableTimeScheduleId; set => this.RaiseAndSetIfChanged(ref _toggleEnableTimeScheduleId, value); }

        [DataMember]
        public TimeSchedule ToggleEnableTimeSchedule { get => _toggleEnableTimeSchedule; set => this.RaiseAndSetIfChanged(ref _toggleEnableTimeSchedule, value); }

        [DataMember]
        public ICollection<DoorGroup> AssignedDoorGroups { get => _assignedDoorGroups; set => this.RaiseAndSetIfChanged(ref _assignedDoorGroups, value); }

        [DataMember(EmitDefaultValue = false)]
        public FailureConditionWithDefault FailureCondition { get => _failureCondition; set => this.RaiseAndSetIfChanged(ref _failureCondition, value); }

        [DataMember(EmitDefaultValue = false)]
        public OverwritePolicyWithDefault AuditOverwritePolicy { get => _auditOverwritePolicy; set => this.RaiseAndSetIfChanged(ref _auditOverwritePolicy, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault SupervisionSeriesResistor { get => _supervisionSeriesResistor; set => this.RaiseAndSetIfChanged(ref _supervisionSeriesResistor, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault SupervisionParallelResistor { get => _supervisionParallelResistor; set => this.RaiseAndSetIfChanged(ref _supervisionParallelResistor, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault ToggleMaxDelayTime { get => _toggleMaxDelayTime; set => this.RaiseAndSetIfChanged(ref _toggleMaxDelayTime, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault LockDownMinDelayTime { get => _lockDownMinDelayTime; set => this.RaiseAndSetIfChanged(ref _lockDownMinDelayTime, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault EgressDisableLockdown { get => _egressDisableLockdown; set => this.RaiseAndSetIfChanged(ref _egressDisableLockdown, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault PassThroughCancelsLockdown { get => _passThroughCancelsLockdown; set => this.RaiseAndSetIfChanged(ref _passThroughCancelsLockdown, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault InteriorLEDLockdownTimeOn { get => _interiorLEDLockdownTimeOn; set => this.RaiseAndSetIfChanged(ref _interiorLEDLockdownTimeOn, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault InteriorLEDLockdownTimeOff { get => _interiorLEDLockdownTimeOff; set => this.RaiseAndSetIfChanged(ref _interiorLEDLockdownTimeOff, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault ExteriorLEDInvalidAccessOnTime { get => _exteriorLEDInvalidAccessOnTime; set => this.RaiseAndSetIfChanged(ref _exteriorLEDInvalidAccessOnTime, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault ExteriorLEDValidAccessOnTime { get => _exteriorLEDValidAccessOnTime; set => this.RaiseAndSetIfChanged(ref _exteriorLEDValidAccessOnTime, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault BeepWithProgramming { get => _beepWithProgramming; set => this.RaiseAndSetIfChanged(ref _beepWithProgramming, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault BeepWhenAccessGranted { get => _beepWhenAccessGranted; set => this.RaiseAndSetIfChanged(ref _beepWhenAccessGranted, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault BeepWhenAccessDenied { get => _beepWhenAccessDenied; set => this.RaiseAndSetIfChanged(ref _beepWhenAccessDenied, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault RecordValidAccessAttempts { get => _recordValidAccessAttempts; set => this.RaiseAndSetIfChanged(ref _recordValidAccessAttempts, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault RecordInvalidAccessAttempts { get => _recordInvalidAccessAttempts; set => this.RaiseAndSetIfChanged(ref _recordInvalidAccessAttempts, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault RecordContactPoints { get => _recordContactPoints; set => this.RaiseAndSetIfChanged(ref _recordContactPoints, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault RecordLockEvents { get => _recordLockEvents; set => this.RaiseAndSetIfChanged(ref _recordLockEvents, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault RecordCommunications { get => _recordCommunications; set => this.RaiseAndSetIfChanged(ref _recordCommunications, value); }

        [DataMember]
        public DoorState DefaultDoorState { get => _defaultDoorState; set => this.RaiseAndSetIfChanged(ref _defaultDoorState, value); }

        [DataMember]
        public DateTime BatteryLastChanged { get => _batteryLastChanged; set => this.RaiseAndSetIfChanged(ref _batteryLastChanged, value); }

        [DataMember]
        public DateTime InstallationDate { get => _installationDate; set => this.RaiseAndSetIfChanged(ref _installationDate, value); }

        [DataMember]
        public ICollection<CredentialDoorPrivilege> AssignedCredentialDoorPrivileges { get => _assignedCredentialDoorPrivileges; set => this.RaiseAndSetIfChanged(ref _assignedCredentialDoorPrivileges, value); }

        [DataMember]
        public int ControllerOrder { get => _controllerOrder; set => this.RaiseAndSetIfChanged(ref _controllerOrder, value); }

        [DataMember]
        public bool? EnableBridgeAutoAuditPullLocal { get => _enableBridgeAutoAuditPullLocal; set => this.RaiseAndSetIfChanged(ref _enableBridgeAutoAuditPullLocal, value); }

        [DataMember]
        public int? BridgeAutoAuditPullScheduleId { get => _bridgeAutoAuditPullScheduleId; set => this.RaiseAndSetIfChanged(ref _bridgeAutoAuditPullScheduleId, value); }

        [DataMember]
        public int? MotorRuntimeOverride { get => _motorRuntimeOverride; set => this.RaiseAndSetIfChanged(ref _motorRuntimeOverride, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault EnableInteriorLockdownLEDNotification { get => _enableInteriorLockdownLEDNotification; set => this.RaiseAndSetIfChanged(ref _enableInteriorLockdownLEDNotification, value); }

        [DataMember(EmitDefaultValue = false)]
        public BoolWithDefault EnableExteriorLockdownLEDNotification { get => _enableExteriorLockdownLEDNotification; set => this.RaiseAndSetIfChanged(ref _enableExteriorLockdownLEDNotification, value); }

        [DataMember(EmitDefaultValue = false)]
        public LEDColorMaskWithDefault LockdownNotificationColorMask { get => _lockdownNotificationColorMask; set => this.RaiseAndSetIfChanged(ref _lockdownNotificationColorMask, value); }

        [DataMember]
        public LockAudioTheme? LockAudioTheme { get => _lockAudioTheme; set => this.RaiseAndSetIfChanged(ref _lockAudioTheme, value); }

        [DataMember]
        public int? LedNotificationScheduleId { get => _ledNotificationScheduleId; set => this.RaiseAndSetIfChanged(ref _ledNotificationScheduleId, value); }

        [DataMember]
        public string AppliedDoorTemplateId { get => _appliedDoorTemplateId; set => this.RaiseAndSetIfChanged(ref _appliedDoorTemplateId, value); }


        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        private Location _location;
        /// <summary>
        /// Client only: the door's location, looked up from LocationId.
        /// </summary>
        public Location Location { get => _location; set => this.RaiseAndSetIfChanged(ref _location, value); }

        /// <summary>
        /// Client only: the name of the door's location, empty until Location is set.
        /// </summary>
        public string LocationName => Location?.LocationName;

        private string _calendar;
        /// <summary>
        /// Client only: the name of the door's holiday calendar.
        /// </summary>
        public string Calendar { get => _calendar; set => this.RaiseAndSetIfChanged(ref _calendar, value); }
    }
}

/*
 * Holds lock and door configuration as one ReactiveUI object: timing values, feature switches,
 * enum options and many boolean flags. Only some properties raise change notifications, namely
 * those using RaiseAndSetIfChanged over private fields; the plain auto-properties do not. Three
 * settings objects are exposed twice, once as objects for UI code and once as JSON string
 * properties. Those string properties convert through Newtonsoft.Json via SafeSerialize and
 * SafeDeserialize, which substitute a freshly constructed default instance for null, empty or
 * unparseable input. The three *OnModel flags always read true and ignore writes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Sytaro.Core.DigitalId;
using Sytaro.Core.Enums;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    public class SytaroConfiguration : ReactiveObject
    {
        /// <summary>
        /// This and the other plain auto-properties raise no PropertyChanged, so a view bound to
        /// them won't refresh when code changes the value; only the RaiseAndSetIfChanged-backed
        /// members notify.
        /// </summary>
        public int UnlockTime { get; set; }

        public int UnlockTimeExtended { get; set; }

        public int DoorHeldOpenDetectTime { get; set; }

        public int DoorHeldOpenDetectTimeExtended { get; set; }

        public int SupervisionSeriesResistor { get; set; }

        public int SupervisionParallelResistor { get; set; }

        public int ToggleMaxDelayTime { get; set; }

        public int LockDownMinDelayTime { get; set; }

        public int InteriorLEDLockdownTimeOn { get; set; }

        public int InteriorLEDLockdownTimeOff { get; set; }

        public int ExteriorLEDInvalidAccessOnTime { get; set; }

        public int ExteriorLEDValidAccessOnTime { get; set; }

        public bool FirstPersonIn { get; set; }

        public bool EgressDisableLockdown { get; set; }

        public bool PassThroughCancelsLockdown { get; set; }

        public bool BeepWithProgramming { get; set; }

        public bool BeepWhenAccessGranted { get; set; }

        public bool BeepWhenAccessDenied { get; set; }

        public bool RecordValidAccessAttempts { get; set; }

        public bool RecordInvalidAccessAttempts { get; set; }

        public bool RecordContactPoints { get; set; }

        public bool RecordLockEvents { get; set; }

        public bool RecordCommunications { get; set; }

        public OverwritePolicy AuditOverwritePolicy { get; set; }

        public LockMode LockMode { get; set; }

        public FailureCondition FailureCondition { get; set; }

        public string TimeZone { get; set; }

        private int _validationPeriod;

        /// <summary>
        /// The setter stores the value and notifies only when it differs; e.g. setting 30 when it
        /// already holds 30 raises nothing.
        /// </summary>
        public int ValidationPeriod
        {
            get { return _validationPeriod; }
            set { this.RaiseAndSetIfChanged(ref _validationPeriod, value); }
        }

        private int _expirationPeriod;

        public int ExpirationPeriod
        {
            get { return _expirationPeriod; }
            set { this.RaiseAndSetIfChanged(ref _expirationPeriod, value); }
        }

        private int _defaultAccessProfile;

        public int DefaultAccessProfile
        {
            get { return _defaultAccessProfile; }
            set { this.RaiseAndSetIfChanged(ref _defaultAccessProfile, value); }
        }

        private int _defaultMPD;

        public int DefaultMPD
        {
            get { return _defaultMPD; }
            set { this.RaiseAndSetIfChanged(ref _defaultMPD, value); }
        }

        private int _defaultExpirationSetting;

        public int DefaultExpirationSetting
        {
            get { return _defaultExpirationSetting; }
            set { this.RaiseAndSetIfChanged(ref _defaultExpirationSetting, value); }
        }

        private bool _enableNocAudits;

        public bool EnableNocAudits
        {
            get { return _enableNocAudits; }
            set { this.RaiseAndSetIfChanged(ref _enableNocAudits, value); }
        }

        public int BatteryFailureThreshold { get; set; }

        public int BatteryLowPercent { get; set; }

        public int BatteryCriticalPercent { get; set; }

        public bool ButtonToggleEnabled { get; set; }

        public bool ButtonLockdownEnabled { get; set; }

        public int LockdownGestureTimer { get; set; }

        public bool LockdownRequiresHandle { get; set; }

        public bool DeadboltEnablesLockdown { get; set; }

        public bool DeadboltCancelsLockdown { get; set; }

        public bool ButtonCancelsLockdownEnabled { get; set; }

        public Relay_Options RelayOption { get; set; }

        public DPS_Options DoorPositionSwitchOption { get; set; }

        public REX_Options RequestToExitOption { get; set; }

        public DoorAlarmOptions DoorForcedOpenAlarmSetting { get; set; }

        public DoorAlarmOptions DoorHeldOpenAlarmSetting { get; set; }

        public bool MotorEnabled { get; set; }

        public bool EncryptReaderCommunications { get; set; }

        public AvailableLanguages CurrentLanguage { get; set; }

        /// <summary>
        /// The upper-case boolean flags from here down are independent plain auto-properties; each
        /// defaults to false on a new instance and raises no change notification.
        /// </summary>
        public bool ACCESS { get; set; }

        public bool ENTRY { get; set; }

        public bool EXIT { get; set; }

        public bool ACCESS_UNDER_DURESS { get; set; }

        public bool ENTRY_UNDER_DURESS { get; set; }

        public bool EXIT_UNDER_DURESS { get; set; }

        public bool ACCESS_UNDER_LOCKDOWN { get; set; }

        public bool ENTRY_UNDER_LOCKDOWN { get; set; }

        public bool EXIT_UNDER_LOCKDOWN { get; set; }

        public bool ACCESS_UNDER_DURESS_DURING_LOCKDOWN { get; set; }

        public bool ENTRY_UNDER_DURESS_DURING_LOCKDOWN { get; set; }

        public bool EXIT_UNDER_DURESS_DURING_LOCKDOWN { get; set; }

        public bool TOGGLE_UNLOCK { get; set; }

        public bool TOGGLE_LOCKED { get; set; }

        public bool MECHANICAL_KEY_ACCESS { get; set; }

        public bool LOCKDOWN_INITIATED { get; set; }

        public bool LOCKDOWN_CANCELED { get; set; }

        public bool REPEATED_INVALID_ATTEMPTS { get; set; }

        public bool CARD_FORMAT_NOT_SUPPORTED { get; set; }

        public bool INVALID_SYSTEM_ID { get; set; }

        public bool CREDENTIAL_NOT_ON_LOCK_PERMISSIONS_TABLE { get; set; }

        public bool ANTIPASSBACK_VIOLATION { get; set; }

        public bool CREDENTIAL_NOT_YET_ACTIVATED { get; set; }

        public bool CREDENTIAL_HAS_EXPIRED { get; set; }

        public bool REVALIDATION_PERIOD_HAS_EXPIRED { get; set; }

        public bool NO_ACCESS_GRANTED_TO_THIS_DOOR { get; set; }

        public bool ACCESS_NOT_PERMITTED_AT_TIME_OF_PRESENTATION { get; set; }

        public bool TAMPER_SECURE { get; set; }

        public bool REX_ACTIVE { get; set; }

        public bool REX_SECURE { get; set; }

        public bool REX_FAULT_SHORT { get; set; }

        public bool REX_FAULT_OPEN { get; set; }

        public bool DOD_ACTIVE { get; set; }

        public bool DOD_SECURE { get; set; }

        public bool DOD_FAULT_SHORT { get; set; }

        public bool DOD_FAULT_OPEN { get; set; }

        public bool TAMPER_ACTIVE { get; set; }

        public bool EGRESS_DETECTED { get; set; }

        public bool BATTERIES_REPLACED { get; set; }

        public bool POWER_ON_RESET { get; set; }

        public bool FACTORY_DEFAULT_RESET { get; set; }

        public bool LOCK_PARAMETERS_PROGRAMMABLE_VIA_BLE { get; set; }

        public bool LOCK_DATABASE_PROGRAMMABLE_VIA_BLE { get; set; }

        public bool LOCK_PROGRAM_CODE_FLASHED { get; set; }

        public bool LOW_BATTERY_WARNING { get; set; }

        public bool CRITICAL_BATTERY_WARNING { get; set; }

        public bool BATTERY_FAILURE_FAIL_AS_IS { get; set; }

        public bool BATTERY_FAILURE_FAIL_SECURE { get; set; }

        public bool BATTERY_FAILURE_FAIL_SAFE { get; set; }

        public bool TIME_CHANGED { get; set; }

        public bool COMMUNICATION_RESTORED_TO_READER { get; set; }

        public bool COMMUNICATION_LOST_TO_SYTARO_HOST { get; set; }

        public bool COMMUNICATION_RESTORED_TO_SYTARO_HOST { get; set; }

        public bool COMMUNICATION_LOST_TO_READER { get; set; }

        public bool DOORALERT_DOOR_HELD_OPEN { get; set; }

        public bool DOORALERT_DOOR_HELD_OPEN_CANCEL { get; set; }

        public bool DOORALERT_DOOR_FORCED_OPEN { get; set; }

        public bool DOORALERT_DOOR_FORCED_OPEN_CANCEL { get; set; }

        public bool DOORALERT_TAMPER_OPEN { get; set; }

        public bool DOORALERT_TAMPER_CLOSED { get; set; }

        /// <summary>
        /// This property's backing field and those of the next six properties are declared at the
        /// end of the class.
        /// </summary>
        public bool EnablePreciseCredentialActivation
        {
            get { return _enablePreciseCredentialActivation; }
            set { this.RaiseAndSetIfChanged(ref _enablePreciseCredentialActivation, value); }
        }

        public string DefaultActivationTime
        {
            get { return _defaultActivationTime; }
            set { this.RaiseAndSetIfChanged(ref _defaultActivationTime, value); }
        }

        public string DefaultExpirationTime
        {
            get { return _defaultExpirationTime; }
            set { this.RaiseAndSetIfChanged(ref _defaultExpirationTime, value); }
        }

        public bool EnableSwitchTechIntegration
        {
            get { return _enableSwitchTechIntegration; }
            set { this.RaiseAndSetIfChanged(ref _enableSwitchTechIntegration, value); }
        }

        public bool EnableInteriorLockdownLEDNotification
        {
            get { return _enableInteriorLockdownLEDNotification; }
            set { this.RaiseAndSetIfChanged(ref _enableInteriorLockdownLEDNotification, value); }
        }

        public bool EnableExteriorLockdownLEDNotification
        {
            get { return _enableExteriorLockdownLEDNotification; }
            set { this.RaiseAndSetIfChanged(ref _enableExteriorLockdownLEDNotification, value); }
        }

        public LEDColorMask LockdownNotificationColorMask
        {
            get { return _lockdownNotificationColorMask; }
            set { this.RaiseAndSetIfChanged(ref _lockdownNotificationColorMask, value); }
        }

        /// <summary>
        /// Enables UI - in-memory configuration used in FE - does not need to be persisted to db as it's not known for other parts of the system
        /// </summary>
        public bool CustomFieldsOnModel
        {
            // The getter is constant and the setter discards its value, so a serializer or binding
            // may assign to it without error and readers always see true.
            get { return true; }
            set { }
        }

        private CustomFieldSettings _customFieldSettings;

        /// <summary>
        /// May be null until assigned, either directly or through CustomFieldSettingsJson, whose
        /// setter always supplies an instance.
        /// </summary>
        public CustomFieldSettings CustomFieldSettings
        {
            get { return _customFieldSettings; }
            set { this.RaiseAndSetIfChanged(ref _customFieldSettings, value); }
        }

        /// <summary>
        /// Enables UI - in-memory configuration used in FE - does not need to be persisted to db as it's not known for other parts of the system
        /// </summary>
        public bool DigitalIdSettingsOnModel
        {
            get { return true; }
            set { }
        }

        /// <summary>
        /// Using private variable to ensure config will always be available. If deserialization fails, missing configs will be filled with default values. 
        /// </summary>
        private DigitalIdSettings _digitalIdSettings;

        /// <summary>
        /// A direct assignment here stores whatever is passed, null included; the default-instance
        /// fallback applies only when the value arrives through DigitalIdSettingsJson.
        /// </summary>
        public DigitalIdSettings DigitalIdSettings
        {
            get => _digitalIdSettings;
            set => this.RaiseAndSetIfChanged(ref _digitalIdSettings, value);
        }

        /// <summary>
        /// Enables UI - in-memory configuration used in FE - does not need to be persisted to db as it's not known for other parts of the system
        /// </summary>
        public bool ShareableDataSettingsOnModel
        {
            // Same constant pattern as the other *OnModel flags: always true, writes ignored.
            get { return true; }
            set { }
        }

        private ShareableDataSettings _shareableDataSettings;
        public ShareableDataSettings ShareableDataSettings
        {
            get => _shareableDataSettings;
            set => this.RaiseAndSetIfChanged(ref _shareableDataSettings, value);
        }

        /// <summary>
        /// Serialized into DB only. Use CustomFieldSettings property in UI code.
        /// </summary>
        public string CustomFieldSettingsJson
        {
            // Serializes the current object, or a new default CustomFieldSettings when it is null,
            // so the result is a JSON object string rather than null.
            get => SafeSerialize(this.CustomFieldSettings);
            // Replaces the object and raises its change notification; null, empty or malformed
            // JSON yields a default CustomFieldSettings instead of an exception.
            set => this.CustomFieldSettings = SafeDeserialize<CustomFieldSettings>(value);
        }

        /// <summary>
        /// Serialized into DB only. Use DigitalIdSettings property in UI code.
        /// </summary>
        public string DigitalIdSettingsJson
        {
            // A null DigitalIdSettings is read as the JSON of a default instance; the stored
            // property itself stays null.
            get => SafeSerialize(this.DigitalIdSettings);
            // Falls back to new DigitalIdSettings() on null, empty or unparseable JSON, so this
            // path never throws on bad text.
            set => this.DigitalIdSettings = SafeDeserialize<DigitalIdSettings>(value);
        }

        /// <summary>
        /// Serialized into DB only. Use ShareableDataSettings property in UI code.
        /// </summary>
        public string ShareableDataSettingsJson
        {
            // Same conversion pair as the other two JSON properties, applied to
            // ShareableDataSettings.
            get => SafeSerialize(this.ShareableDataSettings);
            set => this.ShareableDataSettings = SafeDeserialize<ShareableDataSettings>(value);
        }

        /// <summary>
        /// The new() constraint lets a null input be replaced by a default instance before
        /// serializing. The replacement only touches the local parameter, so the caller's property
        /// stays null. Exceptions thrown by SerializeObject are not caught here.
        /// </summary>
        private static string SafeSerialize<T>(T data) where T : new()
        {
            if (data == null)
            {
                // Example: with CustomFieldSettings null, CustomFieldSettingsJson returns the
                // serialized form of new CustomFieldSettings() rather than the text null.
                data = new T();
            }

            return JsonConvert.SerializeObject(data);
        }

        /// <summary>
        /// Null and empty strings return new T() without touching Newtonsoft; any exception while
        /// parsing, such as malformed or type-mismatched JSON, is swallowed and also yields new
        /// T(). Input that is the JSON literal null deserializes to null, and that null is returned
        /// as is.
        /// </summary>
        private static T SafeDeserialize<T>(string json) where T : new()
        {
            try
            {
                // Checked inside the try so that both short-circuit and parse paths share one
                // fallback shape.
                if (string.IsNullOrEmpty(json))
                {
                    return new T();
                }

                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                return new T();
            }
        }

        /// <summary>
        /// A null collection is replaced by an empty one, so the result is the JSON array [] rather
        /// than null.
        /// </summary>
        private static string SafeSerializeList<T>(ICollection<T> customFields)
        {
            if (customFields == null) customFields = new ObservableCollection<T>();
            return JsonConvert.SerializeObject(customFields);
        }

        /// <summary>
        /// Mirrors SafeSerializeList: empty or null text gives an empty ObservableCollection before
        /// any parsing. Any parse failure is caught by the bare catch and also gives an empty
        /// collection.
        /// </summary>
        private static ObservableCollection<T> SafeDeserializeList<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return new ObservableCollection<T>();
            try
            {
                return JsonConvert.DeserializeObject<ObservableCollection<T>>(json);
            }
            catch
            {
                return new ObservableCollection<T>();
            }
        }


        /// <summary>
        /// These fields back the notifying properties from EnablePreciseCredentialActivation
        /// through LockdownNotificationColorMask. A new instance therefore reports false, null or
        /// the enum's default value for them until they are set.
        /// </summary>
        private bool _enablePreciseCredentialActivation;

        private string _defaultActivationTime;

        private string _defaultExpirationTime;

        private bool _enableSwitchTechIntegration;

        private bool _enableInteriorLockdownLEDNotification;

        private bool _enableExteriorLockdownLEDNotification;

        private LEDColorMask _lockdownNotificationColorMask;
    }
}

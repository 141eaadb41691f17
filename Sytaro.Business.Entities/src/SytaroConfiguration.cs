/*
 * Holds door-lock settings as one serializable object built on Westwind's AppConfiguration: timing
 * values, door, button and battery options, audit switches and a long run of upper-case per-event
 * flags. The constructor fills in defaults, and the language and default-time getters replace an
 * empty value with a fixed one when read. OnCreateDefaultProvider points the library at a JSON
 * settings file and raises NewConfigDetected when that file does not yet exist.
 * MapLegacyConfiguration reads an older app.config section and writes the result through
 * App.Configuration rather than this instance, so App.Configuration must be usable before it is
 * called.
 */
using NodaTime;
using Sytaro.Core;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Globalization;
using Sytaro.Core.Helpers;
using Westwind.Utilities.Configuration;
namespace Sytaro.Business.Entities
{
    /// <summary>
    /// Only members marked DataMember take part in data-contract serialization of this type, so
    /// NewConfigDetected, which is left unmarked, is excluded from it.
    /// </summary>
    [DataContract]
    public class SytaroConfiguration : AppConfiguration
    {
        /// <summary>
        /// Timing values here and below are plain ints that the constructor assigns (UnlockTime 6,
        /// UnlockTimeExtended 30). Nothing in this class checks their range or the order between a
        /// base value and its Extended counterpart.
        /// </summary>
        [DataMember]
        public int UnlockTime { get; set; }
        [DataMember]
        public int UnlockTimeExtended { get; set; }
        [DataMember]
        public int DoorHeldOpenDetectTime { get; set; }
        [DataMember]
        public int DoorHeldOpenDetectTimeExtended { get; set; }
        /// <summary>
        /// Both resistor values default to 5 in the constructor, and MapLegacyConfiguration does
        /// not read either of them from the legacy section.
        /// </summary>
        [DataMember]
        public int SupervisionSeriesResistor { get; set; }
        [DataMember]
        public int SupervisionParallelResistor { get; set; }
        [DataMember]
        public int ToggleMaxDelayTime { get; set; }
        [DataMember]
        public int LockDownMinDelayTime { get; set; }
        /// <summary>
        /// The constructor gives InteriorLEDLockdownTimeOn and InteriorLEDLockdownTimeOff 10 and
        /// 800. Both can be replaced from the legacy section.
        /// </summary>
        [DataMember]
        public int InteriorLEDLockdownTimeOn { get; set; }
        [DataMember]
        public int InteriorLEDLockdownTimeOff { get; set; }
        [DataMember]
        public int ExteriorLEDInvalidAccessOnTime { get; set; }
        [DataMember]
        public int ExteriorLEDValidAccessOnTime { get; set; }
        [DataMember]
        public bool FirstPersonIn { get; set; }
        [DataMember]
        public bool EgressDisableLockdown { get; set; }
        [DataMember]
        public bool PassThroughCancelsLockdown { get; set; }
        /// <summary>
        /// The constructor never assigns BeepWithProgramming, so it starts false, and the legacy
        /// import leaves it alone.
        /// </summary>
        [DataMember]
        public bool BeepWithProgramming { get; set; }
        [DataMember]
        public bool BeepWhenAccessGranted { get; set; }
        [DataMember]
        public bool BeepWhenAccessDenied { get; set; }
        [DataMember]
        public bool RecordValidAccessAttempts { get; set; }
        [DataMember]
        public bool RecordInvalidAccessAttempts { get; set; }
        [DataMember]
        public bool RecordContactPoints { get; set; }
        [DataMember]
        public bool RecordLockEvents { get; set; }
        [DataMember]
        public bool RecordCommunications { get; set; }
        /// <summary>
        /// The constructor default is Circular. A legacy import without a parseable value replaces
        /// it with the zero value of OverwritePolicy rather than keeping Circular.
        /// </summary>
        [DataMember]
        public OverwritePolicy AuditOverwritePolicy { get; set; }
        [DataMember]
        public LockMode LockMode { get; set; }
        [DataMember]
        public FailureCondition FailureCondition { get; set; }
        /// <summary>
        /// Stored as free text with no validation. The constructor default and the legacy-import
        /// fallback are both "US/Eastern".
        /// </summary>
        [DataMember]
        public string TimeZone { get; set; }
        [DataMember]
        public bool ButtonToggleEnabled { get; set; }
        [DataMember]
        public bool ButtonLockdownEnabled { get; set; }
        [DataMember]
        public bool ButtonCancelsLockdownEnabled { get; set; }
        [DataMember]
        public bool LockdownRequiresHandle { get; set; }
        /// <summary>
        /// The constructor default is 6. The legacy key of the same name overrides it through
        /// int.Parse.
        /// </summary>
        [DataMember]
        public int LockdownGestureTimer { get; set; }
        [DataMember]
        public bool DeadboltEnablesLockdown { get; set; }
        [DataMember]
        public bool DeadboltCancelsLockdown { get; set; }
        /// <summary>
        /// Neither the constructor nor the legacy import assigns RelayOption, so it starts at the
        /// zero value of Relay_Options.
        /// </summary>
        [DataMember]
        public Relay_Options RelayOption { get; set; }
        [DataMember]
        public DPS_Options DoorPositionSwitchOption { get; set; }
        [DataMember]
        public REX_Options RequestToExitOption { get; set; }
        [DataMember]
        public DoorAlarmOptions DoorForcedOpenAlarmSetting { get; set; }
        [DataMember]
        public DoorAlarmOptions DoorHeldOpenAlarmSetting { get; set; }
        [DataMember]
        public bool MotorEnabled { get; set; }
        [DataMember]
        public bool EncryptReaderCommunications { get; set; }
        /// <summary>
        /// The constructor sets ValidationPeriod to 360 and ExpirationPeriod to 12. The legacy
        /// import copies both with int.Parse.
        /// </summary>
        [DataMember]
        public int ValidationPeriod { get; set; }
        [DataMember]
        public int ExpirationPeriod { get; set; }
        [DataMember]
        public int DefaultExpirationSetting { get; set; }
        [DataMember]
        public int DefaultAccessProfile { get; set; }
        /// <summary>
        /// DefaultMPD is not assigned anywhere in this class, so it starts at 0.
        /// </summary>
        [DataMember]
        public int DefaultMPD { get; set; }
        /// <summary>
        /// Initializers on this member and the three battery members run before the constructor
        /// body, which then assigns the same values again. The effective defaults are therefore
        /// true, 0, 20 and 10.
        /// </summary>
        [DataMember]
        public bool EnableNocAudits { get; set; } = true;
        [DataMember]
        public int BatteryFailureThreshold { get; set; } = 0;
        /// <summary>
        /// By default the low threshold (20) sits above the critical one (10). Neither the
        /// constructor nor the legacy import enforces that order.
        /// </summary>
        [DataMember]
        public int BatteryLowPercent { get; set; } = 20;
        [DataMember]
        public int BatteryCriticalPercent { get; set; } = 10;

        /// <summary>
        /// Each upper-case flag from here on is set true by the constructor. Nothing in this class
        /// reads them, and the legacy import does not touch them.
        /// </summary>
        [DataMember]
        public bool ACCESS { get; set; }
        [DataMember]
        public bool ENTRY { get; set; }
        [DataMember]
        public bool EXIT { get; set; }
        [DataMember]
        public bool ACCESS_UNDER_DURESS { get; set; }
        [DataMember]
        public bool ENTRY_UNDER_DURESS { get; set; }
        [DataMember]
        public bool EXIT_UNDER_DURESS { get; set; }
        [DataMember]
        public bool ACCESS_UNDER_LOCKDOWN { get; set; }
        [DataMember]
        public bool ENTRY_UNDER_LOCKDOWN { get; set; }
        [DataMember]
        public bool EXIT_UNDER_LOCKDOWN { get; set; }
        [DataMember]
        public bool ACCESS_UNDER_DURESS_DURING_LOCKDOWN { get; set; }
        [DataMember]
        public bool ENTRY_UNDER_DURESS_DURING_LOCKDOWN { get; set; }
        [DataMember]
        public bool EXIT_UNDER_DURESS_DURING_LOCKDOWN { get; set; }
        [DataMember]
        public bool TOGGLE_UNLOCK { get; set; }
        [DataMember]
        public bool TOGGLE_LOCKED { get; set; }
        [DataMember]
        public bool MECHANICAL_KEY_ACCESS { get; set; }
        [DataMember]
        public bool LOCKDOWN_INITIATED { get; set; }
        [DataMember]
        public bool LOCKDOWN_CANCELED { get; set; }
        /// <summary>
        /// Backing field for CurrentLanguage. It may hold the enum's zero value until the getter
        /// first runs.
        /// </summary>
        private AvailableLanguages _currentLanguage;
        /// <summary>
        /// Whenever the stored value equals default(AvailableLanguages), reading it returns en_US
        /// instead. The zero member therefore can never be read back unless en_US is itself that
        /// member.
        /// </summary>
        [DataMember]
        public AvailableLanguages CurrentLanguage
        {
            get
            {
                // The getter writes the replacement into the field, so later reads skip this
                // branch until the setter stores the zero value again.
                if (_currentLanguage == default(AvailableLanguages))
                {
                    _currentLanguage = AvailableLanguages.en_US;
                }
                return _currentLanguage;
            }
            set
            {
                _currentLanguage = value;
            }
        }
        /// <summary>
        /// The constructor does not assign this flag, so it starts false.
        /// </summary>
        [DataMember]
        public bool EnablePreciseCredentialActivation { get; set; }

        /// <summary>
        /// Backing field for DefaultActivationTime. It is raw text that the setter stores without
        /// any format check.
        /// </summary>
        private string _defaultActivationTime;
        /// <summary>
        /// A null, empty or whitespace-only value reads as "00:00". Any other text, even text that
        /// is not a time, is returned unchanged.
        /// </summary>
        [DataMember]
        public string DefaultActivationTime
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_defaultActivationTime))
                {
                    // LocalTime(0, 0) formatted with "HH:mm" gives "00:00". Pinning the culture to
                    // en-US keeps the separator a colon whatever the thread's culture is.
                    _defaultActivationTime = new LocalTime(0, 0).ToString("HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                }
                return _defaultActivationTime;
            }
            set
            {
                _defaultActivationTime = value;
            }
        }

        /// <summary>
        /// Backing field for DefaultExpirationTime. It is raw text, stored by the setter without
        /// any format check.
        /// </summary>
        private string _defaultExpirationTime;
        /// <summary>
        /// A null, empty or whitespace-only value reads as "23:59", using the same lazy fill as
        /// DefaultActivationTime.
        /// </summary>
        [DataMember]
        public string DefaultExpirationTime
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_defaultExpirationTime))
                {
                    // LocalTime(23, 59) formatted with "HH:mm" under the en-US culture gives
                    // "23:59".
                    _defaultExpirationTime = new LocalTime(23, 59).ToString("HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
                }
                return _defaultExpirationTime;
            }
            set
            {
                _defaultExpirationTime = value;
            }
        }
        /// <summary>
        /// More per-event flags follow. The constructor sets every upper-case one of them true,
        /// through DOORALERT_TAMPER_CLOSED.
        /// </summary>
        [DataMember]
        public bool REPEATED_INVALID_ATTEMPTS { get; set; }
        [DataMember]
        public bool CARD_FORMAT_NOT_SUPPORTED { get; set; }
        [DataMember]
        public bool INVALID_SYSTEM_ID { get; set; }
        [DataMember]
        public bool CREDENTIAL_NOT_ON_LOCK_PERMISSIONS_TABLE { get; set; }
        [DataMember]
        public bool ANTIPASSBACK_VIOLATION { get; set; }
        [DataMember]
        public bool CREDENTIAL_NOT_YET_ACTIVATED { get; set; }
        [DataMember]
        public bool CREDENTIAL_HAS_EXPIRED { get; set; }
        [DataMember]
        public bool REVALIDATION_PERIOD_HAS_EXPIRED { get; set; }
        [DataMember]
        public bool NO_ACCESS_GRANTED_TO_THIS_DOOR { get; set; }
        [DataMember]
        public bool ACCESS_NOT_PERMITTED_AT_TIME_OF_PRESENTATION { get; set; }
        [DataMember]
        public bool TAMPER_SECURE { get; set; }
        [DataMember]
        public bool REX_ACTIVE { get; set; }
        [DataMember]
        public bool REX_SECURE { get; set; }
        [DataMember]
        public bool REX_FAULT_SHORT { get; set; }
        [DataMember]
        public bool REX_FAULT_OPEN { get; set; }
        [DataMember]
        public bool DOD_ACTIVE { get; set; }
        [DataMember]
        public bool DOD_SECURE { get; set; }
        [DataMember]
        public bool DOD_FAULT_SHORT { get; set; }
        [DataMember]
        public bool DOD_FAULT_OPEN { get; set; }
        [DataMember]
        public bool TAMPER_ACTIVE { get; set; }
        [DataMember]
        public bool BATTERIES_REPLACED { get; set; }
        [DataMember]
        public bool POWER_ON_RESET { get; set; }
        [DataMember]
        public bool FACTORY_DEFAULT_RESET { get; set; }
        [DataMember]
        public bool LOCK_PARAMETERS_PROGRAMMABLE_VIA_BLE { get; set; }
        [DataMember]
        public bool LOCK_DATABASE_PROGRAMMABLE_VIA_BLE { get; set; }
        [DataMember]
        public bool LOCK_PROGRAM_CODE_FLASHED { get; set; }
        [DataMember]
        public bool LOW_BATTERY_WARNING { get; set; }
        [DataMember]
        public bool CRITICAL_BATTERY_WARNING { get; set; }
        [DataMember]
        public bool BATTERY_FAILURE_FAIL_AS_IS { get; set; }
        [DataMember]
        public bool BATTERY_FAILURE_FAIL_SECURE { get; set; }
        [DataMember]
        public bool BATTERY_FAILURE_FAIL_SAFE { get; set; }
        [DataMember]
        public bool TIME_CHANGED { get; set; }
        [DataMember]
        public bool COMMUNICATION_RESTORED_TO_READER { get; set; }
        [DataMember]
        public bool COMMUNICATION_LOST_TO_SYTARO_HOST { get; set; }
        [DataMember]
        public bool COMMUNICATION_RESTORED_TO_SYTARO_HOST { get; set; }
        [DataMember]
        public bool COMMUNICATION_LOST_TO_READER { get; set; }
        [DataMember]
        public bool DOORALERT_DOOR_HELD_OPEN { get; set; }
        [DataMember]
        public bool DOORALERT_DOOR_HELD_OPEN_CANCEL { get; set; }
        [DataMember]
        public bool DOORALERT_DOOR_FORCED_OPEN { get; set; }
        [DataMember]
        public bool DOORALERT_DOOR_FORCED_OPEN_CANCEL { get; set; }
        [DataMember]
        public bool DOORALERT_TAMPER_OPEN { get; set; }
        [DataMember]
        public bool DOORALERT_TAMPER_CLOSED { get; set; }
        /// <summary>
        /// These three are not upper-case event flags. The constructor gives them false, true and
        /// false in that order.
        /// </summary>
        [DataMember]
        public bool EnableSwitchTechIntegration { get; set; }
        [DataMember]
        public bool EnableInteriorLockdownLEDNotification { get; set; }
        [DataMember]
        public bool EnableExteriorLockdownLEDNotification { get; set; }
        /// <summary>
        /// The constructor does not assign the mask, so it starts at the zero value of
        /// LEDColorMask.
        /// </summary>
        [DataMember]
        public LEDColorMask LockdownNotificationColorMask { get; set; }
        /// <summary>
        /// The three *Json members hold raw text that nothing in this class parses or defaults. All
        /// three are null after construction.
        /// </summary>
        [DataMember]
        public string DigitalIdSettingsJson { get; set; }
        [DataMember]
        public string ShareableDataSettingsJson { get; set; }
        [DataMember]
        public string CustomFieldSettingsJson { get; set; }
        /// <summary>
        /// Set true only by OnCreateDefaultProvider when the settings file is absent. Nothing in
        /// this class resets it to false.
        /// </summary>
        public bool NewConfigDetected { get; set; } = false;
        /// <summary>
        /// Property initializers run first, then base(), then this body, so these assignments are
        /// the final defaults. Members it skips, such as BeepWithProgramming, DefaultMPD and the
        /// *Json strings, keep false, 0 or null.
        /// </summary>
        public SytaroConfiguration() : base()
        {
            // Nothing here touches the JSON file. These are the values an instance has before
            // anything is loaded into it.
            UnlockTime = 6;
            UnlockTimeExtended = 30;
            DoorHeldOpenDetectTime = 30;
            DoorHeldOpenDetectTimeExtended = 60;
            // All four door and REX options start Disabled. The legacy import also falls back to
            // Disabled for each of them.
            RequestToExitOption = REX_Options.Disabled;
            DoorPositionSwitchOption = DPS_Options.Disabled;
            DoorForcedOpenAlarmSetting = DoorAlarmOptions.Disabled;
            DoorHeldOpenAlarmSetting = DoorAlarmOptions.Disabled;
            SupervisionSeriesResistor = 5;
            SupervisionParallelResistor = 5;
            ToggleMaxDelayTime = 5;
            LockDownMinDelayTime = 5;
            InteriorLEDLockdownTimeOn = 10;
            InteriorLEDLockdownTimeOff = 800;
            ExteriorLEDInvalidAccessOnTime = 1;
            ExteriorLEDValidAccessOnTime = 1;
            FirstPersonIn = false;
            EgressDisableLockdown = false;
            PassThroughCancelsLockdown = true;
            BeepWhenAccessGranted = true;
            BeepWhenAccessDenied = true;
            RecordValidAccessAttempts = true;
            RecordInvalidAccessAttempts = true;
            RecordContactPoints = true;
            RecordLockEvents = true;
            RecordCommunications = true;
            // These defaults (Circular, StoreroomMode, FailSecure, "US/Eastern") are what the
            // legacy import uses as fallbacks, except for AuditOverwritePolicy.
            AuditOverwritePolicy = OverwritePolicy.Circular;
            LockMode = LockMode.StoreroomMode;
            FailureCondition = FailureCondition.FailSecure;
            TimeZone = "US/Eastern";
            ValidationPeriod = 360;
            ExpirationPeriod = 12;
            DefaultAccessProfile = 0;
            DefaultExpirationSetting = 0;
            EnableNocAudits = true;
            ButtonToggleEnabled = false;
            ButtonLockdownEnabled = false;
            ButtonCancelsLockdownEnabled = true;
            LockdownRequiresHandle = false;
            LockdownGestureTimer = 6;
            DeadboltEnablesLockdown = false;
            DeadboltCancelsLockdown = true;
            MotorEnabled = false;
            EncryptReaderCommunications = true;
            BatteryFailureThreshold = 0;
            BatteryLowPercent = 20;
            BatteryCriticalPercent = 10;
            // Every upper-case event flag starts true. Turning one off needs a stored value or a
            // later assignment.
            ACCESS = true;
            ENTRY = true;
            EXIT = true;
            ACCESS_UNDER_DURESS = true;
            ENTRY_UNDER_DURESS = true;
            EXIT_UNDER_DURESS = true;
            ACCESS_UNDER_LOCKDOWN = true;
            ENTRY_UNDER_LOCKDOWN = true;
            EXIT_UNDER_LOCKDOWN = true;
            ACCESS_UNDER_DURESS_DURING_LOCKDOWN = true;
            ENTRY_UNDER_DURESS_DURING_LOCKDOWN = true;
            EXIT_UNDER_DURESS_DURING_LOCKDOWN = true;
            TOGGLE_UNLOCK = true;
            TOGGLE_LOCKED = true;
            MECHANICAL_KEY_ACCESS = true;
            LOCKDOWN_INITIATED = true;
            LOCKDOWN_CANCELED = true;
            // Assigning en_US through the setter gives the same result the getter would produce
            // lazily. The two time strings below likewise match their getters' fallbacks.
            CurrentLanguage = AvailableLanguages.en_US;
            DefaultActivationTime = new LocalTime(0, 0).ToString("HH:mm", CultureInfo.CreateSpecificCulture("en-US"));
            // Stores "23:59". REPEATED_INVALID_ATTEMPTS is assigned on the same line.
            DefaultExpirationTime = new LocalTime(23, 59).ToString("HH:mm", CultureInfo.CreateSpecificCulture("en-US")); REPEATED_INVALID_ATTEMPTS = true;
            CARD_FORMAT_NOT_SUPPORTED = true;
            INVALID_SYSTEM_ID = true;
            CREDENTIAL_NOT_ON_LOCK_PERMISSIONS_TABLE = true;
            ANTIPASSBACK_VIOLATION = true;
            CREDENTIAL_NOT_YET_ACTIVATED = true;
            CREDENTIAL_HAS_EXPIRED = true;
            REVALIDATION_PERIOD_HAS_EXPIRED = true;
            NO_ACCESS_GRANTED_TO_THIS_DOOR = true;
            ACCESS_NOT_PERMITTED_AT_TIME_OF_PRESENTATION = true;
            TAMPER_SECURE = true;
            REX_ACTIVE = true;
            REX_SECURE = true;
            REX_FAULT_SHORT = true;
            REX_FAULT_OPEN = true;
            DOD_ACTIVE = true;
            DOD_SECURE = true;
            DOD_FAULT_SHORT = true;
            DOD_FAULT_OPEN = true;
            TAMPER_ACTIVE = true;
            BATTERIES_REPLACED = true;
            POWER_ON_RESET = true;
            FACTORY_DEFAULT_RESET = true;
            LOCK_PARAMETERS_PROGRAMMABLE_VIA_BLE = true;
            LOCK_DATABASE_PROGRAMMABLE_VIA_BLE = true;
            LOCK_PROGRAM_CODE_FLASHED = true;
            LOW_BATTERY_WARNING = true;
            CRITICAL_BATTERY_WARNING = true;
            BATTERY_FAILURE_FAIL_AS_IS = true;
            BATTERY_FAILURE_FAIL_SECURE = true;
            BATTERY_FAILURE_FAIL_SAFE = true;
            TIME_CHANGED = true;
            COMMUNICATION_RESTORED_TO_READER = true;
            COMMUNICATION_LOST_TO_SYTARO_HOST = true;
            COMMUNICATION_RESTORED_TO_SYTARO_HOST = true;
            COMMUNICATION_LOST_TO_READER = true;
            DOORALERT_DOOR_HELD_OPEN = true;
            DOORALERT_DOOR_HELD_OPEN_CANCEL = true;
            DOORALERT_DOOR_FORCED_OPEN = true;
            DOORALERT_DOOR_FORCED_OPEN_CANCEL = true;
            DOORALERT_TAMPER_OPEN = true;
            DOORALERT_TAMPER_CLOSED = true;
            // Unlike the upper-case flags, these three use mixed defaults. Only the interior LED
            // notification starts enabled.
            EnableSwitchTechIntegration = false;
            EnableInteriorLockdownLEDNotification = true;
            EnableExteriorLockdownLEDNotification = false;
        }

        /// <summary>
        /// Westwind's AppConfiguration calls this to obtain a provider when none is supplied. The
        /// override always returns a JSON-file provider bound to one fixed file name under
        /// FileStorageHelper.QuaviViaServerConfigPath.
        /// </summary>
        protected override IConfigurationProvider OnCreateDefaultProvider
       (string sectionName, object configData)
        {
            // Holds the result of the existence check so the flag can be raised after the provider
            // is built.
            bool isNewConfigDetected = false;
            // Runs before the path is composed and checked, so the check sees the folder state
            // after this call.
            FileStorageHelper.EnsurePathsExist();
            var configPath = FileStorageHelper.QuaviViaServerConfigPath + "\\QuaviViaSettings.json";
            // The check runs before anything could create the file. A first start with no settings
            // file is therefore reported through NewConfigDetected.
            if (!File.Exists(configPath))
            {
                isNewConfigDetected = true;
            }
            // The provider is only constructed and given its file path here. Nothing in this
            // method reads or writes the file.
            JsonFileConfigurationProvider<SytaroConfiguration> provider =
                  new JsonFileConfigurationProvider<SytaroConfiguration>()
                  {
                      JsonConfigurationFile = configPath
                  };
            // Only a missing file changes the flag. When the file exists, the property keeps
            // whatever value it already had.
            if (isNewConfigDetected)
            {
                NewConfigDetected = true;
            }
            return provider;              
        }
        /// <summary>
        /// Copies values from the legacy "SytaroConfiguration" section into App.Configuration, not
        /// into this instance, and then saves App.Configuration. Write runs even when the section
        /// is absent, so calling this always persists the current App.Configuration unless an
        /// exception is thrown first.
        /// </summary>
        public void MapLegacyConfiguration()
        {
            // Every exception inside this block, including a FormatException or OverflowException
            // from int.Parse, reaches the empty catch and is discarded. Assignments already made
            // stay in App.Configuration, while the later ones and Write are skipped.
            try
            {
                // GetSection yields null when the section is absent, and the 'as' cast yields null
                // when the handler returns some other type. Either way all mapping is skipped and
                // only Write runs.
                NameValueCollection legacyConfig = ConfigurationManager.GetSection("SytaroConfiguration") as NameValueCollection;
                if (legacyConfig != null)
                {
                    // Convert to Dictionary<string, string>
                    Dictionary<string, string> keyValuePairs = legacyConfig.AllKeys.ToDictionary(k => k, k => legacyConfig[k]);
                    // Map specific keys to properties
                    App.Configuration.UnlockTime = keyValuePairs.TryGetValue("UnlockTime", out var unlockTimeValue) ? int.Parse(unlockTimeValue) : App.Configuration.UnlockTime;
                    // Int keys keep the current value when absent. When present they must parse,
                    // or the whole import stops, e.g. "UnlockTimeExtended"="45" stores 45 but
                    // "45s" throws. Dictionary lookups here are case-sensitive.
                    App.Configuration.UnlockTimeExtended = keyValuePairs.TryGetValue("UnlockTimeExtended", out var unlockTimeExtendedValue) ? int.Parse(unlockTimeExtendedValue) : App.Configuration.UnlockTimeExtended;
                    App.Configuration.DoorHeldOpenDetectTime = keyValuePairs.TryGetValue("DoorHeldOpenDetectTime", out var doorHeldOpenDetectTimeValue) ? int.Parse(doorHeldOpenDetectTimeValue) : App.Configuration.DoorHeldOpenDetectTime;
                    App.Configuration.DoorHeldOpenDetectTimeExtended = keyValuePairs.TryGetValue("DoorHeldOpenDetectTimeExtended", out var doorHeldOpenDetectTimeExtendedValue) ? int.Parse(doorHeldOpenDetectTimeExtendedValue) : App.Configuration.DoorHeldOpenDetectTimeExtended;                        
                    App.Configuration.ToggleMaxDelayTime = keyValuePairs.TryGetValue("ToggleMaxDelayTime", out var toggleMaxDelayTimeValue) ? int.Parse(toggleMaxDelayTimeValue) : App.Configuration.ToggleMaxDelayTime;
                    App.Configuration.LockDownMinDelayTime = keyValuePairs.TryGetValue("LockDownMinDelayTime", out var lockDownMinDelayTimeValue) ? int.Parse(lockDownMinDelayTimeValue) : App.Configuration.LockDownMinDelayTime;
                    App.Configuration.InteriorLEDLockdownTimeOn = keyValuePairs.TryGetValue("InteriorLEDLockdownTimeOn", out var interiorLEDLockdownTimeOnValue) ? int.Parse(interiorLEDLockdownTimeOnValue) : App.Configuration.InteriorLEDLockdownTimeOn;
                    App.Configuration.InteriorLEDLockdownTimeOff = keyValuePairs.TryGetValue("InteriorLEDLockdownTimeOff", out var interiorLEDLockdownTimeOffValue) ? int.Parse(interiorLEDLockdownTimeOffValue) : App.Configuration.InteriorLEDLockdownTimeOff;
                    App.Configuration.ExteriorLEDInvalidAccessOnTime = keyValuePairs.TryGetValue("ExteriorLEDInvalidAccessOnTime", out var exteriorLEDInvalidAccessOnTimeValue) ? int.Parse(exteriorLEDInvalidAccessOnTimeValue) : App.Configuration.ExteriorLEDInvalidAccessOnTime;
                    App.Configuration.ExteriorLEDValidAccessOnTime = keyValuePairs.TryGetValue("ExteriorLEDValidAccessOnTime", out var exteriorLEDValidAccessOnTimeValue) ? int.Parse(exteriorLEDValidAccessOnTimeValue) : App.Configuration.ExteriorLEDValidAccessOnTime;
                    // ValidationPeriod and ExpirationPeriod keep 360 and 12 from the constructor
                    // when their keys are absent.
                    App.Configuration.ValidationPeriod = keyValuePairs.TryGetValue("ValidationPeriod", out var revalidationDurationValue) ? int.Parse(revalidationDurationValue) : App.Configuration.ValidationPeriod;
                    App.Configuration.ExpirationPeriod = keyValuePairs.TryGetValue("ExpirationPeriod", out var credentialLifeValue) ? int.Parse(credentialLifeValue) : App.Configuration.ExpirationPeriod;
                    App.Configuration.DefaultAccessProfile = keyValuePairs.TryGetValue("DefaultAccessProfile", out var defaultProfileValue) ? int.Parse(defaultProfileValue) : App.Configuration.DefaultAccessProfile;
                    App.Configuration.DefaultExpirationSetting = keyValuePairs.TryGetValue("DefaultExpirationSetting", out var defaultMPDValue) ? int.Parse(defaultMPDValue) : App.Configuration.DefaultExpirationSetting;
                    App.Configuration.LockdownGestureTimer = keyValuePairs.TryGetValue("LockdownGestureTimer", out var lockdownGestureTimerValue) ? int.Parse(lockdownGestureTimerValue) : App.Configuration.LockdownGestureTimer;
                    // Parsed values are stored without clamping. A legacy BatteryLowPercent of 15
                    // replaces the default 20 directly.
                    App.Configuration.BatteryFailureThreshold = keyValuePairs.TryGetValue("BatteryFailureThreshold", out var batteryFailureThresholdValue) ? int.Parse(batteryFailureThresholdValue) : App.Configuration.BatteryFailureThreshold;
                    App.Configuration.BatteryLowPercent = keyValuePairs.TryGetValue("BatteryLowPercent", out var batteryLowPercentValue) ? int.Parse(batteryLowPercentValue) : App.Configuration.BatteryLowPercent;
                    App.Configuration.BatteryCriticalPercent = keyValuePairs.TryGetValue("BatteryCriticalPercent", out var batteryCriticalPercentValue) ? int.Parse(batteryCriticalPercentValue) : App.Configuration.BatteryCriticalPercent;
                    // Bool keys use TryParse, so a missing key or text other than "true" or
                    // "false" (case-insensitive) keeps the current value instead of throwing. This
                    // keeps a constructor default of true, such as for EnableNocAudits
                    // and PassThroughCancelsLockdown.
                    App.Configuration.EnableNocAudits = keyValuePairs.TryGetValue("EnableNocAudits", out var enableNocAuditsValue) && bool.TryParse(enableNocAuditsValue, out var enableNocAudits) ? enableNocAudits : App.Configuration.EnableNocAudits;
                    // A value such as "yes" or "1" fails bool.TryParse, so ButtonToggleEnabled
                    // keeps its current value.
                    App.Configuration.ButtonToggleEnabled = keyValuePairs.TryGetValue("ButtonToggleEnabled", out var buttonToggleEnabledValue) && bool.TryParse(buttonToggleEnabledValue, out var buttonToggleEnabled) ? buttonToggleEnabled : App.Configuration.ButtonToggleEnabled;
                    App.Configuration.ButtonLockdownEnabled = keyValuePairs.TryGetValue("ButtonLockdownEnabled", out var buttonLockdownEnabledValue) && bool.TryParse(buttonLockdownEnabledValue, out var buttonLockdownEnabled) ? buttonLockdownEnabled : App.Configuration.ButtonLockdownEnabled;
                    App.Configuration.LockdownRequiresHandle = keyValuePairs.TryGetValue("LockdownRequiresHandle", out var lockdownRequiresHandleValue) && bool.TryParse(lockdownRequiresHandleValue, out var lockdownRequiresHandle) ? lockdownRequiresHandle : App.Configuration.LockdownRequiresHandle;
                    App.Configuration.FirstPersonIn = keyValuePairs.TryGetValue("FirstPersonIn", out var firstPersonInValue) && bool.TryParse(firstPersonInValue, out var firstPersonIn) ? firstPersonIn : App.Configuration.FirstPersonIn;
                    App.Configuration.EgressDisableLockdown = keyValuePairs.TryGetValue("EgressDisableLockdown", out var egressDisableLockdownValue) && bool.TryParse(egressDisableLockdownValue, out var egressDisableLockdown) ? egressDisableLockdown : App.Configuration.EgressDisableLockdown;
                    // With no usable legacy value, PassThroughCancelsLockdown stays at the
                    // constructor's true.
                    App.Configuration.PassThroughCancelsLockdown = keyValuePairs.TryGetValue("PassThroughCancelsLockdown", out var passThroughCancelsLockdownValue) && bool.TryParse(passThroughCancelsLockdownValue, out var passThroughCancelsLockdown) ? passThroughCancelsLockdown : App.Configuration.PassThroughCancelsLockdown;
                    App.Configuration.BeepWhenAccessGranted = keyValuePairs.TryGetValue("BeepWhenAccessGranted", out var beepOnAccessGrantedValue) && bool.TryParse(beepOnAccessGrantedValue, out var beepOnAccessGranted) ? beepOnAccessGranted : App.Configuration.BeepWhenAccessGranted;
                    App.Configuration.BeepWhenAccessDenied = keyValuePairs.TryGetValue("BeepWhenAccessDenied", out var beepOnAccessDeniedValue) && bool.TryParse(beepOnAccessDeniedValue, out var beepOnAccessDenied) ? beepOnAccessDenied : App.Configuration.BeepWhenAccessDenied;
                    App.Configuration.RecordValidAccessAttempts = keyValuePairs.TryGetValue("RecordValidAccessAttempts", out var recordValidAccessAttemptsValue) && bool.TryParse(recordValidAccessAttemptsValue, out var recordValidAccessAttempts) ? recordValidAccessAttempts : App.Configuration.RecordValidAccessAttempts;
                    App.Configuration.RecordInvalidAccessAttempts = keyValuePairs.TryGetValue("RecordInvalidAccessAttempts", out var recordInvalidAccessAttemptsValue) && bool.TryParse(recordInvalidAccessAttemptsValue, out var recordInvalidAccessAttempts) ? recordInvalidAccessAttempts : App.Configuration.RecordInvalidAccessAttempts;
                    App.Configuration.RecordContactPoints = keyValuePairs.TryGetValue("RecordContactPoints", out var recordContactPointsValue) && bool.TryParse(recordContactPointsValue, out var recordContactPoints) ? recordContactPoints : App.Configuration.RecordContactPoints;
                    App.Configuration.RecordLockEvents = keyValuePairs.TryGetValue("RecordLockEvents", out var recordLockEventsValue) && bool.TryParse(recordLockEventsValue, out var recordLockEvents) ? recordLockEvents : App.Configuration.RecordLockEvents;
                    App.Configuration.RecordCommunications = keyValuePairs.TryGetValue("RecordCommunications", out var recordCommunicationsValue) && bool.TryParse(recordCommunicationsValue, out var recordCommunications) ? recordCommunications : App.Configuration.RecordCommunications;
                    App.Configuration.DeadboltEnablesLockdown = keyValuePairs.TryGetValue("DeadboltEnablesLockdown", out var deadboltEnablesLockdownValue) && bool.TryParse(deadboltEnablesLockdownValue, out var deadboltEnablesLockdown) ? deadboltEnablesLockdown : App.Configuration.DeadboltEnablesLockdown;
                    App.Configuration.MotorEnabled = keyValuePairs.TryGetValue("MotorEnabled", out var motorEnabledValue) && bool.TryParse(motorEnabledValue, out var motorEnabled) ? motorEnabled : App.Configuration.MotorEnabled;
                    App.Configuration.EncryptReaderCommunications = keyValuePairs.TryGetValue("EncryptReaderCommunications", out var encryptReaderCommunicationsValue) && bool.TryParse(encryptReaderCommunicationsValue, out var encryptReaderCommunications) ? encryptReaderCommunications : App.Configuration.EncryptReaderCommunications;
                    // Enum keys that are missing or do not parse fall back to Disabled. Enum.TryParse
                    // is case-sensitive here and also accepts numeric text, even a number that
                    // names no defined member.
                    App.Configuration.RequestToExitOption = keyValuePairs.TryGetValue("RequestToExitOption", out var requestToExitOptionValue) && Enum.TryParse(requestToExitOptionValue, out REX_Options requestToExitOption) ? requestToExitOption : REX_Options.Disabled;
                    App.Configuration.DoorPositionSwitchOption = keyValuePairs.TryGetValue("DoorPositionSwitchOption", out var doorPositionSwitchOptionValue) && Enum.TryParse(doorPositionSwitchOptionValue, out DPS_Options doorPositionSwitchOption) ? doorPositionSwitchOption : DPS_Options.Disabled;       
                    App.Configuration.DoorForcedOpenAlarmSetting = keyValuePairs.TryGetValue("DoorForcedOpenAlarmSetting", out var doorForcedOpenAlarmSettingValue) && Enum.TryParse(doorForcedOpenAlarmSettingValue, out DoorAlarmOptions doorForcedOpenAlarmSetting) ? doorForcedOpenAlarmSetting : DoorAlarmOptions.Disabled;
                    App.Configuration.DoorHeldOpenAlarmSetting = keyValuePairs.TryGetValue("DoorHeldOpenAlarmSetting", out var doorHeldOpenAlarmSettingValue) && Enum.TryParse(doorHeldOpenAlarmSettingValue, out DoorAlarmOptions doorHeldOpenAlarmSetting) ? doorHeldOpenAlarmSetting : DoorAlarmOptions.Disabled;
                    // The fallback here is default(OverwritePolicy), the enum value zero, not the
                    // Circular that the constructor assigns.
                    App.Configuration.AuditOverwritePolicy = keyValuePairs.TryGetValue("AuditOverwritePolicy", out var logSettingValue) && Enum.TryParse(logSettingValue, out OverwritePolicy auditOverwritePolicy) ? auditOverwritePolicy : default;
                    // Missing or unparseable values fall back to the same StoreroomMode and
                    // FailSecure condition that the constructor sets.
                    App.Configuration.LockMode = keyValuePairs.TryGetValue("LockMode", out var lockModeValue) && Enum.TryParse(lockModeValue, out LockMode lockMode) ? lockMode : LockMode.StoreroomMode;
                    // As with the lines above, an absent key overwrites the current value, here
                    // with FailSecure.
                    App.Configuration.FailureCondition = keyValuePairs.TryGetValue("FailureCondition", out var failureConditionValue) && Enum.TryParse(failureConditionValue, out FailureCondition failureCondition) ? failureCondition : FailureCondition.FailSecure;
                    // Any present value is copied verbatim, including empty text. Only an absent
                    // key gives "US/Eastern".
                    App.Configuration.TimeZone = keyValuePairs.TryGetValue("TimeZone", out var timeZoneValue) ? timeZoneValue : "US/Eastern";
                }
                // Write sits inside the try, so a failure while saving is also swallowed by the
                // empty catch.
                App.Configuration.Write();
            }

            catch (Exception)
            {
            }
        }
    }
}

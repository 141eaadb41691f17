/*
 * Defines the Door entity, which Entity Framework attributes map to a table and which is
 * serialized through both DataContract and Json.NET. Many lock settings come as a pair: a nullable
 * ...Local property, usually stored in a column named without the suffix, and a
 * PropertyWithDefault wrapper. The wrapper is built lazily from that stored value plus the
 * matching App.Configuration setting, then cached in a private field. Assigning a wrapper writes
 * its LocalValue back to the column, nulling it first when IsDefault is true, and replaces the
 * cache. Relationship members link the door to its controller, schedules, calendar, groups,
 * credential privileges and keys.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Business.Entities;
using Newtonsoft.Json;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Entities
{
    /// <summary>
    /// KnownType lets DataContractSerializer accept IntegerWithDefault instances where a member's
    /// declared type allows them. Serializable separately marks the class for runtime
    /// serialization.
    /// </summary>
    [Serializable]
    [KnownType(typeof(IntegerWithDefault))]
    [DataContract]
    public class Door : CustomFieldsEntityBase, ICustomFieldsEntity, IIdentifiableEntity, IObjectWithState, IRemovableEntity, IDateTrackable
    {
        /// <summary>
        /// The property initializers further down, such as the lock-cancel and LED defaults and the
        /// empty AppliedDoorTemplateId, run before this body, so every assignment here lands after
        /// them. DataContractSerializer creates instances without calling constructors or running
        /// initializers. A deserialized door therefore keeps CLR defaults for members missing from
        /// the payload, not the values set here.
        /// </summary>
        public Door()
        {
            // ExternalId and LockModel start as the string "0" rather than null, so a freshly
            // constructed door puts a non-null value into the indexed ExternalId column.
            ExternalId = "0";
            LockModel = "0";
            DeleteFlag = false;
            // Both timestamps are UTC. Each UtcNow call is a separate clock read, so
            // ModifiedDateTime and LastUpdateDateTime can differ by a few ticks. UpdateRequired
            // starts true on every door built through this constructor.
            ModifiedDateTime = DateTime.UtcNow;
            LastUpdateDateTime = DateTime.UtcNow;
            UpdateRequired = true;

            // DoorType starts at DoorType.Unassigned. CalendarId is a non-nullable Int32, so it
            // gets 0 here because it cannot hold null.
            DoorType = DoorType.Unassigned;
            CalendarId = 0;
                  
            // These three schedule foreign keys are nullable, yet they are set to 0 here. A new
            // door therefore holds 0, not null, in UnlockTimeScheduleId,
            // ToggleEnableTimeScheduleId and CardOnlyTimeScheduleId until a caller changes them.
            UnlockTimeScheduleId = 0;
            ToggleEnableTimeScheduleId = 0;
            CardOnlyTimeScheduleId = 0;

            // A new door's default state is Unlock.
            DefaultDoorState = DoorState.Unlock;

            // BatteryLastChanged and InstallationDate each come from their own UtcNow read, so the
            // two values can differ by a few ticks.
            BatteryLastChanged = DateTime.UtcNow;
            InstallationDate = DateTime.UtcNow; //Set this to be same as battery changed date on initialization

            // MinimumValidationDate also starts at construction time in UTC. Nothing else in this
            // class moves it afterwards.
            MinimumValidationDate = DateTime.UtcNow;
            // Of all the wrapped settings, only the two alarm settings get their configuration
            // value copied into the column at construction. Their wrapper getters therefore start
            // from a stored value rather than null. The values are enum copies, so a later change
            // to App.Configuration does not alter what this door stores. Assigning a wrapper whose
            // IsDefault is true clears the column back to null.
            DoorHeldOpenAlarmSettingLocal = App.Configuration.DoorHeldOpenAlarmSetting;
            DoorForcedOpenAlarmSettingLocal = App.Configuration.DoorForcedOpenAlarmSetting;
            // ShareWithChildrenOrgs starts true for every constructed door. It carries no Index
            // attribute of its own.
            ShareWithChildrenOrgs = true;

            // HardwareVariant is set through its explicit backing field. AppliedDoorTemplateId
            // already holds "" from its field initializer, and its setter would turn null into ""
            // anyway, so this assignment leaves the value unchanged.
            HardwareVariant = HardwareVariant.None;
            AppliedDoorTemplateId = "";
        }

      
        #region GENERAL

        /// <summary>
        /// EntityId is an alias over DoorId: reading returns DoorId and writing overwrites it, so
        /// code using the generic entity interfaces and code using DoorId see one value. It has no
        /// DataMember, so DataContract output carries only DoorId.
        /// </summary>
        public int EntityId
        {
            get { return DoorId; }
            set { DoorId = value; }
        }

        /// <summary>
        /// Read-only view of Name for the generic entity interfaces. It returns null while Name is
        /// unset.
        /// </summary>
        public string EntityName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// Primary key, marked by the Key attribute. EntityId reads and writes this same value.
        /// </summary>
        [DataMember]
        [Key]
        public Int32 DoorId { get; set; }

        

        /// <summary>
        /// ExternalId is indexed alone and also as the first key of a composite index whose second
        /// key is ModifiedDateTime. Lookups by ExternalId, and by ExternalId plus modification
        /// time, can therefore both use an index. MaxLength(255) bounds the column.
        /// </summary>
        [Index("IX_Doors_ExternalId")]
        [Index("IX_Doors_ExternalId_ModifiedDateTime", Order = 1)]
        [MaxLength(255)]
        [DataMember]
        public String ExternalId { get; set; }
        /// <summary>
        /// ExternalData has no MaxLength attribute, unlike ExternalId and Name, so these
        /// annotations place no length bound on it.
        /// </summary>
        [DataMember]
        public String ExternalData { get; set; }

        /// <summary>
        /// LockModel is a free string that starts as "0" from the constructor. No enum or length
        /// check applies to it here.
        /// </summary>
        [DataMember]
        public String LockModel { get; set; }

        /// <summary>
        /// DeleteFlag has its own index and is the second key of both composite indexes whose first
        /// key is OrganizationGuid. Filtering an organization's doors by deletion state can
        /// therefore be served by an index.
        /// </summary>
        [Index("IX_Doors_DeleteFlag")]
        [Index("IX_Doors_OrganizationGuid_DeleteFlag", Order = 2)]
        [Index("IX_Doors_OrganizationGuid_ShareWithChildrenOrgs", Order = 2)]
        [DataMember]
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// CreatedDateTime is indexed on its own. Unlike ModifiedDateTime and LastUpdateDateTime,
        /// the constructor does not assign it.
        /// </summary>
        [Index("IX_Doors_CreatedDateTime")]
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        /// <summary>
        /// ModifiedDateTime is indexed alone and as the second key after ExternalId. That composite
        /// order serves queries that filter on ExternalId and then filter or sort on
        /// ModifiedDateTime.
        /// </summary>
        [Index("IX_Doors_ModifiedDateTime")]
        [Index("IX_Doors_ExternalId_ModifiedDateTime", Order = 2)]
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        /// <summary>
        /// LastUpdateDateTime is a plain UTC timestamp seeded by the constructor. This class never
        /// updates it afterwards.
        /// </summary>
        [DataMember]
        public DateTime LastUpdateDateTime { get; set; }

        [DataMember]
        public DateTime MinimumValidationDate { get; set; }

        /// <summary>
        /// UpdateRequired starts true from the constructor. No member of this class clears it.
        /// </summary>
        [DataMember]
        public bool UpdateRequired { get; set; }

        /// <summary>
        /// Name is what EntityName returns. MaxLength(255) caps it in the schema and for any
        /// validator reading data annotations.
        /// </summary>
        [DataMember]
        [MaxLength(255)]
        public String Name { get; set; }

        /// <summary>
        /// DefaultValue(0) is System.ComponentModel metadata only and assigns nothing. The property
        /// is 0 on a new door only because that is the Int32 default. The column is indexed.
        /// </summary>
        [DataMember]
        [Index("IX_Doors_LocationId")]
        [DefaultValue(0)]
        public Int32 LocationId { get; set; }

        /// <summary>
        /// This navigation for the door's location has neither ForeignKey nor DataMember, so
        /// DataContract output leaves the Location object out and carries only LocationId.
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Raw per-door time zone, stored in the TimeZone column. Null here is exactly what the
        /// TimeZone setter writes when given a wrapper whose IsDefault is true.
        /// </summary>
        [DataMember]
        [Column("TimeZone")]
        public String TimeZoneLocal { get; set; }

        /// <summary>
        /// Wraps TimeZoneLocal together with App.Configuration.TimeZone. It has DataMember but
        /// neither NotMapped nor JsonIgnore, so both serializers emit it next to TimeZoneLocal.
        /// Every serialization runs this getter, which reads App.Configuration.
        /// </summary>
        [DataMember]
        public PropertyWithDefault<String, String> TimeZone
        {
            get
            {
                // The wrapper is built on the first read and cached in _timeZone, and later reads
                // return that same object. The wrapper receives the value of TimeZoneLocal, not
                // the door. Assigning TimeZoneLocal directly after the first read therefore leaves
                // the cached wrapper unchanged; only the setter below rebuilds it.
                if (_timeZone == null)
                    _timeZone = new PropertyWithDefault<String, String>(this.TimeZoneLocal, App.Configuration.TimeZone);

                return _timeZone;
            }
            set
            {
                // When the incoming wrapper reports IsDefault, its LocalValue is cleared first, so
                // the column ends up null whatever LocalValue held. This writes into the caller's
                // own object. A null value makes this line throw NullReferenceException.
                if (value.IsDefault)
                    value.LocalValue = null;

                // A new wrapper is built from the resulting LocalValue and the configured time
                // zone instead of keeping the caller's object. Later edits the caller makes to its
                // wrapper therefore do not reach this door.
                _timeZone = new PropertyWithDefault<String, String>(value.LocalValue, App.Configuration.TimeZone);

                // TimeZoneLocal is the value stored in the TimeZone column, so this assignment is
                // what a save picks up.
                this.TimeZoneLocal = value.LocalValue;
            }
        }
        /// <summary>
        /// Cache for the TimeZone getter. It is null until the first read or assignment, including
        /// on a DataContract-deserialized door.
        /// </summary>
        private PropertyWithDefault<String, String> _timeZone;

      
        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string LockNumber { get; set; }

        /// <summary>
        /// DoorType is a plain enum with no configuration fallback. The constructor starts it at
        /// Unassigned.
        /// </summary>
        [DataMember]
        public DoorType DoorType { get; set; }

        /// <summary>
        /// LockType is not assigned by the constructor, so it holds the enum's zero value until
        /// set.
        /// </summary>
        [DataMember]
        public LockType LockType { get; set; }
      

        /// <summary>
        /// Nullable integer organization reference, kept beside the indexed OrganizationGuid.
        /// Nothing in this class keeps the two in step.
        /// </summary>
        [DataMember]
        public Nullable<Int32> OrganizationId { get; set; }

        /// <summary>
        /// OrganizationGuid is indexed alone and leads both composite indexes, each with DeleteFlag
        /// as the second key. Per-organization lookups, with or without the delete filter,
        /// therefore have an index.
        /// </summary>
        [Index("IX_Doors_OrganizationGuid")]
        [Index("IX_Doors_OrganizationGuid_DeleteFlag", Order = 1)]
        [Index("IX_Doors_OrganizationGuid_ShareWithChildrenOrgs", Order = 1)]
        [DataMember]
        public Guid OrganizationGuid { get; set; }

        /// <summary>
        /// Plain Boolean that starts true in the constructor. It has no configuration fallback.
        /// </summary>
        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        /// <summary>
        /// Stored in the LockMode column. Null is the state the LockMode setter writes for a
        /// wrapper whose IsDefault is true.
        /// </summary>
        [DataMember]
        [Column("LockMode")]
        public Nullable<LockMode> LockModeLocal { get; set; }

        /// <summary>
        /// Combines LockModeLocal with App.Configuration.LockMode. Like TimeZone, it has no
        /// JsonIgnore, so both DataContract and Json.NET serialize it, and each serialization runs
        /// the getter.
        /// </summary>
        [DataMember]
        public PropertyWithDefault<Nullable<LockMode>, LockMode> LockMode
        {
            get
            {
                // Trace: if LockModeLocal is null at the first read, the cached wrapper is built
                // from null plus the configured lock mode. Assigning LockModeLocal a value
                // afterwards does not rebuild it.
                if (_lockMode == null)
                    _lockMode = new PropertyWithDefault<Nullable<LockMode>, LockMode>(this.LockModeLocal, App.Configuration.LockMode);

                return _lockMode;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                // This setter writes the column before the cache, while TimeZone does the reverse.
                // Both read value.LocalValue after the IsDefault check, so either order gives the
                // same result.
                this.LockModeLocal = value.LocalValue;
                _lockMode = new PropertyWithDefault<Nullable<LockMode>, LockMode>(value.LocalValue, App.Configuration.LockMode);
            }
        }
        private PropertyWithDefault<Nullable<LockMode>, LockMode> _lockMode;

        /// <summary>
        /// Stored in the UnlockTime column as a nullable integer. No unit or range check is applied
        /// here.
        /// </summary>
        [DataMember]
        [Column("UnlockTime")]
        public Nullable<Int32> UnlockTimeLocal { get; set; }

        /// <summary>
        /// NotMapped keeps EF from treating the wrapper as a column, and JsonIgnore drops it from
        /// JSON. JSON therefore carries only UnlockTimeLocal, while DataContract output carries
        /// both. DataContract deserialization assigns this property through its setter, which
        /// rebuilds the wrapper against the receiving side's App.Configuration.
        /// </summary>
        [NotMapped]
        [JsonIgnore]
        [DataMember]
        public PropertyWithDefault<Nullable<Int32>, Int32> UnlockTime
        {
            get
            {
                // Trace: if UnlockTimeLocal is 7 at the first read, the cached wrapper is built
                // from 7 and App.Configuration.UnlockTime. If it is null, the wrapper is built
                // from null and the same configuration value.
                if (_unlockTime == null)
                    _unlockTime = new PropertyWithDefault<Nullable<Int32>, Int32>(this.UnlockTimeLocal, App.Configuration.UnlockTime);

                return _unlockTime;
            }
            set
            {
                // Example: a wrapper with LocalValue 12 and IsDefault false stores 12 in
                // UnlockTimeLocal. The same wrapper with IsDefault true stores null and leaves the
                // caller's wrapper with LocalValue null too.
                if (value.IsDefault)
                    value.LocalValue = null;

                _unlockTime = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.UnlockTime);
                this.UnlockTimeLocal = value.LocalValue;
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _unlockTime;

        /// <summary>
        /// Extended unlock time column. It pairs with UnlockTimeExtended below the same way
        /// UnlockTimeLocal pairs with UnlockTime, but against App.Configuration.UnlockTimeExtended.
        /// </summary>
        [DataMember]
        [Column("UnlockTimeExtended")]
        public Nullable<Int32> UnlockTimeExtendedLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> UnlockTimeExtended
        {
            get
            {
                if (_unlockTimeExtended == null)
                    _unlockTimeExtended = new PropertyWithDefault<Nullable<Int32>, Int32>(this.UnlockTimeExtendedLocal, App.Configuration.UnlockTimeExtended);

                return _unlockTimeExtended;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                _unlockTimeExtended = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.UnlockTimeExtended);
                this.UnlockTimeExtendedLocal = value.LocalValue;
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _unlockTimeExtended;

        /// <summary>
        /// Held-open detect time column. Its wrapper combines it with
        /// App.Configuration.DoorHeldOpenDetectTime and is excluded from EF mapping and JSON.
        /// </summary>
        [DataMember]
        [Column("DoorHeldOpenDetectTime")]
        public Nullable<Int32> DoorHeldOpenDetectTimeLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> DoorHeldOpenDetectTime
        {
            get
            {
                if (_doorHeldOpenDetectTime == null)
                    _doorHeldOpenDetectTime = new PropertyWithDefault<Nullable<Int32>, Int32>(this.DoorHeldOpenDetectTimeLocal, App.Configuration.DoorHeldOpenDetectTime);

                return _doorHeldOpenDetectTime;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                _doorHeldOpenDetectTime = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.DoorHeldOpenDetectTime);
                this.DoorHeldOpenDetectTimeLocal = value.LocalValue;
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _doorHeldOpenDetectTime;

        /// <summary>
        /// Extended held-open detect time column. The setter below writes this column before
        /// rebuilding the cache, the reverse of DoorHeldOpenDetectTime, with the same outcome.
        /// </summary>
        [DataMember]
        [Column("DoorHeldOpenDetectTimeExtended")]
        public Nullable<Int32> DoorHeldOpenDetectTimeExtendedLocal { get; set; }
        
        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> DoorHeldOpenDetectTimeExtended
        {
            get
            {
                if (_doorHeldOpenDetectTimeExtended == null)
                    _doorHeldOpenDetectTimeExtended = new PropertyWithDefault<Nullable<Int32>, Int32>(this.DoorHeldOpenDetectTimeExtendedLocal, App.Configuration.DoorHeldOpenDetectTimeExtended);

                return _doorHeldOpenDetectTimeExtended;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.DoorHeldOpenDetectTimeExtendedLocal = value.LocalValue;
                _doorHeldOpenDetectTimeExtended = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.DoorHeldOpenDetectTimeExtended);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _doorHeldOpenDetectTimeExtended;

        /// <summary>
        /// Nullable Boolean column FirstPersonIn. It can be true, false or null, and null is what
        /// assigning a wrapper whose IsDefault is true leaves.
        /// </summary>
        [DataMember]
        [Column("FirstPersonIn")]
        public Nullable<Boolean> FirstPersonInLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> FirstPersonIn
        {
            get
            {
                if (_firstPersonIn == null)
                    _firstPersonIn = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.FirstPersonInLocal, App.Configuration.FirstPersonIn);

                return _firstPersonIn;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                _firstPersonIn = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.FirstPersonIn);
                this.FirstPersonInLocal = value.LocalValue;
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _firstPersonIn;

        /// <summary>
        /// The plain Boolean settings from here on use initializers, not wrappers. Each holds its
        /// own value with no App.Configuration fallback and starts false on a constructed door.
        /// </summary>
        [DataMember]
        public bool EgressCancelsLockedState { get; set; } = false;
        [DataMember]
        public bool RequireDoorPositionForEgress { get; set; } = false;
        [DataMember]
        public bool EnableSinglePresentationToggle { get; set; } = false;       

        /// <summary>
        /// EnableLockedStateCancelTimer starts false. The timer, warning and LED values that follow
        /// are stored whether or not it is enabled.
        /// </summary>
        [DataMember]
        public bool EnableLockedStateCancelTimer { get; set; } = false;
        /// <summary>
        /// LockCancelTimerSeconds defaults to 180 and LockCancelWarningTimerSeconds to 150, a gap
        /// of 30. This class does not check how the two values relate.
        /// </summary>
        [DataMember]
        public int LockCancelTimerSeconds { get; set; } = 180;
        [DataMember]
        public int LockCancelWarningTimerSeconds { get; set; } = 150;
        /// <summary>
        /// The initial LED masks are Red for the lock-cancel warning and for locked notifications,
        /// and Green for unlocked notifications.
        /// </summary>
        [DataMember]
        public LEDColorMask LockCancelWarningColorMask { get; set; } = LEDColorMask.Red;
        /// <summary>
        /// The lock-cancel warning LED defaults to an on-time of 300 and a delay of 1. Neither
        /// value is range-checked here.
        /// </summary>
        [DataMember]
        public int LockCancelWarningLEDOnTimeMS { get; set; } = 300;
        [DataMember]
        public int LockCancelWarningLEDDelayMS { get; set; } = 1;

        /// <summary>
        /// Plain flag that starts false, with no configuration fallback.
        /// </summary>
        [DataMember]
        public bool ButtonResetsUnlockTimer { get; set; } = false;

        /// <summary>
        /// ButtonToggleEnabled column. Unlike ButtonResetsUnlockTimer above, this setting is
        /// wrapped together with App.Configuration.ButtonToggleEnabled.
        /// </summary>
        [DataMember]
        [Column("ButtonToggleEnabled")]
        public Nullable<Boolean> ButtonToggleEnabledLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> ButtonToggleEnabled {
            get
            {
                if (_buttonToggleEnabled == null)
                    _buttonToggleEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.ButtonToggleEnabledLocal, App.Configuration.ButtonToggleEnabled);

                return _buttonToggleEnabled;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.ButtonToggleEnabledLocal = value.LocalValue;
                _buttonToggleEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.ButtonToggleEnabled);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _buttonToggleEnabled;

        /// <summary>
        /// Every LED notification flag starts false. The color, delay and on-time values below are
        /// stored regardless of these flags.
        /// </summary>
        [DataMember]
        public bool EnableUnlockTimerExpirationWarning { get; set; } = false;
        [DataMember]
        public bool EnableInteriorLockedLEDNotification { get; set; } = false;
        [DataMember]
        public bool EnableExteriorLockedLEDNotification { get; set; } = false;
        [DataMember]
        public bool EnableInteriorUnlockedLEDNotification { get; set; } = false;
        [DataMember]
        public bool EnableExteriorUnlockedLEDNotification { get; set; } = false;
        [DataMember]
        public LEDColorMask UnlockedNotificationColorMask { get; set; } = LEDColorMask.Green;
        /// <summary>
        /// Unlocked and locked notifications both default to a delay of 3 seconds and an on-time of
        /// 300 ms, and differ only in their initial color.
        /// </summary>
        [DataMember]
        public int UnlockedNotificationDelaySeconds { get; set; } = 3;
        [DataMember]
        public int UnlockedNotificationOnTimeMS { get; set; } = 300;
        [DataMember]
        public LEDColorMask LockedNotificationColorMask { get; set; } = LEDColorMask.Red;
        [DataMember]
        public int LockedNotificationDelaySeconds { get; set; } = 3;
        [DataMember]
        public int LockedNotificationOnTimeMS { get; set; } = 300;

        /// <summary>
        /// Both override properties are nullable but start at 0, so a constructed door holds 0
        /// rather than null.
        /// </summary>
        [DataMember]
        public int? BleAdvertisementIntervalOverride { get; set; } = 0; //If non-zero, will override the AD interval for this door.  Possible values are 20,100,500,1000,2000 MS
        [DataMember]
        public int? CardDetectIntervalOverride { get; set; } = 0; //If non-zero will override the default time off for card detect.  Seconds

        /// <summary>
        /// EgressRelockDelay is nullable and starts at 0. EnableRelockAfterEgress is a nullable
        /// Boolean that starts false, so neither starts null on a constructed door.
        /// </summary>
        [DataMember]
        public int? EgressRelockDelay { get; set; } = 0; //If non-zero, in 0.1 second increments, will override the template and will start a timer after egress request and will re-lock the door when the timer completes.
        [DataMember]
        public bool? EnableRelockAfterEgress { get; set; } = false; //New Main Board Feature, this will NOT work with Wiegand+

        /// <summary>
        /// ButtonLockdownEnabled column, wrapped together with
        /// App.Configuration.ButtonLockdownEnabled below.
        /// </summary>
        [DataMember]
        [Column("ButtonLockdownEnabled")]
        public Nullable<Boolean> ButtonLockdownEnabledLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> ButtonLockdownEnabled
        {
            get
            {
                if (_buttonLockdownEnabled == null)
                    _buttonLockdownEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.ButtonLockdownEnabledLocal, App.Configuration.ButtonLockdownEnabled);

                return _buttonLockdownEnabled;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.ButtonLockdownEnabledLocal = value.LocalValue;
                _buttonLockdownEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.ButtonLockdownEnabled);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _buttonLockdownEnabled;

        /// <summary>
        /// ButtonCancelsLockdownEnabled column. Its wrapper reads
        /// App.Configuration.ButtonCancelsLockdownEnabled.
        /// </summary>
        [DataMember]
        [Column("ButtonCancelsLockdownEnabled")]
        public Nullable<Boolean> ButtonCancelsLockdownEnabledLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> ButtonCancelsLockdownEnabled
        {
            get
            {
                if (_buttonCancelsLockdownEnabled == null)
                    _buttonCancelsLockdownEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.ButtonCancelsLockdownEnabledLocal, App.Configuration.ButtonCancelsLockdownEnabled);

                return _buttonCancelsLockdownEnabled;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.ButtonCancelsLockdownEnabledLocal = value.LocalValue;
                _buttonCancelsLockdownEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.ButtonCancelsLockdownEnabled);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _buttonCancelsLockdownEnabled;

        /// <summary>
        /// LockdownRequiresHandle column, wrapped together with
        /// App.Configuration.LockdownRequiresHandle.
        /// </summary>
        [DataMember]
        [Column("LockdownRequiresHandle")]
        public Nullable<Boolean> LockdownRequiresHandleLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> LockdownRequiresHandle
        {
            get
            {
                if (_lockdownRequiresHandle == null)
                    _lockdownRequiresHandle = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.LockdownRequiresHandleLocal, App.Configuration.LockdownRequiresHandle);

                return _lockdownRequiresHandle;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.LockdownRequiresHandleLocal = value.LocalValue;
                _lockdownRequiresHandle = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.LockdownRequiresHandle);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _lockdownRequiresHandle;

        /// <summary>
        /// LockdownGestureTimer column, a nullable integer with no unit or range check here.
        /// </summary>
        [DataMember]
        [Column("LockdownGestureTimer")]
        public Nullable<Int32> LockdownGestureTimerLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> LockdownGestureTimer
        {
            get
            {
                if (_lockdownGestureTimer == null)
                    _lockdownGestureTimer = new PropertyWithDefault<Nullable<Int32>, Int32>(this.LockdownGestureTimerLocal, App.Configuration.LockdownGestureTimer);

                return _lockdownGestureTimer;
            } 
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.LockdownGestureTimerLocal = value.LocalValue;
                _lockdownGestureTimer = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.LockdownGestureTimer);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _lockdownGestureTimer;

        /// <summary>
        /// DeadboltEnablesLockdown column, wrapped together with
        /// App.Configuration.DeadboltEnablesLockdown.
        /// </summary>
        [DataMember]
        [Column("DeadboltEnablesLockdown")]
        public Nullable<Boolean> DeadboltEnablesLockdownLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> DeadboltEnablesLockdown
        {
            get
            {
                if (_deadboltEnablesLockdown == null)
                    _deadboltEnablesLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.DeadboltEnablesLockdownLocal, App.Configuration.DeadboltEnablesLockdown);

                return _deadboltEnablesLockdown;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.DeadboltEnablesLockdownLocal = value.LocalValue;
                _deadboltEnablesLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.DeadboltEnablesLockdown);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _deadboltEnablesLockdown;

        /// <summary>
        /// Marked NotMapped and given no Column attribute, so EF neither reads nor writes it. A
        /// door loaded from the database has null here, and the DeadboltCancelsLockdown wrapper is
        /// then built from null until a value is assigned in memory.
        /// </summary>
        [DataMember]
        [NotMapped]
        public bool? DeadboltCancelsLockdownLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> DeadboltCancelsLockdown
        {
            get
            {
                if (_deadboltCancelsLockdown == null)
                    _deadboltCancelsLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.DeadboltCancelsLockdownLocal, App.Configuration.DeadboltCancelsLockdown);

                return _deadboltCancelsLockdown;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.DeadboltCancelsLockdownLocal = value.LocalValue;
                _deadboltCancelsLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.DeadboltCancelsLockdown);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _deadboltCancelsLockdown;

        /// <summary>
        /// EnableNocAudits column, wrapped together with App.Configuration.EnableNocAudits.
        /// </summary>
        [DataMember]
        [Column("EnableNocAudits")]
        public Nullable<Boolean> EnableNocAuditsLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> EnableNocAudits {
            get
            {
                if (_enableNocAudits == null)
                    _enableNocAudits = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.EnableNocAuditsLocal, App.Configuration.EnableNocAudits);

                return _enableNocAudits;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.EnableNocAuditsLocal = value.LocalValue;
                _enableNocAudits = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.EnableNocAudits);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _enableNocAudits;

        /// <summary>
        /// The three battery settings, BatteryFailureThreshold, BatteryLowPercent and
        /// BatteryCriticalPercent, are separate nullable integer columns. This class does not order
        /// them against each other or bound them to 0–100.
        /// </summary>
        [DataMember]
        [Column("BatteryFailureThreshold")]
        public Nullable<Int32> BatteryFailureThresholdLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> BatteryFailureThreshold
        {
            get
            {
                if (_batteryFailureThreshold == null)
                    _batteryFailureThreshold = new PropertyWithDefault<Nullable<Int32>, Int32>(this.BatteryFailureThresholdLocal, App.Configuration.BatteryFailureThreshold);

                return _batteryFailureThreshold;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.BatteryFailureThresholdLocal = value.LocalValue;
                _batteryFailureThreshold = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.BatteryFailureThreshold);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _batteryFailureThreshold;

        /// <summary>
        /// BatteryLowPercent column. Its wrapper reads App.Configuration.BatteryLowPercent.
        /// </summary>
        [DataMember]
        [Column("BatteryLowPercent")]
        public Nullable<Int32> BatteryLowPercentLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> BatteryLowPercent
        {
            get
            {
                if (_batteryLowPercent == null)
                    _batteryLowPercent = new PropertyWithDefault<Nullable<Int32>, Int32>(this.BatteryLowPercentLocal, App.Configuration.BatteryLowPercent);

                return _batteryLowPercent;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.BatteryLowPercentLocal = value.LocalValue;
                _batteryLowPercent = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.BatteryLowPercent);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _batteryLowPercent;

        /// <summary>
        /// Plain backing field; the property adds no logic. The constructor sets it to
        /// HardwareVariant.None.
        /// </summary>
        HardwareVariant _hardwareVariant;

        /// <summary>
        /// Explicit-field property with no extra logic and no configuration fallback. The
        /// constructor sets HardwareVariant.None.
        /// </summary>
        [DataMember]
        public HardwareVariant HardwareVariant
        {
            get { return _hardwareVariant; }
            set { _hardwareVariant = value; }
        }

        /// <summary>
        /// EnableDPS has no initializer, so it is false on a constructed door. It is separate from
        /// the wrapped DoorPositionSwitchOption below.
        /// </summary>
        [DataMember]
        public bool EnableDPS { get; set; }

        /// <summary>
        /// BatteryCriticalPercent column, wrapped together with
        /// App.Configuration.BatteryCriticalPercent.
        /// </summary>
        [DataMember]
        [Column("BatteryCriticalPercent")]
        public Nullable<Int32> BatteryCriticalPercentLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> BatteryCriticalPercent
        {
            get
            {
                if (_batteryCriticalPercent == null)
                    _batteryCriticalPercent = new PropertyWithDefault<Nullable<Int32>, Int32>(this.BatteryCriticalPercentLocal, App.Configuration.BatteryCriticalPercent);

                return _batteryCriticalPercent;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.BatteryCriticalPercentLocal = value.LocalValue;
                _batteryCriticalPercent = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.BatteryCriticalPercent);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _batteryCriticalPercent;

       

        /// <summary>
        /// The RelayOption, DoorPositionSwitchOption and RequestToExitOption wrappers carry
        /// DataMember without NotMapped or JsonIgnore. Both serializers therefore emit them, and
        /// each serialization runs their getters.
        /// </summary>
        [DataMember]
        [Column("RelayOption")]
        public Nullable<Relay_Options> RelayOptionLocal { get; set; }

        [DataMember]
        public PropertyWithDefault<Nullable<Relay_Options>, Relay_Options> RelayOption
        {
            get
            {
                if (_relayOption == null)
                    _relayOption = new PropertyWithDefault<Nullable<Relay_Options>, Relay_Options>(this.RelayOptionLocal, App.Configuration.RelayOption);

                return _relayOption;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.RelayOptionLocal = value.LocalValue;
                _relayOption = new PropertyWithDefault<Nullable<Relay_Options>, Relay_Options>(value.LocalValue, App.Configuration.RelayOption);
            }
        }
        private PropertyWithDefault<Nullable<Relay_Options>, Relay_Options> _relayOption;

        /// <summary>
        /// DoorPositionSwitchOption column, holding a nullable DPS_Options value.
        /// </summary>
        [DataMember]
        [Column("DoorPositionSwitchOption")]
        public Nullable<DPS_Options> DoorPositionSwitchOptionLocal { get; set; }

        [DataMember]
        public PropertyWithDefault<Nullable<DPS_Options>, DPS_Options> DoorPositionSwitchOption
        {
            get
            {
                if (_doorPositionSwitchOption == null)
                    _doorPositionSwitchOption = new PropertyWithDefault<Nullable<DPS_Options>, DPS_Options>(this.DoorPositionSwitchOptionLocal, App.Configuration.DoorPositionSwitchOption);

                return _doorPositionSwitchOption;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.DoorPositionSwitchOptionLocal = value.LocalValue;
                _doorPositionSwitchOption = new PropertyWithDefault<Nullable<DPS_Options>, DPS_Options>(value.LocalValue, App.Configuration.DoorPositionSwitchOption);
            }
        }
        private PropertyWithDefault<Nullable<DPS_Options>, DPS_Options> _doorPositionSwitchOption;

        /// <summary>
        /// RequestToExitOption column, holding a nullable REX_Options value.
        /// </summary>
        [DataMember]
        [Column("RequestToExitOption")]
        public Nullable<REX_Options> RequestToExitOptionLocal { get; set; }

        [DataMember]
        public PropertyWithDefault<Nullable<REX_Options>, REX_Options> RequestToExitOption
        {
            get
            {
                if (_requestToExitOption == null)
                    _requestToExitOption = new PropertyWithDefault<Nullable<REX_Options>, REX_Options>(this.RequestToExitOptionLocal, App.Configuration.RequestToExitOption);

                return _requestToExitOption;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.RequestToExitOptionLocal = value.LocalValue;
                _requestToExitOption = new PropertyWithDefault<Nullable<REX_Options>, REX_Options>(value.LocalValue, App.Configuration.RequestToExitOption);
            }
        }
        private PropertyWithDefault<Nullable<REX_Options>, REX_Options> _requestToExitOption;

        /// <summary>
        /// The constructor seeds this column from App.Configuration.DoorHeldOpenAlarmSetting, so a
        /// constructed door stores a concrete value here, not null.
        /// </summary>
        [DataMember]
        [Column("DoorHeldOpenAlarmSetting")]
        public Nullable<DoorAlarmOptions> DoorHeldOpenAlarmSettingLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<DoorAlarmOptions>, DoorAlarmOptions> DoorHeldOpenAlarmSetting
        {
            get
            {
                // Because the constructor filled the column, the first wrapper build on a new door
                // sees that stored value rather than null.
                if (_doorHeldOpenAlarmSetting == null)
                    _doorHeldOpenAlarmSetting = new PropertyWithDefault< Nullable<DoorAlarmOptions>,DoorAlarmOptions>(this.DoorHeldOpenAlarmSettingLocal, App.Configuration.DoorHeldOpenAlarmSetting);

                return _doorHeldOpenAlarmSetting;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.DoorHeldOpenAlarmSettingLocal = value.LocalValue;
                _doorHeldOpenAlarmSetting = new PropertyWithDefault<Nullable<DoorAlarmOptions>, DoorAlarmOptions>(value.LocalValue, App.Configuration.DoorHeldOpenAlarmSetting);
            }
        }
        private PropertyWithDefault<Nullable<DoorAlarmOptions>, DoorAlarmOptions> _doorHeldOpenAlarmSetting;

        /// <summary>
        /// Also seeded by the constructor, from App.Configuration.DoorForcedOpenAlarmSetting, so it
        /// starts non-null on a constructed door.
        /// </summary>
        [DataMember]
        [Column("DoorForcedOpenAlarmSetting")]
        public Nullable<DoorAlarmOptions> DoorForcedOpenAlarmSettingLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<DoorAlarmOptions>, DoorAlarmOptions> DoorForcedOpenAlarmSetting
        {
            get
            {
                if (_doorForcedOpenAlarmSetting == null)
                    _doorForcedOpenAlarmSetting = new PropertyWithDefault<Nullable<DoorAlarmOptions>,DoorAlarmOptions>(this.DoorForcedOpenAlarmSettingLocal, App.Configuration.DoorForcedOpenAlarmSetting);

                return _doorForcedOpenAlarmSetting;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.DoorForcedOpenAlarmSettingLocal = value.LocalValue;
                _doorForcedOpenAlarmSetting = new PropertyWithDefault<Nullable<DoorAlarmOptions>, DoorAlarmOptions>(value.LocalValue, App.Configuration.DoorForcedOpenAlarmSetting);
            }
        }
        private PropertyWithDefault<Nullable<DoorAlarmOptions>, DoorAlarmOptions> _doorForcedOpenAlarmSetting;

        /// <summary>
        /// MotorEnabled column. MotorRuntimeOverride further down is a separate plain nullable
        /// integer without a wrapper.
        /// </summary>
        [DataMember]
        [Column("MotorEnabled")]
        public Nullable<bool> MotorEnabledLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> MotorEnabled
        {
            get
            {
                if (_motorEnabled == null)
                    _motorEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.MotorEnabledLocal, App.Configuration.MotorEnabled);

                return _motorEnabled;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.MotorEnabledLocal = value.LocalValue;
                _motorEnabled = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.MotorEnabled);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _motorEnabled;

        /// <summary>
        /// EncryptReaderCommunications column, wrapped together with
        /// App.Configuration.EncryptReaderCommunications.
        /// </summary>
        [DataMember]
        [Column("EncryptReaderCommunications")]
        public Nullable<Boolean> EncryptReaderCommunicationsLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> EncryptReaderCommunications
        {
            get
            {
                if (_encryptReaderCommunications == null)
                    _encryptReaderCommunications = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.EncryptReaderCommunicationsLocal, App.Configuration.EncryptReaderCommunications);

                return _encryptReaderCommunications;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.EncryptReaderCommunicationsLocal = value.LocalValue;
                _encryptReaderCommunications = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.EncryptReaderCommunications);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _encryptReaderCommunications;

        #endregion
        #region RELATIONSHIPS

        /// <summary>
        /// ControllerId is nullable, so a door can exist without a controller. It is indexed.
        /// </summary>
        [Index("IX_Doors_ControllerId")]
        [DataMember]
        public Nullable<Int32> ControllerId { get; set; }

        /// <summary>
        /// ForeignKey ties this navigation to ControllerId. Without DataMember, DataContract output
        /// carries only the id.
        /// </summary>
        [ForeignKey("ControllerId")]
        public Controller Controller { get; set; }

        [DataMember]
        public Nullable<Int32> CardOnlyTimeScheduleId { get; set; }

        /// <summary>
        /// Unlike UnlockTimeSchedule, this navigation is marked DataMember, so a loaded schedule is
        /// serialized with the door. It is not virtual, so EF does not lazy-load it through a
        /// proxy.
        /// </summary>
        [ForeignKey("CardOnlyTimeScheduleId")]
        [DataMember]
        public TimeSchedule CardOnlyTimeSchedule { get; set; }

        /// <summary>
        /// CalendarId is non-nullable, so EF treats the Calendar relationship as required.
        /// </summary>
        [DataMember]
        public Int32 CalendarId { get; set; }

        [ForeignKey("CalendarId")]
        public Calendar Calendar { get; set; }


        [DataMember]
        public Nullable<Int32> UnlockTimeScheduleId { get; set; }

        /// <summary>
        /// virtual allows EF lazy-loading proxies to load the schedule on first access. Without
        /// DataMember, the object stays out of DataContract output.
        /// </summary>
        [ForeignKey("UnlockTimeScheduleId")]
        public virtual TimeSchedule UnlockTimeSchedule { get; set; }

        [DataMember]
        public Nullable<Int32> ToggleEnableTimeScheduleId { get; set; }

        /// <summary>
        /// ToggleEnableTimeSchedule is both virtual and DataMember. Serializing a proxied door can
        /// therefore trigger a lazy load of this schedule.
        /// </summary>
        [ForeignKey("ToggleEnableTimeScheduleId")]
        [DataMember]
        public virtual TimeSchedule ToggleEnableTimeSchedule { get; set; }

        /// <summary>
        /// Indicates which door groups this door belongs to, each as a row in the DoorDoorGroups table
        /// </summary>
        [DataMember]
        public virtual ICollection<DoorGroup> AssignedDoorGroups
        {
            // Neither the field nor the constructor creates a collection, so a newly constructed
            // door returns null here until a caller or EF assigns one. Callers adding groups must
            // create it first.
            get { return _assignedDoorGroups; }
            set { _assignedDoorGroups = value; }
        }
        private ICollection<DoorGroup> _assignedDoorGroups;


        /// <summary>
        /// The FailCondition column. Its wrapper property is named FailureCondition, and that
        /// wrapper's cache field is _failConditionLocal.
        /// </summary>
        [DataMember]
        [Column("FailCondition")]
        public Nullable<FailureCondition> FailConditionLocal { get; set; }

        /// <summary>
        /// JsonIgnore without NotMapped: JSON carries only FailConditionLocal, while DataContract
        /// output carries both.
        /// </summary>
        [DataMember]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<FailureCondition>, FailureCondition> FailureCondition
        {
            get
            {
                // The field _failConditionLocal holds the cached wrapper, not the raw column
                // value, which lives in FailConditionLocal.
                if (_failConditionLocal == null)
                    _failConditionLocal = new PropertyWithDefault<Nullable<FailureCondition>, FailureCondition>(this.FailConditionLocal, App.Configuration.FailureCondition);

                return _failConditionLocal;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.FailConditionLocal = value.LocalValue;
                _failConditionLocal = new PropertyWithDefault<Nullable<FailureCondition>, FailureCondition>(value.LocalValue, App.Configuration.FailureCondition);
            }
        }
        private PropertyWithDefault<Nullable<FailureCondition>, FailureCondition> _failConditionLocal;

        [DataMember]
        [Column("AuditOverwritePolicy")]
        public Nullable<OverwritePolicy> AuditOverwritePolicyLocal { get; set; }

        /// <summary>
        /// AuditOverwritePolicy has the same attribute mix as FailureCondition: excluded from JSON
        /// but emitted by DataContract.
        /// </summary>
        [DataMember]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<OverwritePolicy>, OverwritePolicy> AuditOverwritePolicy
        {
            get
            {
                if (_auditOverwritePolicy == null)
                    _auditOverwritePolicy = new PropertyWithDefault<Nullable<OverwritePolicy>, OverwritePolicy>(this.AuditOverwritePolicyLocal, App.Configuration.AuditOverwritePolicy);

                return _auditOverwritePolicy;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.AuditOverwritePolicyLocal = value.LocalValue;
                _auditOverwritePolicy = new PropertyWithDefault<Nullable<OverwritePolicy>, OverwritePolicy>(value.LocalValue, App.Configuration.AuditOverwritePolicy);
            }
        }
        private PropertyWithDefault<Nullable<OverwritePolicy>, OverwritePolicy> _auditOverwritePolicy;

        /// <summary>
        /// The supervision resistor values are nullable integer columns. No unit or range is
        /// enforced here.
        /// </summary>
        [DataMember]
        [Column("SupervisionSeriesResistor")]
        public Nullable<Int32> SupervisionSeriesResistorLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> SupervisionSeriesResistor
        {
            get
            {
                if (_supervisionSeriesResistor == null)
                    _supervisionSeriesResistor = new PropertyWithDefault<Nullable<Int32>, Int32>(this.SupervisionSeriesResistorLocal, App.Configuration.SupervisionSeriesResistor);

                return _supervisionSeriesResistor;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.SupervisionSeriesResistorLocal = value.LocalValue;
                _supervisionSeriesResistor = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.SupervisionSeriesResistor);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _supervisionSeriesResistor;

        [DataMember]
        [Column("SupervisionParallelResistor")]
        public Nullable<Int32> SupervisionParallelResistorLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> SupervisionParallelResistor
        {
            get
            {
                if (_supervisionParallelResistor == null)
                    _supervisionParallelResistor = new PropertyWithDefault<Nullable<Int32>, Int32>(this.SupervisionParallelResistorLocal, App.Configuration.SupervisionParallelResistor);

                return _supervisionParallelResistor;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.SupervisionParallelResistorLocal = value.LocalValue;
                _supervisionParallelResistor = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.SupervisionParallelResistor);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _supervisionParallelResistor;

        /// <summary>
        /// ToggleMaxDelayTime and LockDownMinDelayTime are independent columns. This class neither
        /// compares them nor checks their units.
        /// </summary>
        [DataMember]
        [Column("ToggleMaxDelayTime")]
        public Nullable<Int32> ToggleMaxDelayTimeLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> ToggleMaxDelayTime
        {
            get
            {
                if (_toggleMaxDelayTime == null)
                    _toggleMaxDelayTime = new PropertyWithDefault<Nullable<Int32>, Int32>(this.ToggleMaxDelayTimeLocal, App.Configuration.ToggleMaxDelayTime);

                return _toggleMaxDelayTime;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.ToggleMaxDelayTimeLocal = value.LocalValue;
                _toggleMaxDelayTime = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.ToggleMaxDelayTime);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _toggleMaxDelayTime;

        [DataMember]
        [Column("LockDownMinDelayTime")]
        public Nullable<Int32> LockDownMinDelayTimeLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> LockDownMinDelayTime
        {
            get
            {
                if (_lockDownMinDelayTime == null)
                    _lockDownMinDelayTime = new PropertyWithDefault<Nullable<Int32>, Int32>(this.LockDownMinDelayTimeLocal, App.Configuration.LockDownMinDelayTime);

                return _lockDownMinDelayTime;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.LockDownMinDelayTimeLocal = value.LocalValue;
                _lockDownMinDelayTime = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.LockDownMinDelayTime);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _lockDownMinDelayTime;

        /// <summary>
        /// This column property has no DataMember, so DataContract output carries the
        /// EgressDisableLockdown wrapper but not this raw value.
        /// </summary>
        [Column("EgressDisableLockdown")]
        public Nullable<Boolean> EgressDisableLockdownLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> EgressDisableLockdown
        {
            get
            {
                if (_egressDisableLockdown == null)
                    _egressDisableLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.EgressDisableLockdownLocal, App.Configuration.EgressDisableLockdown);

                return _egressDisableLockdown;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.EgressDisableLockdownLocal = value.LocalValue;
                _egressDisableLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.EgressDisableLockdown);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _egressDisableLockdown;


        /// <summary>
        /// Like EgressDisableLockdownLocal, it has no DataMember, so only the
        /// PassThroughCancelsLockdown wrapper is part of the data contract.
        /// </summary>
        [Column("PassThroughCancelsLockdown")]
        public Nullable<Boolean> PassThroughCancelsLockdownLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> PassThroughCancelsLockdown
        {
            get
            {
                if (_passThroughCancelsLockdown == null)
                    _passThroughCancelsLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.PassThroughCancelsLockdownLocal, App.Configuration.PassThroughCancelsLockdown);

                return _passThroughCancelsLockdown;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.PassThroughCancelsLockdownLocal = value.LocalValue;
                _passThroughCancelsLockdown = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.PassThroughCancelsLockdown);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _passThroughCancelsLockdown;

        /// <summary>
        /// The interior LED lockdown on and off times are separate integer columns, each with its
        /// own configuration value.
        /// </summary>
        [DataMember]
        [Column("InteriorLEDLockdownTimeOn")]
        public Nullable<Int32> InteriorLEDLockdownTimeOnLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> InteriorLEDLockdownTimeOn
        {
            get
            {
                if (_interiorLEDLockdownTimeOn == null)
                    _interiorLEDLockdownTimeOn = new PropertyWithDefault<Nullable<Int32>, Int32>(this.InteriorLEDLockdownTimeOnLocal, App.Configuration.InteriorLEDLockdownTimeOn);

                return _interiorLEDLockdownTimeOn;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.InteriorLEDLockdownTimeOnLocal = value.LocalValue;
                _interiorLEDLockdownTimeOn = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.InteriorLEDLockdownTimeOn);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _interiorLEDLockdownTimeOn;

        [DataMember]
        [Column("InteriorLEDLockdownTimeOff")]
        public Nullable<Int32> InteriorLEDLockdownTimeOffLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> InteriorLEDLockdownTimeOff
        {
            get
            {
                if (_interiorLEDLockdownTimeOff == null)
                    _interiorLEDLockdownTimeOff = new PropertyWithDefault<Nullable<Int32>, Int32>(this.InteriorLEDLockdownTimeOffLocal, App.Configuration.InteriorLEDLockdownTimeOff);

                return _interiorLEDLockdownTimeOff;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.InteriorLEDLockdownTimeOffLocal = value.LocalValue;
                _interiorLEDLockdownTimeOff = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.InteriorLEDLockdownTimeOff);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _interiorLEDLockdownTimeOff;

        /// <summary>
        /// The exterior LED on-times for invalid and valid access are separate nullable integer
        /// columns, wrapped with matching configuration values.
        /// </summary>
        [DataMember]
        [Column("ExteriorLEDInvalidAccessOnTime")]
        public Nullable<Int32> ExteriorLEDInvalidAccessOnTimeLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> ExteriorLEDInvalidAccessOnTime
        {
            get
            {
                if (_exteriorLEDInvalidAccessOnTime == null)
                    _exteriorLEDInvalidAccessOnTime = new PropertyWithDefault<Nullable<Int32>, Int32>(this.ExteriorLEDInvalidAccessOnTimeLocal, App.Configuration.ExteriorLEDInvalidAccessOnTime);

                return _exteriorLEDInvalidAccessOnTime;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.ExteriorLEDInvalidAccessOnTimeLocal = value.LocalValue;
                _exteriorLEDInvalidAccessOnTime = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.ExteriorLEDInvalidAccessOnTime);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _exteriorLEDInvalidAccessOnTime;

        [DataMember]
        [Column("ExteriorLEDValidAccessOnTime")]
        public Nullable<Int32> ExteriorLEDValidAccessOnTimeLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Int32>, Int32> ExteriorLEDValidAccessOnTime
        {
            get
            {
                if (_exteriorLEDValidAccessOnTime == null)
                    _exteriorLEDValidAccessOnTime = new PropertyWithDefault<Nullable<Int32>, Int32>(this.ExteriorLEDValidAccessOnTimeLocal, App.Configuration.ExteriorLEDValidAccessOnTime);

                return _exteriorLEDValidAccessOnTime;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.ExteriorLEDValidAccessOnTimeLocal = value.LocalValue;
                _exteriorLEDValidAccessOnTime = new PropertyWithDefault<Nullable<Int32>, Int32>(value.LocalValue, App.Configuration.ExteriorLEDValidAccessOnTime);
            }
        }
        private PropertyWithDefault<Nullable<Int32>, Int32> _exteriorLEDValidAccessOnTime;

        /// <summary>
        /// No DataMember here, so DataContract output holds BeepWithProgramming only through its
        /// wrapper.
        /// </summary>
        [Column("BeepWithProgramming")]
        public Nullable<Boolean> BeepWithProgrammingLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> BeepWithProgramming
        {
            get
            {
                if (_beepWithProgramming == null)
                    _beepWithProgramming = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.BeepWithProgrammingLocal, App.Configuration.BeepWithProgramming);

                return _beepWithProgramming;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.BeepWithProgrammingLocal = value.LocalValue;
                _beepWithProgramming = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.BeepWithProgramming);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _beepWithProgramming;

        /// <summary>
        /// Unlike the neighbouring BeepWithProgramming and BeepWhenAccessDenied columns, this one
        /// carries DataMember, so its raw value appears in DataContract output.
        /// </summary>
        [DataMember]
        [Column("BeepWhenAccessGranted")]
        public Nullable<Boolean> BeepWhenAccessGrantedLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> BeepWhenAccessGranted
        {
            get
            {
                if (_beepWhenAccessGranted == null)
                    _beepWhenAccessGranted = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.BeepWhenAccessGrantedLocal, App.Configuration.BeepWhenAccessGranted);

                return _beepWhenAccessGranted;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.BeepWhenAccessGrantedLocal = value.LocalValue;
                _beepWhenAccessGranted = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.BeepWhenAccessGranted);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _beepWhenAccessGranted;

        [Column("BeepWhenAccessDenied")]
        public Nullable<Boolean> BeepWhenAccessDeniedLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> BeepWhenAccessDenied
        {
            get
            {
                if (_beepWhenAccessDenied == null)
                    _beepWhenAccessDenied = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.BeepWhenAccessDeniedLocal, App.Configuration.BeepWhenAccessDenied);

                return _beepWhenAccessDenied;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.BeepWhenAccessDeniedLocal = value.LocalValue;
                _beepWhenAccessDenied = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.BeepWhenAccessDenied);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _beepWhenAccessDenied;

        /// <summary>
        /// This column, and each of the Record... columns after it, lacks DataMember, so only the
        /// wrappers represent them in DataContract output.
        /// </summary>
        [Column("RecordValidAccessAttempts")]
        public Nullable<Boolean> RecordValidAccessAttemptsLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> RecordValidAccessAttempts
        {
            get
            {
                if (_recordValidAccessAttempts == null)
                    _recordValidAccessAttempts = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.RecordValidAccessAttemptsLocal, App.Configuration.RecordValidAccessAttempts);

                return _recordValidAccessAttempts;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.RecordValidAccessAttemptsLocal = value.LocalValue;
                _recordValidAccessAttempts = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.RecordValidAccessAttempts);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _recordValidAccessAttempts;

        [Column("RecordInvalidAccessAttempts")]
        public Nullable<Boolean> RecordInvalidAccessAttemptsLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> RecordInvalidAccessAttempts
        {
            get
            {
                if (_recordInvalidAccessAttempts == null)
                    _recordInvalidAccessAttempts = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.RecordInvalidAccessAttemptsLocal, App.Configuration.RecordInvalidAccessAttempts);

                return _recordInvalidAccessAttempts;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.RecordInvalidAccessAttemptsLocal = value.LocalValue;
                _recordInvalidAccessAttempts = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.RecordInvalidAccessAttempts);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _recordInvalidAccessAttempts;

        [Column("RecordContactPoints")]
        public Nullable<Boolean> RecordContactPointsLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> RecordContactPoints
        {
            get
            {
                if (_recordContactPoints == null)
                    _recordContactPoints = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.RecordContactPointsLocal, App.Configuration.RecordContactPoints);

                return _recordContactPoints;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.RecordContactPointsLocal = value.LocalValue;
                _recordContactPoints = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.RecordContactPoints);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _recordContactPoints;

        [Column("RecordLockEvents")]
        public Nullable<Boolean> RecordLockEventsLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> RecordLockEvents
        {
            get
            {
                if (_recordLockEvents == null)
                    _recordLockEvents = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.RecordLockEventsLocal, App.Configuration.RecordLockEvents);

                return _recordLockEvents;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.RecordLockEventsLocal = value.LocalValue;
                _recordLockEvents = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.RecordLockEvents);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _recordLockEvents;

        [Column("RecordCommunications")]
        public Nullable<Boolean> RecordCommunicationsLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> RecordCommunications
        {
            get
            {
                if (_recordCommunications == null)
                    _recordCommunications = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.RecordCommunicationsLocal, App.Configuration.RecordCommunications);

                return _recordCommunications;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.RecordCommunicationsLocal = value.LocalValue;
                _recordCommunications = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.RecordCommunications);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _recordCommunications;

        /// <summary>
        /// Plain enum with no wrapper. The constructor sets it to DoorState.Unlock.
        /// </summary>
        [DataMember]
        public DoorState DefaultDoorState { get; set; }

       
        /// <summary>
        /// BatteryLastChanged and InstallationDate get construction time from the constructor, and
        /// this class never changes them afterwards.
        /// </summary>
        [DataMember]
        public DateTime BatteryLastChanged { get; set; }

        [DataMember]
        public DateTime InstallationDate { get; set; }

        /// <summary>
        /// As with AssignedDoorGroups, the backing field starts null on a constructed door. It is
        /// virtual so EF can lazy-load it, and DataMember so a loaded collection is serialized with
        /// the door.
        /// </summary>
        [DataMember]
        public virtual ICollection<CredentialDoorPrivilege> AssignedCredentialDoorPrivileges
        {
            get { return _assignedCredentialDoorPrivileges; }
            set { _assignedCredentialDoorPrivileges = value; }
        }
        private ICollection<CredentialDoorPrivilege> _assignedCredentialDoorPrivileges;

        /// <summary>
        /// DoorKeys has no DataMember, so keys stay out of DataContract output. It too starts null
        /// until assigned or loaded.
        /// </summary>
        public virtual ICollection<DoorKey> DoorKeys
        {
            get { return _doorKeys; }
            set { _doorKeys = value; }
        }
        private ICollection<DoorKey> _doorKeys;

        /// <summary>
        /// No initializer and no constructor assignment, so it is 0 until set.
        /// </summary>
        [DataMember]
        public int ControllerOrder { get; set; }  //set to controller count for new ones, drag and drop to reorder on screen and update db
        #endregion


        /// <summary>
        /// These properties are SW 8.57
        /// </summary>

        [DataMember]
        [Column("EnableBridgeAutoAuditPull")]
        [NotMapped]
        public Nullable<bool> EnableBridgeAutoAuditPullLocal { get; set; }
        /// <summary>
        /// NotMapped makes EF ignore this property despite the Column attribute, so it is null
        /// after a database load. EnableBridgeAutoAuditPullLocal above has the same attribute mix.
        /// </summary>
        [DataMember]

        [Column("BridgeAutoAuditPullScheduleId")]
        [NotMapped]
        public Nullable<int> BridgeAutoAuditPullScheduleId { get; set; }

        /// <summary>
        /// Plain nullable integer column without a wrapper. Null stays null, with no configuration
        /// fallback.
        /// </summary>
        [DataMember]
        [Column("MotorRuntimeOverride")]
        public Nullable<int> MotorRuntimeOverride { get; set; }

        #region Lockdown on the Main Board
        /// <summary>
        /// EnableInteriorLockdownLEDNotification column, wrapped together with
        /// App.Configuration.EnableInteriorLockdownLEDNotification in the same pattern as the
        /// earlier settings.
        /// </summary>
        [DataMember]
        [Column("EnableInteriorLockdownLEDNotification")]
        public Nullable<Boolean> EnableInteriorLockdownLEDNotificationLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> EnableInteriorLockdownLEDNotification
        {
            get
            {
                if (_enableInteriorLockdownLEDNotification == null)
                    _enableInteriorLockdownLEDNotification = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.EnableInteriorLockdownLEDNotificationLocal, App.Configuration.EnableInteriorLockdownLEDNotification);

                return _enableInteriorLockdownLEDNotification;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.EnableInteriorLockdownLEDNotificationLocal = value.LocalValue;
                _enableInteriorLockdownLEDNotification = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.EnableInteriorLockdownLEDNotification);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _enableInteriorLockdownLEDNotification;

        /// <summary>
        /// EnableExteriorLockdownLEDNotification column. Its wrapper reads
        /// App.Configuration.EnableExteriorLockdownLEDNotification.
        /// </summary>
        [DataMember]
        [Column("EnableExteriorLockdownLEDNotification")]
        public Nullable<Boolean> EnableExteriorLockdownLEDNotificationLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<Boolean>, Boolean> EnableExteriorLockdownLEDNotification
        {
            get
            {
                if (_enableExteriorLockdownLEDNotification == null)
                    _enableExteriorLockdownLEDNotification = new PropertyWithDefault<Nullable<Boolean>, Boolean>(this.EnableExteriorLockdownLEDNotificationLocal, App.Configuration.EnableExteriorLockdownLEDNotification);

                return _enableExteriorLockdownLEDNotification;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.EnableExteriorLockdownLEDNotificationLocal = value.LocalValue;
                _enableExteriorLockdownLEDNotification = new PropertyWithDefault<Nullable<Boolean>, Boolean>(value.LocalValue, App.Configuration.EnableExteriorLockdownLEDNotification);
            }
        }
        private PropertyWithDefault<Nullable<Boolean>, Boolean> _enableExteriorLockdownLEDNotification;

        /// <summary>
        /// Unlike the earlier plain LED masks that start at Red or Green, this lockdown mask is
        /// nullable and wrapped, so a constructed door stores null here.
        /// </summary>
        [DataMember]
        [Column("LockdownNotificationColorMask")]
        public Nullable<LEDColorMask> LockdownNotificationColorMaskLocal { get; set; }

        [DataMember]
        [NotMapped]
        [JsonIgnore]
        public PropertyWithDefault<Nullable<LEDColorMask>, LEDColorMask> LockdownNotificationColorMask
        {
            get
            {
                if (_lockdownNotificationColorMask == null)
                    _lockdownNotificationColorMask = new PropertyWithDefault<Nullable<LEDColorMask>, LEDColorMask>(this.LockdownNotificationColorMaskLocal, App.Configuration.LockdownNotificationColorMask);

                return _lockdownNotificationColorMask;
            }
            set
            {
                if (value.IsDefault)
                    value.LocalValue = null;

                this.LockdownNotificationColorMaskLocal = value.LocalValue;
                _lockdownNotificationColorMask = new PropertyWithDefault<Nullable<LEDColorMask>, LEDColorMask>(value.LocalValue, App.Configuration.LockdownNotificationColorMask);
            }
        }
        private PropertyWithDefault<Nullable<LEDColorMask>, LEDColorMask> _lockdownNotificationColorMask;
        #endregion //End 8.57 properties

        #region 8.58 Properties
        /// <summary>
        /// Nullable enum with no wrapper. A stored null stays null, and nothing in this class
        /// substitutes a configured theme.
        /// </summary>
        [DataMember]
        public Nullable<LockAudioTheme> LockAudioTheme { get; set; }

        /// <summary>
        /// The id carries DataMember but the navigation below does not, so only
        /// LedNotificationScheduleId is serialized.
        /// </summary>
        [DataMember]
        public Nullable<int> LedNotificationScheduleId { get; set; }
        /// <summary>
        /// virtual lets EF lazy-load the schedule. It has no ForeignKey attribute, unlike the other
        /// schedule navigations.
        /// </summary>
        public virtual TimeSchedule LedNotificationSchedule { get; set; }
        #endregion 8.58 Properies

        #region 8.6 Properties

        /// <summary>
        /// virtual and without DataMember: EF can lazy-load it, and DataContract output leaves it
        /// out.
        /// </summary>
        public virtual DoorExtendedProperties DoorExtendedProperties { get; set; }
        #endregion 8.6 Properties

        #region 8.61 Properties
        /// <summary>
        /// The "" initializer runs only when a constructor runs. A DataContract-deserialized door
        /// skips it, and the getter's null check covers that case.
        /// </summary>
        private string _appliedDoorTemplateId = "";

        [DataMember]
        public string AppliedDoorTemplateId
        {
            // Reads never return null: a null field yields "".
            get => _appliedDoorTemplateId ?? "";
            // A null assignment is stored as "". For example, setting AppliedDoorTemplateId to
            // null leaves the field "" and later reads return "".
            set => _appliedDoorTemplateId = value ?? "";
        }
        #endregion 8.61 Properties

    }
}

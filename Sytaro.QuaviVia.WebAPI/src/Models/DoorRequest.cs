/*
 * Carries a door's configuration in an API request, extending DoorBase with lock timing,
 * schedules, calendar, lockdown, audit, battery, button and reader settings, and the assigned
 * controller. Every added property is nullable, so any field the client leaves out of the JSON
 * deserializes as null rather than as zero or false. The option enums are read and written by
 * member name through StringEnumConverter.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Enums;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public class DoorRequest : DoorBase
    {
        /// <summary>
        /// These timing values are plain nullable ints; this model places no range or unit
        /// constraint on them.
        /// </summary>
        [DataMember] public int? UnlockTime { get; set; }
        [DataMember] public int? UnlockTimeExtended { get; set; }
        [DataMember] public int? DoorHeldOpenDetectTime { get; set; }
        [DataMember] public int? DoorHeldOpenDetectTimeExtended { get; set; }
        [DataMember] public bool? FirstPersonIn { get; set; }
        [DataMember] public int? CalendarId { get; set; }
        [DataMember] public int? UnlockTimeScheduleId { get; set; }
        [DataMember] public int? ToggleEnableTimeScheduleId { get; set; }
        [DataMember] public int? CardOnlyTimeScheduleId { get; set; }
        [DataMember] public int? ToggleMaxDelayTimeLocal { get; set; }
        [DataMember] public int? LockDownMinDelayTime { get; set; }
        [DataMember] public bool? EgressDisableLockdown { get; set; }
        [DataMember] public bool? PassThroughCancelsLockdown { get; set; }
        [DataMember] public bool? RecordValidAccessAttempts { get; set; }
        [DataMember] public bool? RecordInvalidAccessAttempts { get; set; }
        [DataMember] public bool? EnableNocAudits { get; set; }
        [DataMember] public int? BatteryFailureThreshold { get; set; }
        [DataMember] public int? BatteryLowPercent { get; set; }
        [DataMember] public int? BatteryCriticalPercent { get; set; }
        [DataMember] public bool? ButtonToggleEnabled { get; set; }
        [DataMember] public bool? ButtonLockdownEnabled { get; set; }
        [DataMember] public bool? LockdownRequiresHandle { get; set; }
        [DataMember] public int? LockdownGestureTimer { get; set; }
        [DataMember] public bool? DeadboltEnablesLockdown { get; set; }

        /// <summary>
        /// The five option properties are nullable enums, so an absent or null value stays null
        /// instead of becoming the enum's zero member.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public Relay_Options? RelayOption { get; set; }

        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public DPS_Options? DoorPositionSwitchOption { get; set; }

        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public REX_Options? RequestToExitOption { get; set; }

        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public DoorAlarmOptions? DoorHeldOpenAlarmSetting { get; set; }

        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public DoorAlarmOptions? DoorForcedOpenAlarmSetting { get; set; }

        [DataMember] public bool? EncryptReaderCommunications { get; set; }
        /// <summary>
        /// Nullable like the rest, so a request without it carries null rather than controller id
        /// 0.
        /// </summary>
        [DataMember] public int? ControllerId { get; set; }
    }
}

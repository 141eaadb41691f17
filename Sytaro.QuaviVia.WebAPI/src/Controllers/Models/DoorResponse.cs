/*
 * Turns a stored Door entity into the door shape sent by the web service. DoorResponse adds the
 * per-door settings and device status to the fields it inherits from DoorBase, and ToResponse
 * fills every one of them in a single object initializer. Before that initializer runs, ToResponse
 * recomputes the door's extended properties, so the update flag, battery, firmware and bundle
 * fields reflect fresh computed state. Enum settings are written as their names rather than
 * numbers through StringEnumConverter, and missing entity values are replaced with fixed defaults.
 * The initializer also sets the inherited fields, such as DoorId, Name, LockMode and TimeZone.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers.Util;
using Sytaro.Core.Enums;
using Sytaro.QuaviVia.WebAPI.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    /// <summary>
    /// Door settings returned by the web service. Most per-door settings are read from each entity
    /// property's computed value, so the response carries the effective setting rather than a raw
    /// stored one.
    /// </summary>
    public class DoorResponse : DoorBase
    {
        /// <summary>
        /// Declared nullable, unlike the other timing fields, so it can carry no value in the
        /// response; it is filled from the entity's UnlockTime computed value.
        /// </summary>
        [DataMember]
        public int? UnlockTime { get; set; }

        /// <summary>
        /// Filled from the computed value of the matching entity property, like most settings
        /// below, so it reports the effective setting.
        /// </summary>
        [DataMember]
        public int UnlockTimeExtended { get; set; }

        [DataMember]
        public int DoorHeldOpenDetectTime { get; set; }

        [DataMember]
        public int DoorHeldOpenDetectTimeExtended { get; set; }

        [DataMember]
        public bool FirstPersonIn { get; set; }

        /// <summary>
        /// Copied from the entity as stored, with no computed value and no default, unlike most
        /// neighbouring settings.
        /// </summary>
        [DataMember]
        public int CalendarId { get; set; }

        /// <summary>
        /// ToResponse substitutes schedule 1 for an absent entity value, so a stored schedule 1 and
        /// a missing one look the same to clients; the same holds for the next two schedule ids.
        /// </summary>
        [DataMember]
        public int UnlockTimeScheduleId { get; set; }

        [DataMember]
        public int ToggleEnableTimeScheduleId { get; set; }

        [DataMember]
        public int CardOnlyTimeScheduleId { get; set; }

        [DataMember]
        public int ToggleMaxDelayTime { get; set; }

        [DataMember]
        public int LockDownMinDelayTime { get; set; }

        [DataMember]
        public bool EgressDisableLockdown { get; set; }

        [DataMember]
        public bool PassThroughCancelsLockdown { get; set; }

        [DataMember]
        public bool RecordValidAccessAttempts { get; set; }

        [DataMember]
        public bool RecordInvalidAccessAttempts { get; set; }

        [DataMember]
        public bool EnableNocAudits { get; set; }

        [DataMember]
        public int BatteryFailureThreshold { get; set; }

        [DataMember]
        public int BatteryLowPercent { get; set; }

        [DataMember]
        public int BatteryCriticalPercent { get; set; }

        [DataMember]
        public bool ButtonToggleEnabled { get; set; }

        [DataMember]
        public bool ButtonLockdownEnabled { get; set; }

        [DataMember]
        public bool LockdownRequiresHandle { get; set; }

        [DataMember]
        public int LockdownGestureTimer { get; set; }

        [DataMember]
        public bool DeadboltEnablesLockdown { get; set; }

        /// <summary>
        /// StringEnumConverter makes Json.NET write the enum member name, for example a name string
        /// instead of its numeric value; the following enum fields use the same converter.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public Relay_Options RelayOption { get; set; }

        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public DPS_Options DoorPositionSwitchOption { get; set; }

        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public REX_Options RequestToExitOption { get; set; }

        [DataMember]
        [JsonConverter(typeof (StringEnumConverter))]
        public DoorAlarmOptions DoorHeldOpenAlarmSetting { get; set; }

        [DataMember]
        [JsonConverter(typeof (StringEnumConverter))]
        public DoorAlarmOptions DoorForcedOpenAlarmSetting { get; set; }

        [DataMember]
        public bool EncryptReaderCommunications { get; set; }

        /// <summary>
        /// Nullable and copied straight from the entity rather than from a computed value, so a
        /// door without a type serializes as null.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(StringEnumConverter))]
        public DoorType? DoorType { get; set; }

        /// <summary>
        /// A value of 0 means either a stored 0 or an entity with no controller id, since
        /// ToResponse maps a missing id to 0.
        /// </summary>
        [DataMember]
        public int ControllerId { get; set; }

        /// <summary>
        /// Copied as stored, so deleted doors are still returned with this flag set rather than
        /// being filtered here.
        /// </summary>
        [DataMember]
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// This timestamp and the next two are copied unchanged from the entity, with no time zone
        /// conversion.
        /// </summary>
        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        public DateTime LastUpdateDateTime { get; set; }

        /// <summary>
        /// Taken from the extended properties' HasUpdates after UpdateComputed has run, and false
        /// when the door has no extended properties.
        /// </summary>
        [DataMember]
        public bool UpdateRequired { get; set; }

        /// <summary>
        /// Has no DataMember attribute, unlike its neighbours, so a DataContract-based serializer
        /// would leave it out while Json.NET still writes it.
        /// </summary>
        public IEnumerable<string> BluetoothAddresses { get; set; }

        /// <summary>
        /// Zero when the door has no extended properties, so zero cannot be told apart from a real
        /// bundle version of 0.
        /// </summary>
        [DataMember]
        public int LockBundleVersion { get; set; }

        /// <summary>
        /// Declared nullable, but ToResponse never assigns null: a missing value becomes
        /// 1970-01-01, so clients must treat that date as never.
        /// </summary>
        [DataMember]
        public DateTime? LastLockBundleDateTime { get; set; }

        /// <summary>
        /// Zero when the door has no extended properties, which reads the same as a fully drained
        /// battery.
        /// </summary>
        [DataMember]
        public int BatteryPowerRemaining { get; set; }

        /// <summary>
        /// Filled from the extended properties' LockFirmwareVersion, not from a property of the
        /// same name; null when absent.
        /// </summary>
        [DataMember]
        public string InteriorFirmwareVersion { get; set; }

        /// <summary>
        /// Null both when the door has no extended properties and when the stored version is null.
        /// </summary>
        [DataMember]
        public string ExteriorFirmwareVersion { get; set; }

        /// <summary>
        /// Like LastLockBundleDateTime, never null after ToResponse: an absent update time becomes
        /// 1970-01-01.
        /// </summary>
        [DataMember]
        public DateTime? BatteryStatusLastUpdated { get; set; }
    }

    /// <summary>
    /// Converts a Door entity into its DoorResponse, filling defaults where the entity has no
    /// value.
    /// </summary>
    public static class DoorEntityExtension
    {
        /// <summary>
        /// Returns null for a null entity. Mutates the entity's extended properties by recomputing
        /// them before they are read.
        /// </summary>
        public static DoorResponse ToResponse(this Door doorEntity)
        {
            // Checked first because every later step, including the UpdateComputed call,
            // dereferences the entity.
            if(doorEntity == null)
            {
                // A null door maps to a null response rather than an exception, so callers must
                // handle null themselves.
                return null;
            }

            //IqProWebAPI-162 update extended properties computed values
            if(doorEntity.DoorExtendedProperties != null)
            {
                // Must run before the object initializer below, because UpdateRequired and the
                // battery and firmware fields are read from these extended properties.
                doorEntity.DoorExtendedProperties.UpdateComputed();
            }

            // Missing schedule ids default to 1 and a missing controller to 0. Absent extended
            // properties give an empty address list, zero battery and bundle version, null
            // firmware versions, and epoch timestamps.
            return new DoorResponse
                               {
                                   DoorId = doorEntity.DoorId,
                                   ExternalId = doorEntity.ExternalId,
                                   MinimumValidationDate = doorEntity.MinimumValidationDate,
                                   Name = doorEntity.Name,
                                   LocationId = doorEntity.LocationId,
                                   TimeZone = doorEntity.TimeZone.ComputedValue,
                                   Notes = doorEntity.Notes,
                                   LockNumber = doorEntity.LockNumber,
                                   DoorType = doorEntity.DoorType,
                                   LockType = doorEntity.LockType,
                                   LockMode = doorEntity.LockMode.ComputedValue,
                                   UnlockTime = doorEntity.UnlockTime.ComputedValue,
                                   UnlockTimeExtended = doorEntity.UnlockTimeExtended.ComputedValue,
                                   DoorHeldOpenDetectTime = doorEntity.DoorHeldOpenDetectTime.ComputedValue,
                                   DoorHeldOpenDetectTimeExtended = doorEntity.DoorHeldOpenDetectTimeExtended.ComputedValue,
                                   FirstPersonIn = doorEntity.FirstPersonIn.ComputedValue,
                                   CalendarId = doorEntity.CalendarId,
                                   UnlockTimeScheduleId = doorEntity.UnlockTimeScheduleId ?? 1,
                                   ToggleEnableTimeScheduleId = doorEntity.ToggleEnableTimeScheduleId ?? 1,
                                   CardOnlyTimeScheduleId = doorEntity.CardOnlyTimeScheduleId ?? 1,
                                   BatteryLastChanged = doorEntity.BatteryLastChanged,
                                   InstallationDate = doorEntity.InstallationDate,
                                   ToggleMaxDelayTime = doorEntity.ToggleMaxDelayTime.ComputedValue,
                                   LockDownMinDelayTime = doorEntity.LockDownMinDelayTime.ComputedValue,
                                   EgressDisableLockdown = doorEntity.EgressDisableLockdown.ComputedValue,
                                   PassThroughCancelsLockdown = doorEntity.PassThroughCancelsLockdown.ComputedValue,
                                   RecordValidAccessAttempts = doorEntity.RecordValidAccessAttempts.ComputedValue,
                                   RecordInvalidAccessAttempts = doorEntity.RecordInvalidAccessAttempts.ComputedValue,
                                   EnableNocAudits = doorEntity.EnableNocAudits.ComputedValue,
                                   BatteryFailureThreshold = doorEntity.BatteryFailureThreshold.ComputedValue,
                                   BatteryLowPercent = doorEntity.BatteryLowPercent.ComputedValue,
                                   BatteryCriticalPercent = doorEntity.BatteryCriticalPercent.ComputedValue,
                                   ButtonToggleEnabled = doorEntity.ButtonToggleEnabled.ComputedValue,
                                   ButtonLockdownEnabled = doorEntity.ButtonLockdownEnabled.ComputedValue,
                                   LockdownRequiresHandle = doorEntity.LockdownRequiresHandle.ComputedValue,
                                   LockdownGestureTimer = doorEntity.LockdownGestureTimer.ComputedValue,
                                   DeadboltEnablesLockdown = doorEntity.DeadboltEnablesLockdown.ComputedValue,
                                   RelayOption = doorEntity.RelayOption.ComputedValue,
                                   DoorPositionSwitchOption = doorEntity.DoorPositionSwitchOption.ComputedValue,
                                   RequestToExitOption = doorEntity.RequestToExitOption.ComputedValue,
                                   DoorHeldOpenAlarmSetting = doorEntity.DoorHeldOpenAlarmSetting.ComputedValue,
                                   DoorForcedOpenAlarmSetting = doorEntity.DoorForcedOpenAlarmSetting.ComputedValue,
                                   EncryptReaderCommunications = doorEntity.EncryptReaderCommunications.ComputedValue,
                                   ControllerId = doorEntity.ControllerId ?? 0,
                                   DeleteFlag = doorEntity.DeleteFlag,
                                   CreatedDateTime = doorEntity.CreatedDateTime,
                                   ModifiedDateTime = doorEntity.ModifiedDateTime,
                                   LastUpdateDateTime = doorEntity.LastUpdateDateTime,
                                   UpdateRequired = doorEntity.DoorExtendedProperties != null ? doorEntity.DoorExtendedProperties.HasUpdates : false,
                                   BluetoothAddresses = doorEntity.DoorExtendedProperties != null && doorEntity.DoorExtendedProperties.BluetoothAddresses != null ? doorEntity.DoorExtendedProperties.BluetoothAddresses.ToList() : new List<string>(),
                                   BatteryPowerRemaining = doorEntity.DoorExtendedProperties != null ? doorEntity.DoorExtendedProperties.BatteryPowerRemaining : 0,
                                   BatteryStatusLastUpdated = doorEntity.DoorExtendedProperties != null && doorEntity.DoorExtendedProperties.BatteryStatusLastUpdated.HasValue ? doorEntity.DoorExtendedProperties.BatteryStatusLastUpdated : GetEpoch(),
                                   ExteriorFirmwareVersion = doorEntity.DoorExtendedProperties != null && doorEntity.DoorExtendedProperties.ExteriorFirmwareVersion != null ? doorEntity.DoorExtendedProperties.ExteriorFirmwareVersion : null,
                                   InteriorFirmwareVersion = doorEntity.DoorExtendedProperties != null && doorEntity.DoorExtendedProperties.LockFirmwareVersion != null ? doorEntity.DoorExtendedProperties.LockFirmwareVersion : null,
                                   LockBundleVersion = doorEntity.DoorExtendedProperties != null ?  doorEntity.DoorExtendedProperties.LockBundleVersion : 0,
                                   LastLockBundleDateTime = doorEntity.DoorExtendedProperties != null && doorEntity.DoorExtendedProperties.LastLockBundleDateTime.HasValue ? doorEntity.DoorExtendedProperties.LastLockBundleDateTime : GetEpoch()
                               };
        }

        /// <summary>
        /// Returns 1970-01-01 with DateTimeKind.Unspecified, used as the "never" timestamp. Clients
        /// see this value instead of null.
        /// </summary>
        private static DateTime GetEpoch() { return new DateTime(1970, 01, 01); }
    }
}

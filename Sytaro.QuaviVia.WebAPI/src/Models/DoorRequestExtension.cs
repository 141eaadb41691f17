/*
 * Converts an incoming door request into a Door entity in one of two ways. The create mapping
 * fills each omitted field with a fixed default or the current UTC time. The update mapping keeps
 * the original door's value for each omitted field. Both build a fresh Door, return null for a
 * null request, and set DoorType last from the resolved LockType. Most settings go into the
 * entity's Local properties, and the update path reads the original settings through their
 * LocalValue.
 */
using Sytaro.Business.Entities;
using System;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    /// <summary>
    /// Stateless extension methods: each call reads only its arguments and builds a new Door, with
    /// no state shared between calls.
    /// </summary>
    public static class DoorRequestExtension
    {
        /// <summary>
        /// Create mapping: every field comes from the request or from a default, and nothing is
        /// read from an existing door, so DoorId is taken from the request as given. Omitted ids
        /// fall back to fixed numbers. A CalendarId of null or 0 becomes 1 while 5 stays 5,
        /// UnlockTimeScheduleId and CardOnlyTimeScheduleId fall back to 2, and
        /// ToggleEnableTimeScheduleId falls back to 1. LocationId falls back to 1 only when null,
        /// so an explicit 0 passes through unchanged.
        /// </summary>
        public static Door ToEntity(this DoorRequest doorRequest)
        {
            // A null request skips all mapping and returns null at the end rather than throwing.
            if (doorRequest != null)
            {
                // Dates use DateTime.MinValue as the not-supplied marker, because an unset
                // DateTime holds that value, and such dates become DateTime.UtcNow. A ControllerId
                // that is null or below 1 means no controller, so -3, 0 and null all give null. A
                // null LockType becomes Controller, which feeds the DoorType step below. Strings
                // such as Name, Notes and LockNumber are copied as given, including null.
                // CreatedDateTime and ModifiedDateTime each call DateTime.UtcNow separately, so
                // they can differ by a few ticks.
                var door = new Door()
                {
                    DoorId = doorRequest.DoorId,
                    ExternalId = doorRequest.ExternalId,
                    Name = doorRequest.Name,
                    LocationId = doorRequest.LocationId ?? 1,
                    TimeZoneLocal = doorRequest.TimeZone,
                    Notes = doorRequest.Notes,
                    LockNumber = doorRequest.LockNumber,
                    LockType = doorRequest.LockType ?? Core.Enums.LockType.Controller,
                    LockModeLocal = doorRequest.LockMode,
                    UnlockTimeLocal = doorRequest.UnlockTime,
                    UnlockTimeExtendedLocal = doorRequest.UnlockTimeExtended,
                    DoorHeldOpenDetectTimeLocal = doorRequest.DoorHeldOpenDetectTime,
                    DoorHeldOpenDetectTimeExtendedLocal = doorRequest.DoorHeldOpenDetectTimeExtended,
                    FirstPersonInLocal = doorRequest.FirstPersonIn,
                    CalendarId = doorRequest.CalendarId == null || doorRequest.CalendarId == 0 ? 1 : doorRequest.CalendarId.Value,
                    UnlockTimeScheduleId = doorRequest.UnlockTimeScheduleId == null || doorRequest.UnlockTimeScheduleId == 0 ? 2 : doorRequest.UnlockTimeScheduleId,
                    ToggleEnableTimeScheduleId = doorRequest.ToggleEnableTimeScheduleId == null || doorRequest.ToggleEnableTimeScheduleId == 0 ? 1 : doorRequest.ToggleEnableTimeScheduleId,
                    CardOnlyTimeScheduleId = doorRequest.CardOnlyTimeScheduleId == null || doorRequest.CardOnlyTimeScheduleId == 0 ? 2 : doorRequest.CardOnlyTimeScheduleId,
                    BatteryLastChanged = doorRequest.BatteryLastChanged == DateTime.MinValue ? DateTime.UtcNow : doorRequest.BatteryLastChanged,
                    InstallationDate = doorRequest.InstallationDate == DateTime.MinValue ? DateTime.UtcNow : doorRequest.InstallationDate,
                    MinimumValidationDate = doorRequest.MinimumValidationDate == DateTime.MinValue ? DateTime.UtcNow : doorRequest.MinimumValidationDate,
                    ToggleMaxDelayTimeLocal = doorRequest.ToggleMaxDelayTimeLocal,
                    LockDownMinDelayTimeLocal = doorRequest.LockDownMinDelayTime,
                    EgressDisableLockdownLocal = doorRequest.EgressDisableLockdown,
                    PassThroughCancelsLockdownLocal = doorRequest.PassThroughCancelsLockdown,
                    RecordValidAccessAttemptsLocal = doorRequest.RecordValidAccessAttempts,
                    RecordInvalidAccessAttemptsLocal = doorRequest.RecordInvalidAccessAttempts,
                    EnableNocAuditsLocal = doorRequest.EnableNocAudits,
                    BatteryFailureThresholdLocal = doorRequest.BatteryFailureThreshold,
                    BatteryLowPercentLocal = doorRequest.BatteryLowPercent,
                    BatteryCriticalPercentLocal = doorRequest.BatteryCriticalPercent,
                    ButtonToggleEnabledLocal = doorRequest.ButtonToggleEnabled,
                    ButtonLockdownEnabledLocal = doorRequest.ButtonLockdownEnabled,
                    LockdownRequiresHandleLocal = doorRequest.LockdownRequiresHandle,
                    LockdownGestureTimerLocal = doorRequest.LockdownGestureTimer,
                    DeadboltEnablesLockdownLocal = doorRequest.DeadboltEnablesLockdown,
                    RelayOptionLocal = doorRequest.RelayOption,
                    DoorPositionSwitchOptionLocal = doorRequest.DoorPositionSwitchOption,
                    RequestToExitOptionLocal = doorRequest.RequestToExitOption,
                    DoorHeldOpenAlarmSettingLocal = doorRequest.DoorHeldOpenAlarmSetting,
                    DoorForcedOpenAlarmSettingLocal = doorRequest.DoorForcedOpenAlarmSetting,
                    EncryptReaderCommunicationsLocal = doorRequest.EncryptReaderCommunications,
                    ControllerId = doorRequest.ControllerId == null || doorRequest.ControllerId <= 0 ? default(int?) : doorRequest.ControllerId,
                    CreatedDateTime = DateTime.UtcNow,
                    ModifiedDateTime = DateTime.UtcNow,
                };
                // DoorType is derived after construction because it depends on the resolved
                // LockType, including the Controller default. Only the Controller lock type gives
                // Online; every other lock type gives Offline.
                door.DoorType = (door.LockType == Core.Enums.LockType.Controller) ? Core.Enums.DoorType.Online : Core.Enums.DoorType.Offline;
                // DoorType is now consistent with the resolved LockType. Every other field keeps
                // the value set in the initializer, and nothing here writes the door to storage.
                return door;
            }
            // Callers get null for a null request and must check for it before using the result.
            return null;
        }

        /// <summary>
        /// Builds an updated Door in which each request field overrides the original only when
        /// supplied. Null or empty strings, null settings, zero ids and MinValue dates keep the
        /// original value. DoorId always comes from originalDoor. originalDoor must be non-null,
        /// and its wrapped settings must be non-null, because their LocalValue is read whenever the
        /// request omits that field.
        /// </summary>
        public static Door ToEntity(this DoorRequest doorRequest, Door originalDoor)
        {
            // Only the request is checked; a null request returns null without touching
            // originalDoor. In the initializer, LockType uses a lifted comparison, so a null
            // LockType or one whose underlying value is 0 is not greater than 0 and keeps the
            // original. When the request gives null or 0, UnlockTimeScheduleId reads
            // originalDoor.UnlockTimeScheduleId.Value, so the original must hold a value in that
            // case. Strings are replaced only when non-empty, so a request cannot clear Name,
            // Notes, LockNumber, ExternalId or TimeZone to empty.
            if (doorRequest != null)
            {
                // A new entity is built instead of mutating originalDoor; CreatedDateTime is
                // carried over from it.
                var door = new Door()
                {
                    DoorId = originalDoor.DoorId,
                    ExternalId = string.IsNullOrEmpty(doorRequest.ExternalId) ? originalDoor.ExternalId : doorRequest.ExternalId,
                    Name = string.IsNullOrEmpty(doorRequest.Name) ? originalDoor.Name : doorRequest.Name,
                    LocationId = doorRequest.LocationId ?? originalDoor.LocationId,
                    TimeZoneLocal = string.IsNullOrEmpty(doorRequest.TimeZone) ? originalDoor.TimeZone.LocalValue : doorRequest.TimeZone,
                    Notes = string.IsNullOrEmpty(doorRequest.Notes) ? originalDoor.Notes : doorRequest.Notes,
                    LockNumber = string.IsNullOrEmpty(doorRequest.LockNumber) ? originalDoor.LockNumber : doorRequest.LockNumber,
                    LockType = doorRequest.LockType > 0 ? doorRequest.LockType.Value : originalDoor.LockType,
                    LockModeLocal = (doorRequest.LockMode != null) ? doorRequest.LockMode : originalDoor.LockMode.LocalValue,
                    UnlockTimeLocal = (doorRequest.UnlockTime != null) ? doorRequest.UnlockTime : originalDoor.UnlockTime.LocalValue,
                    UnlockTimeExtendedLocal = (doorRequest.UnlockTimeExtended != null) ? doorRequest.UnlockTimeExtended : originalDoor.UnlockTimeExtended.LocalValue,
                    DoorHeldOpenDetectTimeLocal = (doorRequest.DoorHeldOpenDetectTime != null) ? doorRequest.DoorHeldOpenDetectTime : originalDoor.DoorHeldOpenDetectTime.LocalValue,
                    DoorHeldOpenDetectTimeExtendedLocal = (doorRequest.DoorHeldOpenDetectTimeExtended != null) ? doorRequest.DoorHeldOpenDetectTimeExtended : originalDoor.DoorHeldOpenDetectTimeExtended.LocalValue,
                    FirstPersonInLocal = doorRequest.FirstPersonIn != null ? doorRequest.FirstPersonIn : originalDoor.FirstPersonIn.LocalValue,
                    CalendarId = doorRequest.CalendarId == null || doorRequest.CalendarId == 0 ? originalDoor.CalendarId : (int)doorRequest.CalendarId,
                    UnlockTimeScheduleId = doorRequest.UnlockTimeScheduleId == null ? originalDoor.UnlockTimeScheduleId.Value : doorRequest.UnlockTimeScheduleId == 0 ? originalDoor.UnlockTimeScheduleId.Value : doorRequest.UnlockTimeScheduleId.Value,
                    ToggleEnableTimeScheduleId = doorRequest.ToggleEnableTimeScheduleId == null ? originalDoor.ToggleEnableTimeScheduleId : doorRequest.ToggleEnableTimeScheduleId == 0 ? originalDoor.ToggleEnableTimeScheduleId : doorRequest.ToggleEnableTimeScheduleId,
                    CardOnlyTimeScheduleId = doorRequest.CardOnlyTimeScheduleId == null ? originalDoor.CardOnlyTimeScheduleId : doorRequest.CardOnlyTimeScheduleId == 0 ? originalDoor.CardOnlyTimeScheduleId : doorRequest.CardOnlyTimeScheduleId,
                    BatteryLastChanged = doorRequest.BatteryLastChanged == DateTime.MinValue ? originalDoor.BatteryLastChanged : doorRequest.BatteryLastChanged,
                    InstallationDate = doorRequest.InstallationDate == DateTime.MinValue ? originalDoor.InstallationDate : doorRequest.InstallationDate,
                    ToggleMaxDelayTimeLocal = doorRequest.ToggleMaxDelayTimeLocal != null ? doorRequest.ToggleMaxDelayTimeLocal : originalDoor.ToggleMaxDelayTimeLocal,
                    LockDownMinDelayTimeLocal = doorRequest.LockDownMinDelayTime != null ? doorRequest.LockDownMinDelayTime : originalDoor.LockDownMinDelayTime.LocalValue,
                    EgressDisableLockdownLocal = doorRequest.EgressDisableLockdown != null ? doorRequest.EgressDisableLockdown : originalDoor.EgressDisableLockdown.LocalValue,
                    PassThroughCancelsLockdownLocal = doorRequest.PassThroughCancelsLockdown != null ? doorRequest.PassThroughCancelsLockdown : originalDoor.PassThroughCancelsLockdown.LocalValue,
                    RecordValidAccessAttemptsLocal = doorRequest.RecordValidAccessAttempts != null ? doorRequest.RecordValidAccessAttempts : originalDoor.RecordValidAccessAttempts.LocalValue,
                    RecordInvalidAccessAttemptsLocal = doorRequest.RecordInvalidAccessAttempts != null ? doorRequest.RecordInvalidAccessAttempts : originalDoor.RecordInvalidAccessAttempts.LocalValue,
                    EnableNocAuditsLocal = doorRequest.EnableNocAudits != null ? doorRequest.EnableNocAudits : originalDoor.EnableNocAudits.LocalValue,
                    BatteryFailureThresholdLocal = doorRequest.BatteryFailureThreshold != null ? doorRequest.BatteryFailureThreshold : originalDoor.BatteryFailureThreshold.LocalValue,
                    BatteryLowPercentLocal = doorRequest.BatteryLowPercent != null ? doorRequest.BatteryLowPercent : originalDoor.BatteryLowPercent.LocalValue,
                    BatteryCriticalPercentLocal = doorRequest.BatteryCriticalPercent != null ? doorRequest.BatteryCriticalPercent : originalDoor.BatteryCriticalPercent.LocalValue,
                    ButtonToggleEnabledLocal = doorRequest.ButtonToggleEnabled != null ? doorRequest.ButtonToggleEnabled : originalDoor.ButtonToggleEnabled.LocalValue,
                    ButtonLockdownEnabledLocal = doorRequest.ButtonLockdownEnabled != null ? doorRequest.ButtonLockdownEnabled : originalDoor.ButtonLockdownEnabled.LocalValue,
                    LockdownRequiresHandleLocal = doorRequest.LockdownRequiresHandle != null ? doorRequest.LockdownRequiresHandle : originalDoor.LockdownRequiresHandle.LocalValue,
                    LockdownGestureTimerLocal = doorRequest.LockdownGestureTimer != null ? doorRequest.LockdownGestureTimer : originalDoor.LockdownGestureTimer.LocalValue,
                    DeadboltEnablesLockdownLocal = doorRequest.DeadboltEnablesLockdown != null ? doorRequest.DeadboltEnablesLockdown : originalDoor.DeadboltEnablesLockdown.LocalValue,
                    RelayOptionLocal = doorRequest.RelayOption != null ? doorRequest.RelayOption : originalDoor.RelayOption.LocalValue,
                    DoorPositionSwitchOptionLocal = doorRequest.DoorPositionSwitchOption != null ? doorRequest.DoorPositionSwitchOption : originalDoor.DoorPositionSwitchOption.LocalValue,
                    RequestToExitOptionLocal = doorRequest.RequestToExitOption != null ? doorRequest.RequestToExitOption : originalDoor.RequestToExitOption.LocalValue,
                    DoorHeldOpenAlarmSettingLocal = doorRequest.DoorHeldOpenAlarmSetting != null ? doorRequest.DoorHeldOpenAlarmSetting : originalDoor.DoorHeldOpenAlarmSetting.LocalValue,
                    DoorForcedOpenAlarmSettingLocal = doorRequest.DoorForcedOpenAlarmSetting != null ? doorRequest.DoorForcedOpenAlarmSetting : originalDoor.DoorForcedOpenAlarmSetting.LocalValue,
                    EncryptReaderCommunicationsLocal = doorRequest.EncryptReaderCommunications != null ? doorRequest.EncryptReaderCommunications : originalDoor.EncryptReaderCommunications.LocalValue,
                    ControllerId = doorRequest.ControllerId == null || doorRequest.ControllerId <= 0 ? originalDoor.ControllerId : doorRequest.ControllerId,
                    CreatedDateTime = originalDoor.CreatedDateTime,
                    ModifiedDateTime = DateTime.UtcNow,
                    MinimumValidationDate = doorRequest.MinimumValidationDate == DateTime.MinValue ? originalDoor.MinimumValidationDate : doorRequest.MinimumValidationDate
                };
                // DoorType is recomputed from the merged LockType rather than copied from
                // originalDoor. Changing a door's LockType to Controller therefore makes it
                // Online, and omitting LockType reproduces the original lock type's result.
                door.DoorType = (door.LockType == Core.Enums.LockType.Controller) ? Core.Enums.DoorType.Online : Core.Enums.DoorType.Offline;
                // The initializer treats 0 like an omitted ControllerId and keeps the original, so
                // this step gives 0 its own meaning: it detaches the controller. With an original
                // ControllerId of 7, a request of 0 gives null, -1 or null gives 7, and 4 gives 4.
                if (doorRequest.ControllerId == 0)
                {
                    // This runs after construction so that it overrides the original value the
                    // initializer copied in.
                    door.ControllerId = null;
                }
                // MinimumValidationDate, BatteryLastChanged and InstallationDate keep their
                // original values unless the request sets a date other than MinValue. Unlike the
                // create path, no date here falls back to the current time, and only
                // ModifiedDateTime is stamped with DateTime.UtcNow.
                return door;
            }
            // A null request gives null even when originalDoor is supplied, so no merge happens.
            return null;
        }
    }
}

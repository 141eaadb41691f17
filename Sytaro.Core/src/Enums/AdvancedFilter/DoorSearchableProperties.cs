using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums.AdvancedFilter
{
    /// <summary>
    /// Searchable properties for the doors.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DoorSearchableProperties
    {
        /// <summary>
        /// Door Name
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesName), typeof(Resources)), Description("Name"),
            PropertySearchType(PropertySearchType.Text)]
        Name,

        /// <summary>
        /// Indicator for indicating if the entity needs to be updated.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesUpdateRequired), typeof(Resources)), Description("Update Required"),
            PropertySearchType(PropertySearchType.Bool)]
        UpdateRequired,

        /// <summary>
        /// Lock model of the door.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesLockModel), typeof(Resources)), Description("Lock Model"),
            PropertySearchType(PropertySearchType.Text)]
        LockModel,

        /// <summary>
        /// Door Calendar.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesCalendarId), typeof(Resources)), Description("Calendar"),
            PropertySearchType(PropertySearchType.Calendar)]
        CalendarId,

        /// <summary>
        /// Unlock time schedule.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesUnlockTimeScheduleId), typeof(Resources)), Description("Unlock Schedule"),
            PropertySearchType(PropertySearchType.TimeSchedule)]
        UnlockTimeScheduleId,

        /// <summary>
        /// Toggle enable time schedule.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesToggleEnableTimeScheduleId), typeof(Resources)), Description("Toggle Schedule"),
            PropertySearchType(PropertySearchType.TimeSchedule)]
        ToggleEnableTimeScheduleId,

        /// <summary>
        /// Card only time schedule.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesCardOnlyTimeScheduleId), typeof(Resources)), Description("Card Only Schedule"),
            PropertySearchType(PropertySearchType.TimeSchedule)]
        CardOnlyTimeScheduleId,

        /// <summary>
        /// Indicator for first person ins.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesFirstPersonIn), typeof(Resources)), Description("First Person In"),
            PropertySearchType(PropertySearchType.Bool)]
        FirstPersonIn,

        /// <summary>
        /// Last update date time of the door.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesLastUpdateDateTime), typeof(Resources)), Description("Last Update Date Time"),
            PropertySearchType(PropertySearchType.DateTime)]
        LastUpdateDateTime,

        /// <summary>
        /// Date in which a credential assigned to this door becomes valid
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesMinimumValidationDate), typeof(Resources)), Description("Minimum Validation Date"),
            PropertySearchType(PropertySearchType.DateTime)]
        MinimumValidationDate,

        /// <summary>
        /// Last date in which the battery was changed.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesMinimumBatteryLastChanged), typeof(Resources)), Description("Battery Last Changed"),
            PropertySearchType(PropertySearchType.DateTime)]
        BatteryLastChanged,

        /// <summary>
        /// Date of first installation of the lock.
        /// </summary>
        [LocalizedDescription(nameof(Resources.DoorSearchablePropertiesInstallationDate), typeof(Resources)), Description("Installation Date"),
            PropertySearchType(PropertySearchType.DateTime)]
        InstallationDate,
    }
}

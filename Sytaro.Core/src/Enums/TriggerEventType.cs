using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    /// <summary>
    /// List of each possible TriggerEventType
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum TriggerEventType
    {
        /// <summary>
        /// The door-centric event source type
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerEventTypeDOOR_EVENT), typeof(Resources)), Description("Door Event")]
        DOOR_EVENT,
        /// <summary>
        /// The user-centric event source type
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerEventTypeUSER_EVENT), typeof(Resources)), Description("User Event")]
        USER_EVENT,
        /// <summary>
        /// The system-defined event source type
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerEventTypeSYSTEM_EVENT), typeof(Resources)), Description("System Event")]
        SYSTEM_EVENT,

        /// <summary>
        /// Source type indicating an aux input from a controller
        /// </summary>
        [Description("Controller Aux Input Event")]
        CONTROLLER_AUXINPUT_EVENT
    }
}

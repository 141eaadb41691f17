using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    /// <summary>
    /// A list of possible trigger types
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum TriggerType
    {
        /// <summary>
        /// Event based trigger type
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerTypeEVENT), typeof(Resources)), Description("Event")]
        EVENT,
        /// <summary>
        /// Schedule based trigger type
        /// </summary>
        [LocalizedDescription(nameof(Resources.TriggerTypeSCHEDULED), typeof(Resources)), Description("Scheduled")]
        SCHEDULED
    }
}

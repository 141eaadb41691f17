using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
    /// <summary>
    /// Explicit values 0–2; Disabled is 0. AuditOnly records the alarm without sounding it, as its
    /// description says.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DoorAlarmOptions
    {
        [LocalizedDescription("Door_Alarm_OptionsDisabled", typeof(Resources))]
        [Description("Door_Alarm_OptionsDisabled")]
        Disabled = 0,
        [LocalizedDescription("Door_Alarm_Audible", typeof(Resources))]
        [Description("Audible Alarm")]
        Audible = 1,
        [LocalizedDescription("Door_Alarm_AuditOnly", typeof(Resources))]
        [Description("Silent (Audit only)")]
        AuditOnly = 2
    }
}

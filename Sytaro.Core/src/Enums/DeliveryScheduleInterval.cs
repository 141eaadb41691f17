/*
 * Unit for a delivery schedule's repeat interval: days at 0 or weeks at 1, each with a localized
 * key and an English fallback.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DeliveryScheduleInterval
    {
        [LocalizedDescription("DeliveryScheduleIntervalDAY", typeof(Resources))]
        [Description("Day(s)")]
        DAY = 0,
        [LocalizedDescription("DeliveryScheduleIntervalWEEK", typeof(Resources))]
        [Description("Week(s)")]
        WEEK = 1
    }
}

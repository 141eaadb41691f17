/*
 * Whether a calendar event covers the whole day or a date range. AllDay is 0 and the default, and
 * both members carry localized keys and English fallbacks.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum CalendarEventDayMode
    {
        [LocalizedDescription("CalendarEventDayModeAllDay", typeof(Resources))]
		[Description("All Day")]
		AllDay = 0,
        [LocalizedDescription("CalendarEventDayModeDateRange", typeof(Resources))]
        [Description("Date Range")]
		DateRange = 1
    }
}

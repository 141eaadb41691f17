/*
 * Door position sensor setting: disabled at 0, or enabled as normally open at 1 or normally closed
 * at 2. Each member pairs a localized key with an English fallback.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DPS_Options
    {
        [LocalizedDescription("DPS_OptionsDisabled", typeof(Resources))]
        [Description("Disabled")]
        Disabled = 0,
        [LocalizedDescription("DPS_OptionsNormallyOpen", typeof(Resources))]
        [Description("Enabled - Normally Open")]
        NormallyOpen = 1,
        [LocalizedDescription("DPS_OptionsNormallyClosed", typeof(Resources))]
        [Description("Enabled - Normally Closed")]
        NormallyClosed = 2
    }
}

/*
 * Supported languages named after culture codes and numbered 1 to 3, so an unset value of 0
 * matches none of them. Each member pairs a localized resource key with an English fallback.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum AvailableLanguages
    {
        [LocalizedDescription("AvailableLanguages_en_US", typeof(Resources))]
        [Description("English")] en_US = 1,
        [LocalizedDescription("AvailableLanguages_fr_CA", typeof(Resources))]
        [Description("French")] fr_CA = 2,
        [LocalizedDescription("AvailableLanguages_es_US", typeof(Resources))]
        [Description("Spanish")] es_US = 3
    }
}

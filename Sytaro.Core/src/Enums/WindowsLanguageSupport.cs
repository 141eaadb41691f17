using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    /// <summary>
    /// List of each supported language in user interface.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum WindowsLanguageSupport
    {
        /// <summary>
        /// English version of the user interface.
        /// </summary>
        [LocalizedDescription(nameof(Resources.WindowsLanguageSupportEnglish), typeof(Resources))]
        English = 1,

        /// <summary>
        /// French version of the user interface.
        /// </summary>
        [LocalizedDescription(nameof(Resources.WindowsLanguageSupportFrench), typeof(Resources))]
        French = 2,

        /// <summary>
        /// Spanish version of the user interface.
        /// </summary>
        [LocalizedDescription(nameof(Resources.WindowsLanguageSupportSpanish), typeof(Resources))]
        Spanish = 3,
    }
}

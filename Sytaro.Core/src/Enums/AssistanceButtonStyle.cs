/*
 * Five styles for assistance buttons; Primary is 0 and the default.
 */
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
    public enum AssistanceButtonStyle
    {
        Primary,
        Secondary,
        Success,
        Danger,
        Warning
    }
}

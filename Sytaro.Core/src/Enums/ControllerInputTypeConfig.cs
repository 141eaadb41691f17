/*
 * Role given to a controller input: disabled, request to exit, door position, or server-defined
 * aux. Disabled is 0, so unset inputs are off.
 */
using Sytaro.Core.Localization;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ControllerInputTypeConfig
    {
        [Description("Disabled")]
        Disabled = 0,
        [Description("Request To Exit (REX)")]
		REX = 1,
        [Description("Door Position (DPS)")]
		DPS = 2,
        [Description("AUX Input (Server defined)")]
		AUX = 3
    }
}

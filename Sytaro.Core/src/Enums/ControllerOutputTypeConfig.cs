/*
 * Role of a controller output: off at 0, door at 1, or server-defined aux at 255. No members use 2
 * through 254.
 */
using Sytaro.Core.Localization;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ControllerOutputTypeConfig
    {
        [Description("Off")]
        Off = 0,
        [Description("Door")]
        Door1 = 1,
        [Description("Aux Output (Server defined)")]
        AUX = 255
    }
}

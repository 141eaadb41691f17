/*
 * Controller hardware generation. The member at 0 is a select-version placeholder, so an unset
 * value means no board has been chosen.
 */
using Sytaro.Core.Localization;
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ControllerBoardType
    {
        [Description("Select Controller Version")]
        SelectControllerVersion,
        [Description("Legacy Controller (Green Board)")]
		Legacy,
        [Description("1.4.0 Controller (Black Board)")]
        Controller_1_4_0
    }
}

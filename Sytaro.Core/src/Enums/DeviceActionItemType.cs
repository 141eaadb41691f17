/*
 * Kinds of target a device action can apply to. Values 1 to 4 match AuditPullItemType, Controller
 * is 5, and 0 is unused.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    public enum DeviceActionItemType
    {
        [Description("Door")]
        Door = 1,
        [Description("Door Group")]
        DoorGroup = 2,
        [Description("Location")]
        Location = 3,
        [Description("Organization")]
        Organization = 4,
		[Description("Controller (BoxIQ)")]
		Controller = 5
	}
}

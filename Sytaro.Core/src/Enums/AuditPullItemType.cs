/*
 * Target kinds for pulling audits, numbered from 1, so an unset value of 0 matches no member.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    public enum AuditPullItemType
    {
        [Description("Door")]
        Door = 1,
        [Description("Door Group")]
        DoorGroup = 2,
        [Description("Location")]
        Location = 3,
        [Description("Organization")]
        Organization = 4
    }
}

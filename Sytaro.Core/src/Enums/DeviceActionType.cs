/*
 * Commands a device action can issue, in two ranges: door and bridge commands from 101 to 110, and
 * an aux output trigger at 201. No members use 105 and 106.
 */
using System.ComponentModel;

namespace Sytaro.Core.Enums
{
    public enum DeviceActionType
    {
        [Description("Lockdown Door")]
        Lockdown = 101,
        [Description("Cancel Lockdown")]
        CancelLockdown = 102,
        [Description("Momentary Door Unlock")]
        MomentaryUnlock = 103,
        [Description("Toggle Door")]
        Toggle = 104,
        [Description("Remote Update Door (Bridge)")]
        RemoteUpdate = 107,
        [Description("Pull Audits (Bridge)")]
        PullAudits = 108,
        [Description("Pull and Clear Audits (Bridge)")]
        PullAndClearAudits = 109,
        [Description("Refresh Lock Info (Bridge)")]
        RefreshLockInfo = 110,
		[Description("Trigger Aux Output")]
		TriggerAuxOutput = 201
	}
}

/*
 * State of a door, implicitly numbered 0 to 5 with Unassigned at 0 as the default. Every member
 * carries a localized resource key, and only MomentaryUnlockState also has an English Description,
 * which separates it from the plain Unlock state.
 */
using System.ComponentModel;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;

namespace Sytaro.Core.Enums
{
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum DoorState
    {
        [LocalizedDescription("DoorStateUnassigned", typeof(Resources))]
        Unassigned,
        [LocalizedDescription("DoorStateNormal", typeof(Resources))]
        Normal,
        [LocalizedDescription("DoorStateLockdown", typeof(Resources))]
        Lockdown,
        [LocalizedDescription("DoorStatePrivacy", typeof(Resources))]
        Privacy,
        [LocalizedDescription("DoorStateUnlock", typeof(Resources))]
        Unlock,
        [LocalizedDescription("DoorStateMomentaryUnlockState", typeof(Resources))]
        [Description("Momentary Unlock State")]
        MomentaryUnlockState
    }
}

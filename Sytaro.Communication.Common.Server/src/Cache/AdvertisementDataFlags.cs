/*
 * Mutable value type of independent flags for configuration, door, lockdown and battery state and
 * for which kinds of audit are present; as a struct it is copied on assignment, so changing a copy
 * leaves the original as it was.
 */
namespace Sytaro.Communication.Common.Server.Cache
{
	public struct AdvertisementDataFlags
	{
		public bool Configured;
		public bool MomentaryUnlock;
        public bool DoorOpen;
        public bool DoorUnlocked;
        public bool Lockdown;
        public bool LowBattery;
        public bool CriticalBattery;
        public bool ActiveRex;
        public bool HasAnyAudit;
        public bool HasAccessDeniedAudit;
        public bool HasKeyOverrideAudit;
        public bool HasLockdownAudit;
        public bool HasBlocklistedCrendentialAudit;
        public bool HasDoorAlertAudit;
        public bool HasSystemEventAudit;
    };
}

/*
 * Carries a device's state flags, audit flags and a nonce as public fields of a mutable struct.
 * Assigning or passing it copies every field, so a change made to a copy never reaches the
 * original.
 */
namespace Sytaro.Communication.Common.Models.Adv
{
    public struct AdvertisementData
    {
        public bool Configured;
        public bool MomentaryUnlock;
        public bool DoorOpen;
        public bool DoorUnlocked;
        public bool Lockdown;
        public bool LowBattery;
        public bool CriticalBattery;
        public bool ActiveREX;

        public bool HasAnyAudit;
        public bool HasAccessDeniedAudit;
        public bool HasKeyOverrideAudit;
        public bool HasLockdownAudit;
        public bool HasBlocklistedCredentialAudit;
        public bool HasDoorAlertAudit;
        public bool HasSystemEventAudit;

        /// <summary>
        /// Nonce is a string reference, so default(AdvertisementData) has null here while every
        /// flag is false.
        /// </summary>
        public string Nonce;

    }
}

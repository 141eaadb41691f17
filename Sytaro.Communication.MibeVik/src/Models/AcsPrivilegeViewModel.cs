namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// One privilege of one credential on one door, in transport shape. Dates are Unix seconds.
    /// </summary>
    public class AcsPrivilegeViewModel
    {
        public int PrivilegeId { get; set; }
        public int Type { get; set; }
        public int CredentialId { get; set; }
        public string CredentialName { get; set; }
        public string UserPin { get; set; }
        public int DoorId { get; set; }
        public int TimeScheduleId { get; set; }
        public long EffectiveDateTime { get; set; }
        public long ExpiresDateTime { get; set; }
        public bool ExtendedTime { get; set; }
        public bool FirstPersonIn { get; set; }
        public bool PassThrough { get; set; }
        public bool Toggle { get; set; }
        public bool Lockdown { get; set; }
    }
}

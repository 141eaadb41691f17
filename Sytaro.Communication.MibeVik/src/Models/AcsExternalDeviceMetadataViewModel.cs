namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// State an external lock reports about itself, one entry per door.
    /// </summary>
    public class AcsExternalDeviceMetadataViewModel
    {
        public int DoorId { get; set; }
        public bool ConfigurationRequired { get; set; }
        public int BatteryPercentRemaining { get; set; }
        public string FirmwareVersion { get; set; }
    }
}

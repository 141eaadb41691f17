namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// One serialized switchtech DeviceEvent.
    /// </summary>
    public class ExternalDeviceLog
    {
        public byte[] DeviceEventBytes { get; set; }
    }
}

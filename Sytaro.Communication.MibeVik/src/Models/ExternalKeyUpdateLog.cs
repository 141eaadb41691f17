namespace Sytaro.Communication.MibeVik.Models
{
    /// <summary>
    /// One serialized switchtech KeyUpdateEvent.
    /// </summary>
    public class ExternalKeyUpdateLog
    {
        public byte[] KeyUpdateEventBytes { get; set; }
    }
}

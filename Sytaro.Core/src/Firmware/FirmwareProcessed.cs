using System.Runtime.Serialization;

namespace Sytaro.Core.Firmware
{
    /// <summary>
    /// Outcome of an uploaded firmware file: the stored firmware record and what became of it.
    /// </summary>
    [DataContract]
    public class FirmwareProcessed<T>
    {
        [DataMember]
        public T Firmware { get; set; }

        [DataMember]
        public FirmwareProcessedState FirmwareProcessedState { get; set; }
    }
}

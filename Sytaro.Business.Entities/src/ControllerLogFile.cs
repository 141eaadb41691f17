/*
 * Carries one log file's name and raw bytes, plus whether it is the current log.
 */
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [DataContract]
    public class ControllerLogFile
    {
        [DataMember]
        public bool IsCurrentLog { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public byte[] LogFileBytes { get; set; }
    }
}

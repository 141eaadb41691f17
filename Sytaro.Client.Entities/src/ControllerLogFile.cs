using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ControllerLogFile: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ControllerLogFile : ReactiveObject
    {
        private bool _isCurrentLog;
        private string _fileName;
        private byte[] _logFileBytes;

        [DataMember]
        public bool IsCurrentLog { get => _isCurrentLog; set => this.RaiseAndSetIfChanged(ref _isCurrentLog, value); }

        [DataMember]
        public string FileName { get => _fileName; set => this.RaiseAndSetIfChanged(ref _fileName, value); }

        [DataMember]
        public byte[] LogFileBytes { get => _logFileBytes; set => this.RaiseAndSetIfChanged(ref _logFileBytes, value); }
    }
}

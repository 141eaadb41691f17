using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ControllerOutput: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ControllerOutput : ReactiveObject
    {
        private ControllerOutputTypeConfig _outputType;
        private bool _driveOutputHigh;
        private int _driveTimeMillis;
        private int _port;

        [DataMember]
        public ControllerOutputTypeConfig OutputType { get => _outputType; set => this.RaiseAndSetIfChanged(ref _outputType, value); }

        [DataMember]
        public bool DriveOutputHigh { get => _driveOutputHigh; set => this.RaiseAndSetIfChanged(ref _driveOutputHigh, value); }

        [DataMember]
        public int DriveTimeMillis { get => _driveTimeMillis; set => this.RaiseAndSetIfChanged(ref _driveTimeMillis, value); }

        [DataMember]
        public int Port { get => _port; set => this.RaiseAndSetIfChanged(ref _port, value); }
    }
}

using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ControllerInput: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ControllerInput : ReactiveObject
    {
        private ControllerInputTypeConfig _inputType;
        private int _port;

        [DataMember]
        public ControllerInputTypeConfig InputType { get => _inputType; set => this.RaiseAndSetIfChanged(ref _inputType, value); }

        [DataMember]
        public int Port { get => _port; set => this.RaiseAndSetIfChanged(ref _port, value); }
    }
}

using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ControllerIO: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ControllerIO : ReactiveObject
    {
        private List<ControllerInput> _controllerInputs = new List<ControllerInput>();
        private List<ControllerOutput> _controllerOutputs = new List<ControllerOutput>();

        [DataMember]
        public string SerializedInputs { get => JsonConvert.SerializeObject(ControllerInputs ?? new List<ControllerInput>()); set => ControllerInputs = string.IsNullOrEmpty(value) ? new List<ControllerInput>() : JsonConvert.DeserializeObject<List<ControllerInput>>(value); }

        [DataMember]
        public string SerializedOutputs { get => JsonConvert.SerializeObject(ControllerOutputs ?? new List<ControllerOutput>()); set => ControllerOutputs = string.IsNullOrEmpty(value) ? new List<ControllerOutput>() : JsonConvert.DeserializeObject<List<ControllerOutput>>(value); }

        [DataMember]
        public List<ControllerInput> ControllerInputs { get => _controllerInputs; set => this.RaiseAndSetIfChanged(ref _controllerInputs, value); }

        [DataMember]
        public List<ControllerOutput> ControllerOutputs { get => _controllerOutputs; set => this.RaiseAndSetIfChanged(ref _controllerOutputs, value); }
    }
}

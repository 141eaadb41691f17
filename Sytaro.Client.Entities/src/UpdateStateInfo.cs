using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity UpdateStateInfo: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class UpdateStateInfo : ReactiveObject
    {
        private UpdateState _updateState;
        private int _percentage;

        [DataMember]
        public UpdateState UpdateState { get => _updateState; set => this.RaiseAndSetIfChanged(ref _updateState, value); }

        [DataMember]
        public int Percentage { get => _percentage; set => this.RaiseAndSetIfChanged(ref _percentage, value); }
    }
}

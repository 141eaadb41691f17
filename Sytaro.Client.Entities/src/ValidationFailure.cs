using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ValidationFailure: the same data members under the same
    /// names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class ValidationFailure : ReactiveObject
    {
        private int _id;
        private string _message;
        private string _howToResolve;

        [DataMember]
        public int Id { get => _id; set => this.RaiseAndSetIfChanged(ref _id, value); }

        [DataMember]
        public string Message { get => _message; set => this.RaiseAndSetIfChanged(ref _message, value); }

        [DataMember]
        public string HowToResolve { get => _howToResolve; set => this.RaiseAndSetIfChanged(ref _howToResolve, value); }
    }
}

using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.ShareableData;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// The outcome of sharing data now.
    /// </summary>
    [DataContract(Name = ShareableDataDataContractConstants.ShareResultName, Namespace = ShareableDataDataContractConstants.Namespace)]
    public class ShareableDataShareResult : ReactiveObject
    {
        private bool _success;
        private string _message;

        [DataMember]
        public bool Success { get => _success; set => this.RaiseAndSetIfChanged(ref _success, value); }

        [DataMember]
        public string Message { get => _message; set => this.RaiseAndSetIfChanged(ref _message, value); }
    }
}

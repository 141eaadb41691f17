using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity ImportResults: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    [KnownType(typeof(User))]
    public class ImportResults<T> : ReactiveObject
    {
        private T _importObject;
        private ImportStatus _importStatus;

        public ImportResults(T importObject, ImportStatus importStatus)
        {
            ImportObject = importObject;
            ImportStatus = importStatus;
        }

        [DataMember]
        public T ImportObject { get => _importObject; set => this.RaiseAndSetIfChanged(ref _importObject, value); }

        [DataMember]
        public ImportStatus ImportStatus { get => _importStatus; set => this.RaiseAndSetIfChanged(ref _importStatus, value); }
    }
}

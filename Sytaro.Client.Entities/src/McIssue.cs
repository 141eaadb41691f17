using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity McIssue: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class McIssue : ReactiveObject
    {
        private McIssueType _mcIssueType;
        private string _shortDetail;
        private string _longDetail;

        [DataMember]
        public McIssueType McIssueType { get => _mcIssueType; set => this.RaiseAndSetIfChanged(ref _mcIssueType, value); }

        [DataMember]
        public string ShortDetail { get => _shortDetail; set => this.RaiseAndSetIfChanged(ref _shortDetail, value); }

        [DataMember]
        public string LongDetail { get => _longDetail; set => this.RaiseAndSetIfChanged(ref _longDetail, value); }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity MobileCredentialStatus: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class MobileCredentialStatus : ReactiveEntityBase
    {
        private int _mobileCredentialStatusId;
        private DateTime? _lastSuccessfulSyncDateTime;
        private string _latestAcsAccessDataHash;
        private int _availableCredentials = -1;
        private int _usedCredentials;
        private UpdateStateInfo _updateStateInfo;
        private List<McIssue> _issues = new List<McIssue>();

        [DataMember]
        public int MobileCredentialStatusId { get => _mobileCredentialStatusId; set => this.RaiseAndSetIfChanged(ref _mobileCredentialStatusId, value); }

        [DataMember]
        public DateTime? LastSuccessfulSyncDateTime { get => _lastSuccessfulSyncDateTime; set => this.RaiseAndSetIfChanged(ref _lastSuccessfulSyncDateTime, value); }

        [DataMember]
        public string LatestAcsAccessDataHash { get => _latestAcsAccessDataHash; set => this.RaiseAndSetIfChanged(ref _latestAcsAccessDataHash, value); }

        [DataMember]
        public int AvailableCredentials { get => _availableCredentials; set => this.RaiseAndSetIfChanged(ref _availableCredentials, value); }

        [DataMember]
        public int UsedCredentials { get => _usedCredentials; set => this.RaiseAndSetIfChanged(ref _usedCredentials, value); }

        [DataMember]
        public UpdateStateInfo UpdateStateInfo { get => _updateStateInfo; set => this.RaiseAndSetIfChanged(ref _updateStateInfo, value); }

        [DataMember]
        public List<McIssue> Issues { get => _issues; set => this.RaiseAndSetIfChanged(ref _issues, value); }

        [DataMember]
        public int EntityId { get => MobileCredentialStatusId; set => MobileCredentialStatusId = value; }
    }
}

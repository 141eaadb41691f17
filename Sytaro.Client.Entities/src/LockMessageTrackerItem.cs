using System;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity LockMessageTrackerItem: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class LockMessageTrackerItem : ReactiveEntityBase
    {
        private Guid _lockMessageUUID;
        private DateTime _createdDateTime;
        private DateTime _lastUpdatedDateTime;
        private DateTime _expireDateTime;
        private int _doorId;
        private LockMessageType _lockMessageType;
        private LockMessageStatus _lockMessageStatus;
        private int _totalMessageUnionCount;
        private int _currentMessageUnionNumber;
        private int _totalExpectedReponseBundleCount;
        private int _currentResponseBundleCount;

        [DataMember]
        public Guid LockMessageUUID { get => _lockMessageUUID; set => this.RaiseAndSetIfChanged(ref _lockMessageUUID, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime LastUpdatedDateTime { get => _lastUpdatedDateTime; set => this.RaiseAndSetIfChanged(ref _lastUpdatedDateTime, value); }

        [DataMember]
        public DateTime ExpireDateTime { get => _expireDateTime; set => this.RaiseAndSetIfChanged(ref _expireDateTime, value); }

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public LockMessageType LockMessageType { get => _lockMessageType; set => this.RaiseAndSetIfChanged(ref _lockMessageType, value); }

        [DataMember]
        public LockMessageStatus LockMessageStatus { get => _lockMessageStatus; set => this.RaiseAndSetIfChanged(ref _lockMessageStatus, value); }

        [DataMember]
        public int TotalMessageUnionCount { get => _totalMessageUnionCount; set => this.RaiseAndSetIfChanged(ref _totalMessageUnionCount, value); }

        [DataMember]
        public int CurrentMessageUnionNumber { get => _currentMessageUnionNumber; set => this.RaiseAndSetIfChanged(ref _currentMessageUnionNumber, value); }

        [DataMember]
        public int TotalExpectedReponseBundleCount { get => _totalExpectedReponseBundleCount; set => this.RaiseAndSetIfChanged(ref _totalExpectedReponseBundleCount, value); }

        [DataMember]
        public int CurrentResponseBundleCount { get => _currentResponseBundleCount; set => this.RaiseAndSetIfChanged(ref _currentResponseBundleCount, value); }
    }
}

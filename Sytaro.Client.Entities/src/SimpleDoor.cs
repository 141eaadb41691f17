using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Client.Entities.Util;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity SimpleDoor: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class SimpleDoor : ReactiveObject
    {
        private int _doorId;
        private string _externalId;
        private string _name;
        private string _locationName;
        private string _organizationName;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private DateTime? _lastUpdateDateTime;
        private DateTime _createdDateTime;
        private DoorType _doorType;
        private LockType _lockType;
        private string _batteryPowerRemaining;
        private bool _hasUpdates;
        private int? _controllerId;
        private bool _isDPSEnabled;
        private string _bluetoothAddresses;

        [DataMember]
        public int DoorId { get => _doorId; set => this.RaiseAndSetIfChanged(ref _doorId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string LocationName { get => _locationName; set => this.RaiseAndSetIfChanged(ref _locationName, value); }

        [DataMember]
        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public DateTime? LastUpdateDateTime { get => _lastUpdateDateTime; set => this.RaiseAndSetIfChanged(ref _lastUpdateDateTime, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DoorType DoorType { get => _doorType; set => this.RaiseAndSetIfChanged(ref _doorType, value); }

        [DataMember]
        public LockType LockType { get => _lockType; set => this.RaiseAndSetIfChanged(ref _lockType, value); }

        [DataMember]
        public string BatteryPowerRemaining { get => _batteryPowerRemaining; set => this.RaiseAndSetIfChanged(ref _batteryPowerRemaining, value); }

        [DataMember]
        public bool HasUpdates { get => _hasUpdates; set => this.RaiseAndSetIfChanged(ref _hasUpdates, value); }

        [DataMember]
        public int? ControllerId { get => _controllerId; set => this.RaiseAndSetIfChanged(ref _controllerId, value); }

        [DataMember]
        public bool IsDPSEnabled { get => _isDPSEnabled; set => this.RaiseAndSetIfChanged(ref _isDPSEnabled, value); }

        [DataMember]
        public string BluetoothAddresses { get => _bluetoothAddresses; set => this.RaiseAndSetIfChanged(ref _bluetoothAddresses, value); }


        private bool _includeInResults = true;
        /// <summary>
        /// Client only: shown by the current search filter. Every entity starts included, also one
        /// read from the server.
        /// </summary>
        public bool IncludeInResults { get => _includeInResults; set => this.RaiseAndSetIfChanged(ref _includeInResults, value); }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) => _includeInResults = true;

        private bool _isSelected;
        /// <summary>
        /// Client only: ticked in a list.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }

        private bool _isOnline;
        public bool IsOnline { get => _isOnline; set => this.RaiseAndSetIfChanged(ref _isOnline, value); }

        private bool _isOnlineAndConnectable;
        public bool IsOnlineAndConnectable { get => _isOnlineAndConnectable; set => this.RaiseAndSetIfChanged(ref _isOnlineAndConnectable, value); }

        private DoorStateNotification _doorStateNotification;
        public DoorStateNotification DoorStateNotification { get => _doorStateNotification; set => this.RaiseAndSetIfChanged(ref _doorStateNotification, value); }

        private DoorReaderStateNotification _doorReaderStateNotification;
        public DoorReaderStateNotification DoorReaderStateNotification { get => _doorReaderStateNotification; set => this.RaiseAndSetIfChanged(ref _doorReaderStateNotification, value); }

        /// <summary>
        /// Compares the data members, so a fresh list from the server changes only the doors that
        /// differ.
        /// </summary>
        public static IEqualityComparer<SimpleDoor> SimpleDoorComparer { get; } = new DataMemberComparer<SimpleDoor>();
    }
}

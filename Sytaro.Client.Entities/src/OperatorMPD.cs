using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity OperatorMPD: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class OperatorMPD : ReactiveEntityBase
    {
        private int _operatorMPDId;
        private string _externalId;
        private string _externalData;
        private Guid? _mPDId;
        private string _name;
        private string _comCode;
        private string _keyCode;
        private bool _enabled;
        private DateTime? _lastSyncedDateTime;
        private Guid _operatorUserGuid;
        private int? _organizationId;
        private Guid _organizationGuid;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int OperatorMPDId { get => _operatorMPDId; set => this.RaiseAndSetIfChanged(ref _operatorMPDId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember(IsRequired = false)]
        public Guid? MPDId { get => _mPDId; set => this.RaiseAndSetIfChanged(ref _mPDId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string ComCode { get => _comCode; set => this.RaiseAndSetIfChanged(ref _comCode, value); }

        [DataMember]
        public string KeyCode { get => _keyCode; set => this.RaiseAndSetIfChanged(ref _keyCode, value); }

        [DataMember]
        public bool Enabled { get => _enabled; set => this.RaiseAndSetIfChanged(ref _enabled, value); }

        [DataMember]
        public DateTime? LastSyncedDateTime { get => _lastSyncedDateTime; set => this.RaiseAndSetIfChanged(ref _lastSyncedDateTime, value); }

        [DataMember]
        public Guid OperatorUserGuid { get => _operatorUserGuid; set => this.RaiseAndSetIfChanged(ref _operatorUserGuid, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public int EntityId { get => OperatorMPDId; set => OperatorMPDId = value; }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }


        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        private bool _isSelected;
        /// <summary>
        /// Client only: ticked in a list.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }

        private string _operatorUserName;
        /// <summary>
        /// Client only: the user name of the device's operator.
        /// </summary>
        public string OperatorUserName { get => _operatorUserName; set => this.RaiseAndSetIfChanged(ref _operatorUserName, value); }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity AccessProfile: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class AccessProfile : ReactiveEntityBase
    {
        private int _accessProfileId;
        private string _name;
        private string _externalId;
        private string _externalData;
        private string _notes;
        private int? _organizationId;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private string _organizationName;
        private ICollection<AccessProfileDoorPrivilege> _doorsPrivileges;
        private ICollection<AccessProfileDoorGroupPrivilege> _doorGroupPrivileges;
        private ICollection<IPrivilegeItem> _combinedPrivileges;
        private ICollection<Credential> _credentials;
        private bool _deleteFlag;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int AccessProfileId { get => _accessProfileId; set => this.RaiseAndSetIfChanged(ref _accessProfileId, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }

        [DataMember]
        public ICollection<AccessProfileDoorPrivilege> DoorsPrivileges { get => _doorsPrivileges; set => this.RaiseAndSetIfChanged(ref _doorsPrivileges, value); }

        [DataMember]
        public ICollection<AccessProfileDoorGroupPrivilege> DoorGroupPrivileges { get => _doorGroupPrivileges; set => this.RaiseAndSetIfChanged(ref _doorGroupPrivileges, value); }

        [DataMember]
        public ICollection<IPrivilegeItem> CombinedPrivileges { get => _combinedPrivileges; set => this.RaiseAndSetIfChanged(ref _combinedPrivileges, value); }

        [DataMember]
        public ICollection<Credential> Credentials { get => _credentials; set => this.RaiseAndSetIfChanged(ref _credentials, value); }

        [DataMember]
        public int EntityId { get => AccessProfileId; set => AccessProfileId = value; }

        [DataMember]
        public string EntityName { get => Name; set => Name = value; }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }


        private bool _isSelected;
        /// <summary>
        /// Client only: ticked in a list.
        /// </summary>
        public bool IsSelected { get => _isSelected; set => this.RaiseAndSetIfChanged(ref _isSelected, value); }
    }
}

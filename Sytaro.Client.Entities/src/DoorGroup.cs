using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity DoorGroup: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class DoorGroup : CustomFieldsReactiveObject
    {
        private int _doorGroupId;
        private string _externalId;
        private string _doorGroupName;
        private string _notes;
        private bool _deleteFlag;
        private int? _organizationId;
        private Guid _organizationGuid;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private ICollection<CredentialDoorGroupPrivilege> _assignedCredentialDoorGroupPrivileges;
        private bool _autoEnroll;
        private bool _isDefault;
        private string _organizationName;
        private bool _shareWithChildrenOrgs;

        [DataMember]
        public int DoorGroupId { get => _doorGroupId; set => this.RaiseAndSetIfChanged(ref _doorGroupId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        /// <summary>
        /// ExternalData stands in CustomFieldsReactiveObject; this member carries it in the
        /// server's member order.
        /// </summary>
        [DataMember(Name = nameof(ExternalData))]
        private string ExternalDataMember { get => ExternalData; set => ExternalData = value; }

        [DataMember]
        public string DoorGroupName { get => _doorGroupName; set => this.RaiseAndSetIfChanged(ref _doorGroupName, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public int EntityId { get => DoorGroupId; set => DoorGroupId = value; }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public ICollection<CredentialDoorGroupPrivilege> AssignedCredentialDoorGroupPrivileges { get => _assignedCredentialDoorGroupPrivileges; set => this.RaiseAndSetIfChanged(ref _assignedCredentialDoorGroupPrivileges, value); }

        [DataMember]
        public bool AutoEnroll { get => _autoEnroll; set => this.RaiseAndSetIfChanged(ref _autoEnroll, value); }

        [DataMember]
        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        [DataMember]
        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }
    }
}

using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// One user group as written to an export file.
    /// </summary>
    [DataContract]
    public class ExportUserGroupDTO : ReactiveObject
    {
        private string _externalId;
        private string _userGroupName;
        private string _notes;
        private string _userList;
        private bool _enableAutoEnroll;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string UserGroupName { get => _userGroupName; set => this.RaiseAndSetIfChanged(ref _userGroupName, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public string UserList { get => _userList; set => this.RaiseAndSetIfChanged(ref _userList, value); }

        [DataMember]
        public bool EnableAutoEnroll { get => _enableAutoEnroll; set => this.RaiseAndSetIfChanged(ref _enableAutoEnroll, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }
    }
}

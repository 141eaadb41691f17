using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// One user group read from an import file.
    /// </summary>
    [DataContract]
    public class ImportUserGroupDTO : ReactiveObject
    {
        private string _externalId;
        private string _userGroupName;
        private string _notes;
        private string _userList;
        private bool _enableAutoEnroll;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private bool _forceUpdate;
        private Dictionary<string, string> _customFields = new Dictionary<string, string>();

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string UserGroupName { get => _userGroupName; set => this.RaiseAndSetIfChanged(ref _userGroupName, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        /// <summary>
        /// The users of the group as the import file lists them.
        /// </summary>
        [DataMember]
        public string UserList { get => _userList; set => this.RaiseAndSetIfChanged(ref _userList, value); }

        [DataMember]
        public bool EnableAutoEnroll { get => _enableAutoEnroll; set => this.RaiseAndSetIfChanged(ref _enableAutoEnroll, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public bool ForceUpdate { get => _forceUpdate; set => this.RaiseAndSetIfChanged(ref _forceUpdate, value); }

        /// <summary>
        /// The extra columns of an imported file by header; they are shown, not sent.
        /// </summary>
        public Dictionary<string, string> CustomFields { get => _customFields; set => this.RaiseAndSetIfChanged(ref _customFields, value); }
    }
}

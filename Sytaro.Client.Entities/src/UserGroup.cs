using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// A named group of users, served by IUserGroupService. The server side has no such entity yet; it
    /// is to carry these data members under these names.
    /// </summary>
    [DataContract]
    public class UserGroup : CustomFieldsReactiveObject
    {
        private int _userGroupId;
        private string _externalId;
        private string _userGroupName;
        private string _notes;
        private bool _isDefault;
        private bool _autoEnroll;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;

        [DataMember]
        public int UserGroupId { get => _userGroupId; set => this.RaiseAndSetIfChanged(ref _userGroupId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string UserGroupName { get => _userGroupName; set => this.RaiseAndSetIfChanged(ref _userGroupName, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        [DataMember]
        public bool AutoEnroll { get => _autoEnroll; set => this.RaiseAndSetIfChanged(ref _autoEnroll, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }
    }
}

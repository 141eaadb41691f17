using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity MobileCredentialUserDTO: the same data members under the
    /// same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class MobileCredentialUserDTO : ReactiveObject
    {
        private int _userId;
        private string _firstName;
        private string _lastName;
        private string _userName;
        private string _email;
        private bool _blocked;
        private List<MobileCredentialDTO> _credentials;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public string FirstName { get => _firstName; set => this.RaiseAndSetIfChanged(ref _firstName, value); }

        [DataMember]
        public string LastName { get => _lastName; set => this.RaiseAndSetIfChanged(ref _lastName, value); }

        [DataMember]
        public string UserName { get => _userName; set => this.RaiseAndSetIfChanged(ref _userName, value); }

        [DataMember]
        public string Email { get => _email; set => this.RaiseAndSetIfChanged(ref _email, value); }

        [DataMember]
        public bool Blocked { get => _blocked; set => this.RaiseAndSetIfChanged(ref _blocked, value); }

        [DataMember]
        public List<MobileCredentialDTO> Credentials { get => _credentials; set => this.RaiseAndSetIfChanged(ref _credentials, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }


        /// <summary>
        /// A copy to edit; the credential list is shared with this one.
        /// </summary>
        public MobileCredentialUserDTO Clone() => new MobileCredentialUserDTO
        {
            UserId = UserId,
            FirstName = FirstName,
            LastName = LastName,
            UserName = UserName,
            Email = Email,
            Blocked = Blocked,
            Credentials = Credentials,
            OrganizationGuid = OrganizationGuid,
            ShareWithChildrenOrgs = ShareWithChildrenOrgs
        };
    }
}

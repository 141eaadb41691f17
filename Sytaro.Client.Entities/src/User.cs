using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity User: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    [KnownType(typeof(IntegerWithDefault))]
    public class User : CustomFieldsReactiveObject
    {
        private int _userId;
        private string _externalId;
        private string _firstName;
        private string _lastName;
        private string _middleName;
        private string _userName;
        private string _email;
        private string _mobilePhone;
        private string _keyPadCode;
        private bool _blocked;
        private bool _blacklist;
        private bool _extendedOpening;
        private bool _controlledAP;
        private string _notes;
        private int? _portraitId;
        private IntegerWithDefault _validationPeriod;
        private ICollection<Credential> _assignedCredentials;
        private int? _organizationId;
        private Guid _organizationGuid;
        private string _organizationName;
        private bool _shareWithChildrenOrgs;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int UserId { get => _userId; set => this.RaiseAndSetIfChanged(ref _userId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        /// <summary>
        /// ExternalData stands in CustomFieldsReactiveObject; this member carries it in the
        /// server's member order.
        /// </summary>
        [DataMember(Name = nameof(ExternalData))]
        private string ExternalDataMember { get => ExternalData; set => ExternalData = value; }

        [DataMember]
        public string FirstName { get => _firstName; set => this.RaiseAndSetIfChanged(ref _firstName, value); }

        [DataMember]
        public string LastName { get => _lastName; set => this.RaiseAndSetIfChanged(ref _lastName, value); }

        [DataMember]
        public string MiddleName { get => _middleName; set => this.RaiseAndSetIfChanged(ref _middleName, value); }

        [DataMember]
        public string UserName { get => _userName; set => this.RaiseAndSetIfChanged(ref _userName, value); }

        [DataMember]
        public string Email { get => _email; set => this.RaiseAndSetIfChanged(ref _email, value); }

        [DataMember]
        public string MobilePhone { get => _mobilePhone; set => this.RaiseAndSetIfChanged(ref _mobilePhone, value); }

        [DataMember]
        public string KeyPadCode { get => _keyPadCode; set => this.RaiseAndSetIfChanged(ref _keyPadCode, value); }

        [DataMember]
        public bool Blocked { get => _blocked; set => this.RaiseAndSetIfChanged(ref _blocked, value); }

        [DataMember]
        public bool Blacklist { get => _blacklist; set => this.RaiseAndSetIfChanged(ref _blacklist, value); }

        [DataMember]
        public bool ExtendedOpening { get => _extendedOpening; set => this.RaiseAndSetIfChanged(ref _extendedOpening, value); }

        [DataMember]
        public bool ControlledAP { get => _controlledAP; set => this.RaiseAndSetIfChanged(ref _controlledAP, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public int? PortraitId { get => _portraitId; set => this.RaiseAndSetIfChanged(ref _portraitId, value); }

        [DataMember(EmitDefaultValue = false)]
        public IntegerWithDefault ValidationPeriod { get => _validationPeriod; set => this.RaiseAndSetIfChanged(ref _validationPeriod, value); }

        [DataMember]
        public ICollection<Credential> AssignedCredentials { get => _assignedCredentials; set => this.RaiseAndSetIfChanged(ref _assignedCredentials, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }


        private bool _includeInResults = true;
        /// <summary>
        /// Client only: shown by the current search filter. Every entity starts included, also one
        /// read from the server.
        /// </summary>
        public bool IncludeInResults { get => _includeInResults; set => this.RaiseAndSetIfChanged(ref _includeInResults, value); }

        [OnDeserializing]
        private void OnDeserializing(StreamingContext context) => _includeInResults = true;

        private bool _isNew = true;
        /// <summary>
        /// Client only. True for an entity made here; DataContractSerializer skips the initializer,
        /// so one read from the server is not new.
        /// </summary>
        public bool IsNew { get => _isNew; set => this.RaiseAndSetIfChanged(ref _isNew, value); }

        private Organization _organization;
        /// <summary>
        /// Client only: the user's organization, when looked up.
        /// </summary>
        public Organization Organization { get => _organization; set => this.RaiseAndSetIfChanged(ref _organization, value); }
    }
}

using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Organization: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Organization : CustomFieldsReactiveObject
    {
        private int _organizationId;
        private Guid _organizationGuid;
        private string _name;
        private bool _isMaster;
        private int _level;
        private string _notes;
        private string _externalId;
        private int? _parentId;
        private bool _deleteFlag;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public Guid ItemGuid { get => OrganizationGuid; set => OrganizationGuid = value; }

        [DataMember]
        public int EntityId { get => OrganizationId; set => OrganizationId = value; }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public bool IsMaster { get => _isMaster; set => this.RaiseAndSetIfChanged(ref _isMaster, value); }

        [DataMember]
        public int Level { get => _level; set => this.RaiseAndSetIfChanged(ref _level, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        /// <summary>
        /// ExternalData stands in CustomFieldsReactiveObject; this member carries it in the
        /// server's member order.
        /// </summary>
        [DataMember(Name = nameof(ExternalData))]
        private string ExternalDataMember { get => ExternalData; set => ExternalData = value; }

        [DataMember]
        public int? ParentId { get => _parentId; set => this.RaiseAndSetIfChanged(ref _parentId, value); }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }
    }
}

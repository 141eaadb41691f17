using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity TimeSchedule: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class TimeSchedule : ReactiveEntityBase
    {
        private int _timeScheduleId;
        private string _externalId;
        private string _externalData;
        private string _name;
        private string _notes;
        private bool _isDefault;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private int? _organizationId;
        private Guid _organizationGuid;
        private bool _shareWithChildrenOrgs;
        private ICollection<TimeInterval> _timeIntervals;
        private string _organizationName;
        private bool _deleteFlag;

        [DataMember]
        public int TimeScheduleId { get => _timeScheduleId; set => this.RaiseAndSetIfChanged(ref _timeScheduleId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public bool IsDefault { get => _isDefault; set => this.RaiseAndSetIfChanged(ref _isDefault, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public ICollection<TimeInterval> TimeIntervals { get => _timeIntervals; set => this.RaiseAndSetIfChanged(ref _timeIntervals, value); }

        [DataMember]
        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }

        [DataMember]
        public int EntityId { get => TimeScheduleId; set => TimeScheduleId = value; }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }


        /// <summary>
        /// Client only: TimeScheduleId under the name schedule pickers use.
        /// </summary>
        public int Id => TimeScheduleId;

        /// <summary>
        /// Client only: the name followed by the organization in brackets, when there is one.
        /// </summary>
        public string NameAndOrganizationName => string.IsNullOrEmpty(OrganizationName) ? Name : $"{Name} ({OrganizationName})";
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity Calendar: the same data members under the same names, so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class Calendar : ReactiveEntityBase
    {
        private int _calendarId;
        private string _externalId;
        private string _externalData;
        private string _name;
        private string _notes;
        private bool _isDefault;
        private int? _organizationId;
        private Guid _organizationGuid;
        private string _organizationName;
        private bool _shareWithChildrenOrgs;
        private bool _deleteFlag;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;
        private ICollection<CalendarEvent> _calendarEvents;

        [DataMember]
        public int CalendarId { get => _calendarId; set => this.RaiseAndSetIfChanged(ref _calendarId, value); }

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
        public int EntityId { get => CalendarId; set => CalendarId = value; }

        [DataMember]
        public int? OrganizationId { get => _organizationId; set => this.RaiseAndSetIfChanged(ref _organizationId, value); }

        [DataMember]
        public Guid OrganizationGuid { get => _organizationGuid; set => this.RaiseAndSetIfChanged(ref _organizationGuid, value); }

        [DataMember]
        public string OrganizationName { get => _organizationName; set => this.RaiseAndSetIfChanged(ref _organizationName, value); }

        [DataMember]
        public bool ShareWithChildrenOrgs { get => _shareWithChildrenOrgs; set => this.RaiseAndSetIfChanged(ref _shareWithChildrenOrgs, value); }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }

        [DataMember]
        public ICollection<CalendarEvent> CalendarEvents { get => _calendarEvents; set => this.RaiseAndSetIfChanged(ref _calendarEvents, value); }


        /// <summary>
        /// Client only: the name lists and lookups show.
        /// </summary>
        public string CalendarName => Name;
    }
}

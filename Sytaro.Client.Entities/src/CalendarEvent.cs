using System;
using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity CalendarEvent: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class CalendarEvent : ReactiveEntityBase
    {
        private int _calendarEventId;
        private int _calendarId;
        private Calendar _calendar;
        private string _name;
        private string _notes;
        private DateTime _startDateTime;
        private DateTime _endDateTime;
        private bool _allDay;

        [DataMember]
        public int CalendarEventId { get => _calendarEventId; set => this.RaiseAndSetIfChanged(ref _calendarEventId, value); }

        [DataMember]
        public int CalendarId { get => _calendarId; set => this.RaiseAndSetIfChanged(ref _calendarId, value); }

        [DataMember]
        public Calendar Calendar { get => _calendar; set => this.RaiseAndSetIfChanged(ref _calendar, value); }

        [DataMember]
        public string Name { get => _name; set => this.RaiseAndSetIfChanged(ref _name, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public DateTime StartDateTime { get => _startDateTime; set => this.RaiseAndSetIfChanged(ref _startDateTime, value); }

        [DataMember]
        public DateTime EndDateTime { get => _endDateTime; set => this.RaiseAndSetIfChanged(ref _endDateTime, value); }

        [DataMember]
        public bool AllDay { get => _allDay; set => this.RaiseAndSetIfChanged(ref _allDay, value); }

        [DataMember]
        public int EntityId { get => CalendarEventId; set => CalendarEventId = value; }


        private bool _deleted;
        /// <summary>
        /// Client only: removed in the calendar dialog.
        /// </summary>
        public bool Deleted { get => _deleted; set => this.RaiseAndSetIfChanged(ref _deleted, value); }
    }
}

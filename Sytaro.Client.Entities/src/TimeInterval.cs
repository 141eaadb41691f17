using System.Runtime.Serialization;
using ReactiveUI;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity TimeInterval: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class TimeInterval : ReactiveEntityBase
    {
        private int _timeIntervalId;
        private string _externalId;
        private string _externalData;
        private int _timeScheduleId;
        private TimeSchedule _timeSchedule;
        private int _startTimeMinutes;
        private int _duration;
        private bool _sunday;
        private bool _monday;
        private bool _tuesday;
        private bool _wednesday;
        private bool _thursday;
        private bool _friday;
        private bool _saturday;
        private bool _holiday;
        private bool _specialDay1;
        private bool _specialDay2;
        private bool _deleteFlag;

        [DataMember]
        public int TimeIntervalId { get => _timeIntervalId; set => this.RaiseAndSetIfChanged(ref _timeIntervalId, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public int TimeScheduleId { get => _timeScheduleId; set => this.RaiseAndSetIfChanged(ref _timeScheduleId, value); }

        [DataMember]
        public TimeSchedule TimeSchedule { get => _timeSchedule; set => this.RaiseAndSetIfChanged(ref _timeSchedule, value); }

        [DataMember]
        public int StartTimeMinutes { get => _startTimeMinutes; set => this.RaiseAndSetIfChanged(ref _startTimeMinutes, value); }

        [DataMember]
        public int Duration { get => _duration; set => this.RaiseAndSetIfChanged(ref _duration, value); }

        [DataMember]
        public bool Sunday { get => _sunday; set => this.RaiseAndSetIfChanged(ref _sunday, value); }

        [DataMember]
        public bool Monday { get => _monday; set => this.RaiseAndSetIfChanged(ref _monday, value); }

        [DataMember]
        public bool Tuesday { get => _tuesday; set => this.RaiseAndSetIfChanged(ref _tuesday, value); }

        [DataMember]
        public bool Wednesday { get => _wednesday; set => this.RaiseAndSetIfChanged(ref _wednesday, value); }

        [DataMember]
        public bool Thursday { get => _thursday; set => this.RaiseAndSetIfChanged(ref _thursday, value); }

        [DataMember]
        public bool Friday { get => _friday; set => this.RaiseAndSetIfChanged(ref _friday, value); }

        [DataMember]
        public bool Saturday { get => _saturday; set => this.RaiseAndSetIfChanged(ref _saturday, value); }

        [DataMember]
        public bool Holiday { get => _holiday; set => this.RaiseAndSetIfChanged(ref _holiday, value); }

        [DataMember]
        public bool SpecialDay1 { get => _specialDay1; set => this.RaiseAndSetIfChanged(ref _specialDay1, value); }

        [DataMember]
        public bool SpecialDay2 { get => _specialDay2; set => this.RaiseAndSetIfChanged(ref _specialDay2, value); }

        [DataMember]
        public int EntityId { get => TimeIntervalId; set => TimeIntervalId = value; }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ReactiveUI;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Entities
{
    /// <summary>
    /// Client side of the server entity SystemSchedule: the same data members under the same names,
    /// so WCF
    /// carries one into the other.
    /// </summary>
    [DataContract]
    public class SystemSchedule : ReactiveEntityBase
    {
        private int _systemScheduleId;
        private string _systemScheduleName;
        private string _notes;
        private string _externalId;
        private string _externalData;
        private SystemScheduleType _systemScheduleType;
        private string _cronExpression;
        private bool _enabled;
        private ICollection<AuditPullScheduleFilter> _auditPullScheduleFilters;
        private DateTime _lastScheduleRun;
        private bool _deleteFlag;
        private DateTime _createdDateTime;
        private DateTime _modifiedDateTime;

        [DataMember]
        public int SystemScheduleId { get => _systemScheduleId; set => this.RaiseAndSetIfChanged(ref _systemScheduleId, value); }

        [DataMember]
        public string SystemScheduleName { get => _systemScheduleName; set => this.RaiseAndSetIfChanged(ref _systemScheduleName, value); }

        [DataMember]
        public string Notes { get => _notes; set => this.RaiseAndSetIfChanged(ref _notes, value); }

        [DataMember]
        public string ExternalId { get => _externalId; set => this.RaiseAndSetIfChanged(ref _externalId, value); }

        [DataMember]
        public string ExternalData { get => _externalData; set => this.RaiseAndSetIfChanged(ref _externalData, value); }

        [DataMember]
        public SystemScheduleType SystemScheduleType { get => _systemScheduleType; set => this.RaiseAndSetIfChanged(ref _systemScheduleType, value); }

        [DataMember]
        public string CronExpression { get => _cronExpression; set => this.RaiseAndSetIfChanged(ref _cronExpression, value); }

        [DataMember]
        public bool Enabled { get => _enabled; set => this.RaiseAndSetIfChanged(ref _enabled, value); }

        [DataMember]
        public ICollection<AuditPullScheduleFilter> AuditPullScheduleFilters { get => _auditPullScheduleFilters; set => this.RaiseAndSetIfChanged(ref _auditPullScheduleFilters, value); }

        [DataMember]
        public DateTime LastScheduleRun { get => _lastScheduleRun; set => this.RaiseAndSetIfChanged(ref _lastScheduleRun, value); }

        [DataMember]
        public int EntityId { get => SystemScheduleId; set => SystemScheduleId = value; }

        [DataMember]
        public bool DeleteFlag { get => _deleteFlag; set => this.RaiseAndSetIfChanged(ref _deleteFlag, value); }

        [DataMember]
        public DateTime CreatedDateTime { get => _createdDateTime; set => this.RaiseAndSetIfChanged(ref _createdDateTime, value); }

        [DataMember]
        public DateTime ModifiedDateTime { get => _modifiedDateTime; set => this.RaiseAndSetIfChanged(ref _modifiedDateTime, value); }
    }
}

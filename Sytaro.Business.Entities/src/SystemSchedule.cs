/*
 * Stores a named, typed schedule driven by a cron expression, with an enabled switch, audit-pull
 * filters, a last-run time, and soft-delete and date-tracking fields. EntityId and EntityName map
 * to SystemScheduleId and SystemScheduleName.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    public class SystemSchedule : EntityBase, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        [DataMember]
        public int SystemScheduleId { get; set; }

        [DataMember]
        public string SystemScheduleName { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public SystemScheduleType SystemScheduleType { get; set; }

        [DataMember]
        public string CronExpression { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        public virtual ICollection<AuditPullScheduleFilter> AuditPullScheduleFilters { get; set; }

        public DateTime LastScheduleRun { get; set; }

        public SystemSchedule()
        {
            // Starts with an empty filter list, so items can be added without a null check.
            AuditPullScheduleFilters = new List<AuditPullScheduleFilter>();
            // LastScheduleRun starts at DateTime.MinValue, earlier than any real run time. Only
            // CreatedDateTime is set here, so ModifiedDateTime keeps default(DateTime) until
            // assigned.
            LastScheduleRun = DateTime.MinValue;
            CreatedDateTime = DateTime.UtcNow;
        }

        [DataMember]
        public int EntityId { get => SystemScheduleId; set => SystemScheduleId = value; }
        public string EntityName => SystemScheduleName;

        public bool DeleteFlag { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}

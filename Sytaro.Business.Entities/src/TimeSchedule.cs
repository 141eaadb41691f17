/*
 * Names a reusable time schedule owned by an organization, holding its TimeInterval rows, a
 * default marker, and soft-delete and date fields. The Index attributes declare single and
 * composite database indexes for lookups by external id, default flag, dates, organization and
 * deletion state.
 */
using System;
using System.Collections.Generic;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using static System.Collections.Specialized.BitVector32;
using NodaTime;
using Sytaro.Communication.Common;
using NodaTime.TimeZones;
using NodaTime.Text;

namespace Sytaro.Business.Entities
{
    public class TimeSchedule : EntityBase, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        /// <summary>
        /// Unlike Recipient and User, this constructor leaves CreatedDateTime and ModifiedDateTime
        /// at default(DateTime) until they are assigned.
        /// </summary>
        public TimeSchedule()
        {
        }

        [Key]
        [DataMember]
        public int TimeScheduleId { get; set; }

        [DataMember]
        [MaxLength(255)]
        [Index("IX_TimeSchedules_ExternalId")]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        /// <summary>
        /// The name of the time schedule
        /// </summary>
        [DataMember]
        [MaxLength(255)]
        public string Name { get; set; }

        /// <summary>
        /// User notes about this time schedule
        /// </summary>
        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// True if this is the system default for this system.
        /// </summary>
        [DataMember]
        [Index("IX_TimeSchedules_IsDefault")]
        public bool IsDefault { get; set; }

        // Properties for date tracking, audit
        [DataMember]
        [Index("IX_TimeSchedules_CreatedDateTime")]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        [Index("IX_TimeSchedules_ModifiedDateTime")]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        public int? OrganizationId { get; set; }
        /// <summary>
        /// The number in an Index attribute is the column's position within a composite index.
        /// OrganizationGuid is column 1 of both the DeleteFlag and the ShareWithChildrenOrgs
        /// composite indexes.
        /// </summary>
        [Index("IX_TimeSchedules_OrganizationGuid")]
        [Index("IX_TimeSchedules_OrganizationGuid_DeleteFlag", 1)]
        [Index("IX_TimeSchedules_OrganizationGuid_ShareWithChildrenOrgs", 1)]
        [DataMember]
        public Guid OrganizationGuid { get; set; }
        [Index("IX_TimeSchedules_OrganizationGuid_ShareWithChildrenOrgs", 2)]
        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        // private, internal members
        private ICollection<TimeInterval> _timeIntervals;
        /// <summary>
        /// Backed by a private field that no constructor fills, so TimeIntervals stays null until
        /// it is assigned or loaded.
        /// </summary>
        public virtual ICollection<TimeInterval> TimeIntervals { get => _timeIntervals; set => _timeIntervals = value; }

        /// <summary>
        /// NotMapped gives OrganizationName no database column, but DataMember still includes it in
        /// serialized data.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string OrganizationName { get; set; }

        [DataMember]
        public int EntityId { get => TimeScheduleId; set => TimeScheduleId = value; }
        public string EntityName => Name;

        /// <summary>
        /// DeleteFlag is column 2 of IX_TimeSchedules_OrganizationGuid_DeleteFlag, after
        /// OrganizationGuid.
        /// </summary>
        [Index("IX_TimeSchedules_DeleteFlag")]
        [Index("IX_TimeSchedules_OrganizationGuid_DeleteFlag", 2)]
        public bool DeleteFlag { get; set; }
    }
}

/*
 * Describes a named calendar owned by an organization that holds calendar events. It has the same
 * external-id, sharing, delete-flag and timestamp properties as AccessProfile. It has no
 * constructor, so CreatedDateTime and ModifiedDateTime start at DateTime.MinValue, and
 * CalendarEvents starts null until it is set or loaded.
 */
namespace Sytaro.Business.Entities
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Runtime.Serialization;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Common;

    public class Calendar : EntityBase, IIdentifiableEntity, IRemovableEntity, IDateTrackable
    {
        [Key]
        [DataMember]
        public int CalendarId { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string Name { get; set; }

        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// Nothing here limits how many calendars carry IsDefault.
        /// </summary>
        [DataMember]
        public bool IsDefault { get; set; }

        [DataMember]
        public int EntityId
        {
            get { return CalendarId; }
            set { CalendarId = value; }
        }

        [DataMember]
        public int? OrganizationId { get; set; }

        [DataMember]
        public Guid OrganizationGuid { get; set; }

        /// <summary>
        /// Marked both DataMember and NotMapped, so it travels in serialized form but never reaches
        /// the table.
        /// </summary>
        [DataMember]
        [NotMapped]
        public string OrganizationName { get; set; }

        [DataMember]
        public bool ShareWithChildrenOrgs { get; set; }

        [DataMember]
        public bool DeleteFlag { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        private ICollection<CalendarEvent> _calendarEvents;

        /// <summary>
        /// Virtual, so Entity Framework can lazy-load the events. Each CalendarEvent points back
        /// through its CalendarId foreign key.
        /// </summary>
        [DataMember]
        public virtual ICollection<CalendarEvent> CalendarEvents
        {
            get { return _calendarEvents; }
            set { _calendarEvents = value; }
        }

        /// <summary>
        /// A read-only alias of Name, unlike AccessProfile, whose EntityName also has a setter.
        /// </summary>
        public string EntityName
        {
            get
            {
                return Name;
            }
        }
    }
}

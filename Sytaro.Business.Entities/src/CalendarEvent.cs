/*
 * Stores one named event inside a calendar, tied to it by the CalendarId foreign key, with start
 * and end times and an all-day flag.
 */
namespace Sytaro.Business.Entities
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Common;

    public class CalendarEvent : EntityBase, IIdentifiableEntity
    {
        [Key]
        public int CalendarEventId { get; set; }

        public int CalendarId { get; set; }
        [ForeignKey("CalendarId")]
        public Calendar Calendar { get; set; }

        [MaxLength(255)]
        public string Name { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// No check here keeps EndDateTime after StartDateTime, and AllDay does not change either
        /// stored value.
        /// </summary>
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        public bool AllDay { get; set; }

        public int EntityId
        {
            get { return CalendarEventId; }
            set { CalendarEventId = value; }
        }

        public string EntityName
        {
            get { return Name; }
        }
    }
}

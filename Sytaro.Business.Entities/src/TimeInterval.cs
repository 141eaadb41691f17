/*
 * Defines one daily window of a TimeSchedule, linked by TimeScheduleId. The window has a start in
 * minutes, a duration, and separate flags for each weekday, holidays and two special days.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    public class TimeInterval : EntityBase, IIdentifiableEntity, IRemovableEntity
    {
        [Key]
        public int TimeIntervalId { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        public int TimeScheduleId { get; set; }
        [ForeignKey("TimeScheduleId")]
        public TimeSchedule TimeSchedule { get; set; }

        /// <summary>
        /// calculated from server timezone
        /// </summary>
        public int StartTimeMinutes { get; set; }
        public int Duration { get; set; }

        /// <summary>
        /// Each day flag is independent, so one interval can cover any mix of weekdays, holidays
        /// and special days.
        /// </summary>
        public bool Sunday { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        public bool Holiday { get; set; }
        public bool SpecialDay1 { get; set; }
        public bool SpecialDay2 { get; set; }

        public int EntityId { get => TimeIntervalId; set => TimeIntervalId = value; }

        public bool DeleteFlag { get; set; }

        /// <summary>
        /// EntityName is the same fixed text for every interval, so it cannot tell one interval
        /// from another.
        /// </summary>
        public string EntityName => "Time Interval";
    }
}

/*
 * Describes a repeating delivery timetable: an interval count and unit, a time of day, a start
 * date and the next due delivery. EntityId and EntityName expose the key and a readable summary.
 */
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytaro.Business.Entities
{
    [Serializable]
    [DataContract]
    public class DeliverySchedule : EntityBase, IIdentifiableEntity, IRemovableEntity
    {
        public DeliverySchedule()
        {
        }

        public int EntityId
        {
            get => DeliveryScheduleId;
            set => DeliveryScheduleId = value;
        }

        /// <summary>
        /// Built by string interpolation, so values are formatted with the current culture. For
        /// example, Interval 2 and DeliveryTime 08:30 give "Every 2 &lt;unit&gt; at 08:30:00
        /// starting &lt;StartDate&gt;".
        /// </summary>
        public string EntityName => $"Every {Interval} {DeliveryScheduleInterval} at {DeliveryTime} starting {StartDate}";

        /// <summary>
        /// DeleteFlag has no DataMember, so under the class's DataContract it is left out of
        /// data-contract serialization, as are EntityId and EntityName.
        /// </summary>
        public bool DeleteFlag { get; set; }

        [DataMember]
        public int DeliveryScheduleId { get; set; }

        [DataMember]
        [MaxLength(255)]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public int Interval { get; set; }

        [DataMember]
        public DeliveryScheduleInterval DeliveryScheduleInterval { get; set; }

        [DataMember]
        public TimeSpan DeliveryTime { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime NextDelivery { get; set; }
    }
}

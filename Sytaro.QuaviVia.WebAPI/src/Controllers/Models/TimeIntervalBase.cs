/*
 * Holds the fields common to time interval requests and responses: a start time in minutes, a
 * duration, and one flag for each weekday plus Holiday, SpecialDay1 and SpecialDay2. The extension
 * mappers copy these fields one by one, in both directions, between this shape and the
 * TimeInterval entity.
 */
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class TimeIntervalBase
    {
        [DataMember]
        public int TimeIntervalId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        /// <summary>
        /// The start point is given in minutes; Duration is copied unchanged by the mappers.
        /// </summary>
        [DataMember]
        public int StartTimeMinutes { get; set; }

        [DataMember]
        public int Duration { get; set; }
        
        [DataMember]
        public bool Sunday { get; set; }

        [DataMember]
        public bool Monday { get; set; }

        [DataMember]
        public bool Tuesday { get; set; }

        [DataMember]
        public bool Wednesday { get; set; }

        [DataMember]
        public bool Thursday { get; set; }

        [DataMember]
        public bool Friday { get; set; }

        [DataMember]
        public bool Saturday { get; set; }

        /// <summary>
        /// Holiday and the two special-day flags are mapped exactly like the weekday flags.
        /// </summary>
        [DataMember]
        public bool Holiday { get; set; }

        [DataMember]
        public bool SpecialDay1 { get; set; }

        [DataMember]
        public bool SpecialDay2 { get; set; }
    }
}

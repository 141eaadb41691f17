/*
 * Outgoing schedule, adding its intervals, its timestamps and its delete flag.
 */
using Sytaro.Business.Entities;
using Sytaro.QuaviVia.WebAPI.Models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class TimeScheduleResponse : TimeScheduleBase
    {
        /// <summary>
        /// ToResponse fills this with an empty list rather than null when the entity has no
        /// intervals.
        /// </summary>
        [DataMember]
        public ICollection<TimeIntervalResponse> TimeIntervals { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        public bool DeleteFlag { get; set; }
    }
}

/*
 * Incoming schedule payload, adding the intervals that are created with it.
 */
using Sytaro.Business.Entities;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class TimeScheduleRequest : TimeScheduleBase
    {
        /// <summary>
        /// On create, each element takes the schedule's TimeScheduleId as its parent.
        /// </summary>
        [DataMember]
        public ICollection<TimeIntervalRequest> TimeIntervals { get; set; }
    }
}

/*
 * Outgoing time interval, adding the owning schedule's id.
 */
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class TimeIntervalResponse : TimeIntervalBase
    {
        [DataMember]
        public int TimeScheduleId { get; set; }
    }
}

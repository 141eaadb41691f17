/*
 * Calendar as returned to clients: the shared fields plus events, the soft-delete flag and
 * timestamps, filled by CalendarEntityExtension.ToResponse with an event list that is never null.
 */
using Sytaro.Business.Entities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class CalendarResponse : CalendarBase
    {
        [DataMember]
        public IEnumerable<CalendarEvent> CalendarEvents { get; set; }

        [DataMember]
        public bool DeleteFlag { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
    }
}

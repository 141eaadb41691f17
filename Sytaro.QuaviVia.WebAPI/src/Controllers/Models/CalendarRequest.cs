/*
 * Calendar payload from clients: the shared fields plus optional events, each converted under this
 * request's CalendarId.
 */
using Sytaro.Business.Entities;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class CalendarRequest : CalendarBase
    {
        [DataMember]
        public IEnumerable<CalendarEvent> CalendarEvents { get; set; }
    }
}

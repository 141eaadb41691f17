/*
 * API-side calendar event, used inside both calendar requests and responses. AllDay is nullable so
 * a request can leave it out: create then treats it as false, and update keeps the stored value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class CalendarEvent
    {
        [DataMember] public int CalendarEventId { get; set; }

        [DataMember] public string Name { get; set; }

        [DataMember] public string Notes { get; set; }

        [Required]
        [DataMember] public DateTime StartDateTime { get; set; }

        [DataMember]  public DateTime EndDateTime { get; set; }

        [DataMember] public bool? AllDay { get; set; }
    }
}

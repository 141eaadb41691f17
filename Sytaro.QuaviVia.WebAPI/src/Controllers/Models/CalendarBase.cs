/*
 * Calendar fields shared by CalendarRequest and CalendarResponse, so a calendar carries the same
 * id, external id, name, notes and default flag in both directions.
 */
using Sytaro.Business.Entities;
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class CalendarBase
    {
        [DataMember]
        public int CalendarId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }

        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public bool IsDefault { get; set; }
    }
}

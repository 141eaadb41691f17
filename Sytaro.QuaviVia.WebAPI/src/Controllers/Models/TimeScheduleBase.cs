/*
 * Holds the fields shared by schedule requests and responses: id, external id and data, name,
 * notes and default flag.
 */
using System.Runtime.Serialization;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class TimeScheduleBase
    {
        [DataMember]
        public int TimeScheduleId { get; set; }

        [DataMember]
        public string ExternalId { get; set; }
        
        [DataMember]
        public string ExternalData { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Notes { get; set; }

        /// <summary>
        /// Both request mappers copy IsDefault straight from the request, without falling back.
        /// </summary>
        [DataMember]
        public bool IsDefault { get; set; }
    }
}

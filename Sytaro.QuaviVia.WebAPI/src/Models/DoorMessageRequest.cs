/*
 * Request naming a door by numeric id or external id, with a message type read by enum name and a
 * message UUID.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Sytaro.QuaviVia.WebAPI.Models
{
    public class DoorMessageRequest
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public DoorMessageType MessageType { get; set; }

        public int DoorId { get; set; }

        public string DoorExternalId { get; set; }

        public Guid MessageUuid { get; set; }
    }
}

/*
 * Carries one audit log record for output. It holds when the event occurred and its event code by
 * name, number, id and type. It also holds the source entity and credential with numeric and
 * external ids, the modifying operator, a user display name and the record's own timestamps.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json.Converters;
using Sytaro.Core.Enums;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    public class AuditLogResponse
    {
        [DataMember]
        public int AuditLogId { get; set; }

        [DataMember]
        public DateTime EventDateTime { get; set; }

        [DataMember]
        public string EventCodeName { get; set; }

        /// <summary>
        /// Json.NET writes this enum as its member name rather than its integer value, and reads it
        /// back the same way.
        /// </summary>
        [DataMember]
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        public EventCodeType EventCodeType { get; set; }

        [DataMember]
        public int EventCodeNumber { get; set; }

        [DataMember]
        public int EventCodeId { get; set; }

        [DataMember]
        public string SourceEntityName { get; set; }

        [DataMember]
        public int SourceEntityId { get; set; }

        /// <summary>
        /// Serialized by name, like EventCodeType.
        /// </summary>
        [DataMember]
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        public EventSourceType EventSourceType { get; set; }

        [DataMember]
        public int ModifiedByOperatorUserId { get; set; }

        [DataMember]
        public int SourceCredentialId { get; set; }

        [DataMember]
        public int SourceCredentialUserId { get; set; }

        [DataMember]
        public string SourceEntityExternalId { get; set; }

        [DataMember]
        public string SourceCredentialExternalId { get; set; }

        [DataMember]
        public string SourceCredentialUserExternalId { get; set; }

        [DataMember]
        public string SourceUserDisplayName { get; set; }

        [DataMember]
        public DateTime CreatedDateTime { get; set; }

        [DataMember]
        public DateTime ModifiedDateTime { get; set; }

        [DataMember]
        public int ReportedBattery { get; set; }
    }
}

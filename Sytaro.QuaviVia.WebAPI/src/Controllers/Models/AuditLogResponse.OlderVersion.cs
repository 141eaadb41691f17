/*
 * Defines the audit log response contract and the extension that maps an AuditLog entity onto it.
 * ToResponse copies the ID, timestamp and event type ID directly, and fills the two string fields
 * from methods on the entity itself, passing the external-ID lookup only to the details builder.
 */
using NodaTime;
using Sytaro.Business.Entities;
using Sytaro.Core;
using Sytaro.Core.Enums;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Linq;
using System.Net.Http;
using System.Web.Http.Description;

namespace Sytaro.QuaviVia.WebAPI.Controllers.Models
{
    [SwaggerSchema(Description = "AuditLog Response Contract")]
    public class AuditLogResponse
    {

        [SwaggerProperty(Description = "Auto-Generated AuditLogId. Primary Key of AuditLog Table", Required = true)]
        public int AuditLogId { get; set; }

        [SwaggerProperty(Description = "AuditLogTime in UTC.", Required = true)]
        public DateTime CreationTimestampUTC { get; set; }

        [SwaggerProperty(Description = "ID of the event from Event Type Table", Required = true)]
        public int EventMessageTypeId { get; set; }

        /// <summary>
        /// Filled by the entity's BuildEventMessageDescription rather than taken from a stored
        /// column.
        /// </summary>
        [SwaggerProperty(Description = "Door Name and time in local timezone", Required = false)]
        public string EventMessageDescription { get; set; }

        /// <summary>
        /// Holds a JSON string produced by BuildJSONRequest, so clients must parse it separately.
        /// </summary>
        [SwaggerProperty(Description = "Details Fields in Json Format.", Required = false, Format = "application/json")]
        public string AuditLogDetails { get; set; }
    }

    public static class AuditLogExtensions
    {
        /// <summary>
        /// The lookup is used only by BuildJSONRequest; the description is built without it.
        /// </summary>
        public static AuditLogResponse ToResponse(this AuditLog entity, ExternalIdLookupDictionaries lookup)
        {
            return new AuditLogResponse
            {
                AuditLogId = entity.AuditLogId,
                CreationTimestampUTC = entity.CreationTimestampUTC,
                EventMessageTypeId = entity.EventMessageTypeId,
                EventMessageDescription = entity.BuildEventMessageDescription(),
                AuditLogDetails = entity.BuildJSONRequest(lookup),
            };
        }
    }
}

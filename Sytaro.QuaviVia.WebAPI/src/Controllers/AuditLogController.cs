/*
 * Exposes read-only HTTP GET endpoints that return audit log entries as response models, selected
 * by all entries, by page, by start index, by date range, or by date range plus event source type.
 * Each action creates an AuditLogManager to fetch entities, then builds a fresh set of external-ID
 * lookup dictionaries and maps each entity through ToResponse with them. Empty results come back
 * as an empty list rather than null.
 */
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Enums;
using Sytaro.QuaviVia.WebAPI.Controllers.Models;
using Swashbuckle.Swagger.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Http;
using System.Web.Http.Description;

namespace Sytaro.QuaviVia.WebAPI.Controllers
{
    /// <summary>
    /// The class-level Authorize attribute applies to every action, so each endpoint requires an
    /// authenticated caller.
    /// </summary>
    [Authorize]
    [RoutePrefix("api/auditlog")]
    public class AuditLogController : ApiController
    {
        [HttpGet]
        [Route("getallauditlogs")]
        [ResponseType(typeof(IEnumerable<AuditLogResponse>))]
        [SwaggerOperation(OperationId = "GetAllAuditLogs", Tags = new[] { "AuditLog" })]
        public IEnumerable<AuditLogResponse> GetAllAuditLogs()
        {
            var manager = new AuditLogManager();
            var auditLogs = manager.GetAllAuditLogs();

            // The lookup is rebuilt on every request, which loads all users, credentials and doors
            // before any entry is mapped.
            ExternalIdLookupDictionaryProvider provider = new ExternalIdLookupDictionaryProvider();
            ExternalIdLookupDictionaries lookup = provider.GetLookupDictionaries();

            // Select is lazy, so ToResponse runs for each entry only when the serializer
            // enumerates the result.
            if (auditLogs.Any())
                return auditLogs.Select(x => x.ToResponse(lookup));
            else
                return new List<AuditLogResponse>();
        }

        [HttpGet]
        [Route("getlatestauditlogs")]
        [ResponseType(typeof(IEnumerable<AuditLogResponse>))]
        [SwaggerOperation(OperationId = "GetLatestAuditLogs", Tags = new[] { "AuditLog" })]
        public IEnumerable<AuditLogResponse> GetLatestAuditLogs(int maxCount, int pageNumber)
        {
            var manager = new AuditLogManager();
            // Pages are zero-based and converted to a row offset: maxCount 50 with pageNumber 2
            // gives a start index of 100, and pageNumber 0 starts at the first row.
            int dbStartIndex = pageNumber * maxCount;
            var auditLogs = manager.GetLatestAuditLogs(maxCount, dbStartIndex);

            ExternalIdLookupDictionaryProvider provider = new ExternalIdLookupDictionaryProvider();
            ExternalIdLookupDictionaries lookup = provider.GetLookupDictionaries();

            if (auditLogs.Any())
                return auditLogs.Select(x => x.ToResponse(lookup));
            else
                return new List<AuditLogResponse>();
        }

        [HttpGet]
        [Route("getauditlogsfromindex")]
        [ResponseType(typeof(IEnumerable<AuditLogResponse>))]
        [SwaggerOperation(OperationId = "GetAuditLogsFromIndex", Tags = new[] { "AuditLog" })]
        public IEnumerable<AuditLogResponse> GetAuditLogsFromIndex(int maxCount, int startingDBIndex)
        {
            var manager = new AuditLogManager();
            // Unlike GetLatestAuditLogs, the caller supplies the raw start index directly instead
            // of a page number.
            var auditLogs = manager.GetAuditLogsFromIndex(maxCount, startingDBIndex);

            ExternalIdLookupDictionaryProvider provider = new ExternalIdLookupDictionaryProvider();
            ExternalIdLookupDictionaries lookup = provider.GetLookupDictionaries();

            if (auditLogs.Any())
                return auditLogs.Select(x => x.ToResponse(lookup));
            else
                return new List<AuditLogResponse>();
        }


        [HttpGet]
        [Route("getauditlogsbydate")]
        [ResponseType(typeof(IEnumerable<AuditLogResponse>))]
        [SwaggerOperation(OperationId = "GetAuditLogsByDate", Tags = new[] { "AuditLog" })]
        public IEnumerable<AuditLogResponse> GetAuditLogsByDate(DateTime startDateUTC, DateTime endDateUTC)
        {
            var manager = new AuditLogManager();
            // Both bounds are passed through in UTC; the query itself is done by the manager.
            var auditLogs = manager.GetAuditLogs(startDateUTC, endDateUTC);

            ExternalIdLookupDictionaryProvider provider = new ExternalIdLookupDictionaryProvider();
            ExternalIdLookupDictionaries lookup = provider.GetLookupDictionaries();

            if (auditLogs.Any())
                return auditLogs.Select(x => x.ToResponse(lookup));
            else
                return new List<AuditLogResponse>();

        }

        [HttpGet]
        [Route("getauditlogsfiltered")]
        [ResponseType(typeof(IEnumerable<AuditLogResponse>))]
        [SwaggerOperation(OperationId = "GetAuditLogsFiltered", Tags = new[] { "AuditLog" })]
        public IEnumerable<AuditLogResponse> GetAuditLogsFiltered(DateTime startDateUTC, DateTime endDateUTC, EventSourceType eventSourceType)
        {
            var manager = new AuditLogManager();
            // The count of 10000 and start index of 0 are fixed here, so the caller cannot page
            // through this filtered query.
            var auditLogs = manager.GetLatestAuditLogsFiltered(startDateUTC, endDateUTC, eventSourceType, 10000, 0);

            ExternalIdLookupDictionaryProvider provider = new ExternalIdLookupDictionaryProvider();
            ExternalIdLookupDictionaries lookup = provider.GetLookupDictionaries();

            if (auditLogs.Any())
                return auditLogs.Select(x => x.ToResponse(lookup));
            else
                return new List<AuditLogResponse>();
        }

    }
}

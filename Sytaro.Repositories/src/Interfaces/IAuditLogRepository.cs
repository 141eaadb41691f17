/*
 * Declares the queries for reading AuditLog records, on top of the generic
 * IDataRepository<AuditLog> members. Most synchronous reads come in two forms: one takes a
 * caller-supplied CommonModelContext and one does not. All four Task-returning forms require the
 * context. Records are selected by an organization Guid array with either a time window or a count
 * and start offset, or by door, by user, or by audit hash code.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces {

    /// <summary>
    /// Interface for access to "AuditLog" data
    /// </summary>
    public interface IAuditLogRepository : IDataRepository<AuditLog> {
        IEnumerable<AuditLog> GetAuditLogs(CommonModelContext entityContext, Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime);
        IEnumerable<AuditLog> GetAuditLogs(Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime);
        /// <summary>
        /// Paged form: takes a record limit and a startIndex that defaults to 0 when omitted; the
        /// overload below names the limit maxCount instead.
        /// </summary>
        IEnumerable<AuditLog> GetAuditLogs(CommonModelContext entityContext, Guid[] organizationGuidFilter, int maxReturnedRecords, int startIndex = 0);
        IEnumerable<AuditLog> GetAuditLogs(Guid[] organizationGuidFilter, int maxCount, int startIndex = 0);
        /// <summary>
        /// Takes its starting point as dbIndex rather than startIndex, also defaulting to 0, and
        /// has no context-taking twin.
        /// </summary>
        IEnumerable<AuditLog> GetAuditLogsFromIndex(Guid[] organizationGuidFilter, int maxCount, int dbIndex = 0);
        IEnumerable<AuditLog> GetAuditLogsForDoor(int doorId, int maxCount, int startIndex = 0);
        /// <summary>
        /// minEventDateTime is nullable but has no default, so callers must pass it explicitly,
        /// null included, ahead of the optional startIndex.
        /// </summary>
        IEnumerable<AuditLog> GetAuditLogsForDoor(int doorId, int maxCount, DateTime? minEventDateTime, int startIndex = 0);
        IEnumerable<AuditLog> GetAuditLogsForUser(int userId, int maxCount, int startIndex = 0);
        AuditLog GetAuditLogByAuditHashCode(int hashCode);
        AuditLog GetAuditLogByAuditHashCode(CommonModelContext entityContext, int hashCode);
        IEnumerable<AuditLog> GetAuditLogsFiltered(Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime, EventSourceType eventSourceType);
        /// <summary>
        /// maxCount is an int? with no default, so it must be passed even when null, while
        /// startIndex defaults to 0; the overload above takes neither a count nor an offset.
        /// </summary>
        IEnumerable<AuditLog> GetAuditLogsFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime, EventSourceType eventSourceType, int? maxCount, int startIndex = 0);
        Task<IEnumerable<AuditLog>> GetAuditLogsFilteredAsync(CommonModelContext entityContext, Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime, EventSourceType eventSourceType, int? maxCount, int startIndex = 0);
        Task<IEnumerable<AuditLog>> GetAuditLogsAsync(CommonModelContext entityContext, Guid[] organizationGuidFilter, int maxReturnedRecords, int startIndex = 0);
        Task<IEnumerable<AuditLog>> GetAuditLogsForDoorAsync(CommonModelContext entityContext, int doorId, int maxReturnedRecords, DateTime? minEventDateTime, int startIndex = 0);
        Task<IEnumerable<AuditLog>> GetAuditLogsForUserAsync(CommonModelContext entityContext, int userId, int maxReturnedRecords, int startIndex = 0);
    }
}

/*
 * Reads audit log rows from the CommonModelContext through Entity Framework, filtered by
 * organization, time window, event source, door or credential user, and paged newest first or
 * walked by ascending id. Public overloads without a context open their own, set a command timeout
 * and delegate to the overload that takes a context. Those overloads build an IQueryable, often
 * through a private query builder, and run it with ToList or ToListAsync, so rows are loaded
 * before any context is disposed. Several of them time the round trip with a Stopwatch and pass
 * the result to LogQueryPerformance, which writes a log entry only above one second. Every public
 * read uses AsNoTracking, so the rows it returns are not tracked by the context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Communication.Logging;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.Data.Entity;

namespace Sytaro.Repositories
{
    /// <summary>
    /// MEF gives one shared instance to every importer of IAuditLogRepository, so the class keeps
    /// no per-call state: it has only constants, and each call uses either a context passed in or
    /// one it creates and disposes itself.
    /// </summary>
    [Export(typeof(IAuditLogRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuditLogRepository : DataRepositoryEventBase<AuditLog, CommonModelContext>, IAuditLogRepository, ILoggable
    {
        /// <summary>
        /// Both thresholds are in milliseconds and are compared with Stopwatch.ElapsedMilliseconds.
        /// The error threshold must stay above the warning one, because LogQueryPerformance tests
        /// it first; a lower value would make the Warning branch unreachable.
        /// </summary>
        private const int SLOW_QUERY_WARNING_THRESHOLD = 5000; // 5 seconds
        private const int SLOW_QUERY_ERROR_THRESHOLD = 15000; // 15 seconds

        /// <summary>
        /// Logs query performance and warns about slow queries
        /// </summary>
        private void LogQueryPerformance(string queryName, long elapsedMilliseconds, string additionalInfo = "")
        {
            // The tests run from the highest level down and each comparison is strict: 800 ms logs
            // nothing, 5000 ms logs Trace, 5001 ms logs Warning, 15000 ms still logs Warning and
            // 15001 ms logs Error. The additionalInfo text is appended to the message as given.
            if (elapsedMilliseconds > SLOW_QUERY_ERROR_THRESHOLD)
            {
                this.Log(new LogEntry(LoggingEventType.Error,
                    $"Very slow query detected: {queryName} took {elapsedMilliseconds}ms. {additionalInfo}"));
            }
            else if (elapsedMilliseconds > SLOW_QUERY_WARNING_THRESHOLD)
            {
                this.Log(new LogEntry(LoggingEventType.Warning,
                    $"Slow query detected: {queryName} took {elapsedMilliseconds}ms. {additionalInfo}"));
            }
            else if (elapsedMilliseconds > 1000)
            {
                // Log queries that take more than 1 second for monitoring
                this.Log(new LogEntry(LoggingEventType.Trace,
                    $"Query performance: {queryName} took {elapsedMilliseconds}ms. {additionalInfo}"));
            }
        }

        /// <summary>
        /// Build optimized query for filtered audit logs to avoid type conversion issues
        /// </summary>
        private IQueryable<AuditLog> BuildGetAuditLogsFilteredQuery(CommonModelContext entityContext, Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime, EventSourceType eventSourceType, int? maxCount, int startIndex)
        {
            // Build query using AsNoTracking for performance - build entirely on IQueryable to avoid conversion issues
            var query = entityContext.AuditLogs
                .AsNoTracking()
                .Where(x => x.EventSourceType == eventSourceType)
                .Where(x => x.EventDateTime >= startTime && x.EventDateTime <= endTime);

            // Add organization filter if specified
            if (organizationGuidFilter != null && organizationGuidFilter.Length > 0)
            {
                // Contains on a captured array becomes an SQL IN list of the GUIDs. A null or
                // empty array skips this filter, so rows of every organization are returned rather
                // than none.
                query = query.Where(x => organizationGuidFilter.Contains(x.OrganizationGuid));
            }

            // Order and apply pagination - keep everything as IQueryable
            query = query.OrderByDescending(x => x.EventDateTime);

            // With no maxCount the whole ordered window is returned and startIndex is ignored.
            // Ordering comes before Skip because Entity Framework rejects Skip on an unordered
            // query. For example, startIndex 40 with maxCount 20 gives the 41st to 60th newest
            // rows.
            if (maxCount.HasValue)
            {
                query = query.Skip(startIndex).Take(maxCount.Value);
            }

            // The query is returned unexecuted; it runs when the caller materializes it, which
            // must happen while entityContext is still alive.
            return query;
        }

        /// <summary>
        /// Build optimized query for audit logs with pagination
        /// </summary>
        private IQueryable<AuditLog> BuildGetAuditLogsQuery(CommonModelContext entityContext, Guid[] organizationGuidFilter, int maxReturnedRecords, int startIndex)
        {
            // Paging here is unconditional, so maxReturnedRecords is always applied, and a value
            // of 0 yields an empty page.
            IQueryable<AuditLog> query = entityContext.AuditLogs.AsNoTracking();

            // Add organization filter if specified
            if (organizationGuidFilter != null && organizationGuidFilter.Length > 0)
            {
                // The same organization rule as the filtered query applies: null or empty means no
                // organization restriction.
                query = query.Where(x => organizationGuidFilter.Contains(x.OrganizationGuid));
            }

            // Order and apply pagination
            return query
                .OrderByDescending(x => x.EventDateTime)
                .Skip(startIndex)
                .Take(maxReturnedRecords);
        }

        /// <summary>
        /// Build optimized query for door audit logs
        /// </summary>
        private IQueryable<AuditLog> BuildGetAuditLogsForDoorQuery(CommonModelContext entityContext, int doorId, DateTime? minEventDateTime, int maxReturnedRecords, int startIndex)
        {
            // Only door-sourced rows whose SourceEntityId matches doorId are kept, so the same id
            // under another EventSourceType is not returned.
            var query = entityContext.AuditLogs
                .AsNoTracking()
                .Where(x => x.SourceEntityId == doorId && x.EventSourceType == EventSourceType.Door);

            // Add date filter if specified
            if (minEventDateTime.HasValue)
            {
                // The lower bound is inclusive and there is no upper bound, so a row stamped
                // exactly at minEventDateTime is returned.
                query = query.Where(x => x.EventDateTime >= minEventDateTime.Value);
            }

            // Each page has the same shape as in the other builders: newest EventDateTime first,
            // skip startIndex rows, then take at most maxReturnedRecords.
            return query
                .OrderByDescending(x => x.EventDateTime)
                .Skip(startIndex)
                .Take(maxReturnedRecords);
        }

        /// <summary>
        /// Build optimized query for credential holder audit logs
        /// </summary>
        private IQueryable<AuditLog> BuildGetAuditLogsForUserQuery(CommonModelContext entityContext, int userId, int maxReturnedRecords, int startIndex)
        {
            // Only rows that the credential holder's locks reported are returned.
            return entityContext.AuditLogs
                .AsNoTracking()
                .Where(x => x.SourceCredentialUserId == userId && 
                           x.EventSourceType == EventSourceType.LockAudit)
                .OrderByDescending(x => x.EventDateTime)
                .Skip(startIndex)
                .Take(maxReturnedRecords);
        }
        protected override AuditLog AddEntity(CommonModelContext entityContext, AuditLog entity)
        {
            // DbSet.Add marks the entity as Added and returns it; the row is written only when the
            // context saves its changes.
            return entityContext.AuditLogs.Add(entity);
        }

        protected override AuditLog UpdateEntity(CommonModelContext entityContext, AuditLog entity)
        {
            // Returns the row in the same context whose AuditLogId equals entity.EntityId, or null
            // when there is none. This query is tracked, so changes made to the returned object
            // are seen by that context.
            var query = entityContext.AuditLogs.Where(e => e.AuditLogId == entity.EntityId);
            return query.FirstOrDefault();
        }

        protected override IEnumerable<AuditLog> GetEntities(CommonModelContext entityContext)
        {
            // Returns the deferred query over the whole table without AsNoTracking. It runs only
            // when enumerated, so the caller must enumerate it before entityContext is disposed.
            return from e in entityContext.AuditLogs select e;
        }

        protected override async Task<IEnumerable<AuditLog>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // Loads every audit log row into one list in a single round trip, and the context
            // tracks each of them.
            return await (from e in entityContext.AuditLogs select e).ToListAsync();
        }

        protected override AuditLog GetEntity(CommonModelContext entityContext, int id)
        {
            // Returns null when no row has the given AuditLogId.
            return (from e in entityContext.AuditLogs where e.AuditLogId == id select e).FirstOrDefault();
        }

        /// <summary>
        /// Filters on CreatedDateTime, not on EventDateTime like the other time-window queries.
        /// Both ends are inclusive and there is no paging, so the whole window is loaded into one
        /// list.
        /// </summary>
        public IEnumerable<AuditLog> GetAuditLogs(CommonModelContext entityContext, Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime)
        {
            var query = entityContext.AuditLogs.AsNoTracking()
                .Where(e => e.CreatedDateTime >= startTime && e.CreatedDateTime <= endTime);
            // The null-conditional test is false for both a null and an empty array, so either
            // case returns the rows of every organization in the window.
            if (organizationGuidFilter?.Length > 0)
            {
                query = query.Where(e => organizationGuidFilter.Contains(e.OrganizationGuid));
            }
            return query.ToList();
        }

        public IEnumerable<AuditLog> GetAuditLogs(Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime)
        {
            using (var entityContext = new CommonModelContext())
            {
                // CommandTimeout is in seconds, so each command from this context may run for up
                // to two minutes; every overload here that creates its own context sets the same
                // value.
                entityContext.Database.CommandTimeout = 120;
                // The list is materialized inside the using block, so the returned rows stay
                // usable after the context is disposed.
                return GetAuditLogs(entityContext, organizationGuidFilter, startTime, endTime);
            }
        }

        /// <summary>
        /// Optimized method to get audit logs filtered by source type and time range
        /// </summary>
        public IEnumerable<AuditLog> GetAuditLogsFiltered(Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime, EventSourceType eventSourceType)
        {
            using (var entityContext = new CommonModelContext())
            {
                entityContext.Database.CommandTimeout = 120;
                // Passes null for maxCount, so the full window is loaded with no paging and
                // startIndex stays 0.
                return GetAuditLogsFiltered(entityContext, organizationGuidFilter, startTime, endTime, eventSourceType, null);
            }
        }

        /// <summary>
        /// Optimized method to get audit logs filtered by source type and time range using shared context
        /// </summary>
        public IEnumerable<AuditLog> GetAuditLogsFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime, EventSourceType eventSourceType, int? maxCount, int startIndex = 0)
        {
            // The Stopwatch starts before the query is built, so the logged time covers building,
            // the database round trip and materialization of all rows.
            var stopwatch = Stopwatch.StartNew();
            
            var query = BuildGetAuditLogsFilteredQuery(entityContext, organizationGuidFilter, startTime, endTime, eventSourceType, maxCount, startIndex);
            var results = query.ToList();
            
            stopwatch.Stop();
            
            // Log performance metrics
            var orgCount = organizationGuidFilter?.Length ?? 0;
            // Used only in the log text; for example, a 36 hour window is logged as 1.5days under
            // the F1 format.
            var dateRange = (endTime - startTime).TotalDays;
            // The message carries the filter inputs and ResultCount; when maxCount is null, the
            // interpolation prints MaxCount= with nothing after it.
            LogQueryPerformance("GetAuditLogsFiltered", stopwatch.ElapsedMilliseconds, 
                $"EventSourceType={eventSourceType}, OrgCount={orgCount}, DateRange={dateRange:F1}days, ResultCount={results.Count}, MaxCount={maxCount}, StartIndex={startIndex}");
            
            return results;
        }

        /// <summary>
        /// Async version of GetAuditLogsFiltered for better performance
        /// </summary>
        public async Task<IEnumerable<AuditLog>> GetAuditLogsFilteredAsync(CommonModelContext entityContext, Guid[] organizationGuidFilter, DateTime startTime, DateTime endTime, EventSourceType eventSourceType, int? maxCount, int startIndex = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            
            var query = BuildGetAuditLogsFilteredQuery(entityContext, organizationGuidFilter, startTime, endTime, eventSourceType, maxCount, startIndex);
            // While this await is pending, the passed-in context must not start another operation,
            // because Entity Framework does not allow parallel operations on one context. The
            // elapsed time is wall time and includes any delay before the continuation resumes.
            var results = await query.ToListAsync();
            
            stopwatch.Stop();
            
            // Log performance metrics
            var orgCount = organizationGuidFilter?.Length ?? 0;
            var dateRange = (endTime - startTime).TotalDays;
            LogQueryPerformance("GetAuditLogsFilteredAsync", stopwatch.ElapsedMilliseconds, 
                $"EventSourceType={eventSourceType}, OrgCount={orgCount}, DateRange={dateRange:F1}days, ResultCount={results.Count}, MaxCount={maxCount}, StartIndex={startIndex}");
            
            return results;
        }

        public IEnumerable<AuditLog> GetAuditLogs(CommonModelContext entityContext, Guid[] organizationGuidFilter, int maxReturnedRecords, int startIndex = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            
            // Timed like the filtered variant but always paged; with no time filter, the page
            // comes from the newest rows across the selected organizations.
            var query = BuildGetAuditLogsQuery(entityContext, organizationGuidFilter, maxReturnedRecords, startIndex);
            var results = query.ToList();
            
            stopwatch.Stop();
            
            // Log performance metrics
            var orgCount = organizationGuidFilter?.Length ?? 0;
            LogQueryPerformance("GetAuditLogs", stopwatch.ElapsedMilliseconds, 
                $"OrgCount={orgCount}, ResultCount={results.Count}, MaxRecords={maxReturnedRecords}, StartIndex={startIndex}");
            
            return results;
        }

        /// <summary>
        /// Async version of GetAuditLogs with pagination for better performance
        /// </summary>
        public async Task<IEnumerable<AuditLog>> GetAuditLogsAsync(CommonModelContext entityContext, Guid[] organizationGuidFilter, int maxReturnedRecords, int startIndex = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            
            var query = BuildGetAuditLogsQuery(entityContext, organizationGuidFilter, maxReturnedRecords, startIndex);
            var results = await query.ToListAsync();
            
            stopwatch.Stop();
            
            // Log performance metrics
            var orgCount = organizationGuidFilter?.Length ?? 0;
            LogQueryPerformance("GetAuditLogsAsync", stopwatch.ElapsedMilliseconds, 
                $"OrgCount={orgCount}, ResultCount={results.Count}, MaxRecords={maxReturnedRecords}, StartIndex={startIndex}");
            
            return results;
        }

        public IEnumerable<AuditLog> GetAuditLogs(Guid[] organizationGuidFilter, int maxCount, int startIndex = 0)
        {
            using (var entityContext = new CommonModelContext())
            {
                entityContext.Database.CommandTimeout = 120;
                return GetAuditLogs(entityContext, organizationGuidFilter, maxCount, startIndex);
            }
        }

        /// <summary>
        /// Walks the table forward by primary key instead of by page offset.
        /// </summary>
        public IEnumerable<AuditLog> GetAuditLogsFromIndex(Guid[] organizationGuidFilter, int maxCount, int dbIndex = 0)
        {
            using (var entityContext = new CommonModelContext())
            {
                entityContext.Database.CommandTimeout = 120;
                return GetAuditLogsFromIndex(entityContext, organizationGuidFilter, maxCount, dbIndex);
            }
        }

        public IEnumerable<AuditLog> GetAuditLogsFromIndex(CommonModelContext entityContext, Guid[] organizationGuidFilter, int maxCount, int dbIndex = 0)
        {
            // dbIndex is inclusive: a row whose AuditLogId equals dbIndex is returned, so resuming
            // after a batch needs the last id seen plus one to avoid repeating that row.
            var incidents = entityContext.AuditLogs.AsNoTracking().Where(x => x.AuditLogId >= dbIndex);

            if (organizationGuidFilter?.Length > 0)
            {
                incidents = incidents.Where(x => organizationGuidFilter.Contains(x.OrganizationGuid));
            }

            // Ascending id order before Take makes each batch hold the lowest matching ids. For
            // example, dbIndex 100 with maxCount 50 returns up to 50 rows with ids from 100
            // upward. Unlike most readers here, this one is neither timed nor logged.
            return incidents.OrderBy(x => x.AuditLogId).Take(maxCount).ToList();
        }

        public IEnumerable<AuditLog> GetAuditLogsForDoor(CommonModelContext entityContext, int doorId, int maxReturnedRecords, int startIndex = 0)
        {
            // Applies the same door filter and paging as the door query builder but has no date
            // bound, and it runs without timing or logging.
            return entityContext.AuditLogs.AsNoTracking()
                .Where(x => x.SourceEntityId == doorId && x.EventSourceType == EventSourceType.Door)
                .OrderByDescending(x => x.EventDateTime)
                .Skip(startIndex)
                .Take(maxReturnedRecords)
                .ToList();
        }

        /// <summary>
        /// Passing null for minEventDateTime gives the same rows as the overload without a date,
        /// but this overload is timed and logged.
        /// </summary>
        public IEnumerable<AuditLog> GetAuditLogsForDoor(CommonModelContext entityContext, int doorId, int maxReturnedRecords, DateTime? minEventDateTime, int startIndex = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            
            var query = BuildGetAuditLogsForDoorQuery(entityContext, doorId, minEventDateTime, maxReturnedRecords, startIndex);
            var results = query.ToList();
            
            stopwatch.Stop();
            
            // Log performance metrics
            var dateFilter = minEventDateTime.HasValue ? $"MinDate={minEventDateTime:yyyy-MM-dd}" : "NoDateFilter";
            // The message shows only the date part of minEventDateTime, because of the yyyy-MM-dd
            // format, even when the bound has a time of day.
            LogQueryPerformance("GetAuditLogsForDoor", stopwatch.ElapsedMilliseconds, 
                $"DoorId={doorId}, {dateFilter}, ResultCount={results.Count}, MaxRecords={maxReturnedRecords}, StartIndex={startIndex}");
            
            return results;
        }

        /// <summary>
        /// Async version of GetAuditLogsForDoor for better performance
        /// </summary>
        public async Task<IEnumerable<AuditLog>> GetAuditLogsForDoorAsync(CommonModelContext entityContext, int doorId, int maxReturnedRecords, DateTime? minEventDateTime, int startIndex = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            
            var query = BuildGetAuditLogsForDoorQuery(entityContext, doorId, minEventDateTime, maxReturnedRecords, startIndex);
            var results = await query.ToListAsync();
            
            stopwatch.Stop();
            
            // Log performance metrics
            var dateFilter = minEventDateTime.HasValue ? $"MinDate={minEventDateTime:yyyy-MM-dd}" : "NoDateFilter";
            LogQueryPerformance("GetAuditLogsForDoorAsync", stopwatch.ElapsedMilliseconds, 
                $"DoorId={doorId}, {dateFilter}, ResultCount={results.Count}, MaxRecords={maxReturnedRecords}, StartIndex={startIndex}");
            
            return results;
        }

        /// <summary>
        /// A call with two or three int arguments binds to this overload; passing null or a
        /// DateTime as the third argument selects the timed overload below.
        /// </summary>
        public IEnumerable<AuditLog> GetAuditLogsForDoor(int doorId, int maxCount, int startIndex = 0)
        {
            using (var entityContext = new CommonModelContext())
            {
                entityContext.Database.CommandTimeout = 120;
                return GetAuditLogsForDoor(entityContext, doorId, maxCount, startIndex);
            }
        }

        public IEnumerable<AuditLog> GetAuditLogsForDoor(int doorId, int maxCount, DateTime? minEventDateTime, int startIndex = 0)
        {
            using (var entityContext = new CommonModelContext())
            {
                entityContext.Database.CommandTimeout = 120;
                return GetAuditLogsForDoor(entityContext, doorId, maxCount, minEventDateTime, startIndex);
            }
        }

        /// <summary>
        /// Matches rows by SourceCredentialUserId with EventSourceType LockAudit and pages them
        /// newest first; a user with no such rows gets an empty list.
        /// </summary>
        public IEnumerable<AuditLog> GetAuditLogsForUser(CommonModelContext entityContext, int userId, int maxReturnedRecords, int startIndex = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            
            var query = BuildGetAuditLogsForUserQuery(entityContext, userId, maxReturnedRecords, startIndex);
            var results = query.ToList();
            
            stopwatch.Stop();
            
            // Log performance metrics
            LogQueryPerformance("GetAuditLogsForUser", stopwatch.ElapsedMilliseconds, 
                $"UserId={userId}, ResultCount={results.Count}, MaxRecords={maxReturnedRecords}, StartIndex={startIndex}");
            
            return results;
        }

        /// <summary>
        /// Async version of GetAuditLogsForUser for better performance
        /// </summary>
        public async Task<IEnumerable<AuditLog>> GetAuditLogsForUserAsync(CommonModelContext entityContext, int userId, int maxReturnedRecords, int startIndex = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            
            var query = BuildGetAuditLogsForUserQuery(entityContext, userId, maxReturnedRecords, startIndex);
            var results = await query.ToListAsync();
            
            stopwatch.Stop();
            
            // Log performance metrics
            LogQueryPerformance("GetAuditLogsForUserAsync", stopwatch.ElapsedMilliseconds, 
                $"UserId={userId}, ResultCount={results.Count}, MaxRecords={maxReturnedRecords}, StartIndex={startIndex}");
            
            return results;
        }

        public IEnumerable<AuditLog> GetAuditLogsForUser(int userId, int maxCount, int startIndex = 0)
        {
            using (var entityContext = new CommonModelContext())
            {
                entityContext.Database.CommandTimeout = 120;
                return GetAuditLogsForUser(entityContext, userId, maxCount, startIndex);
            }
        }

        public AuditLog GetAuditLogByAuditHashCode(int hashCode)
        {
            using (var entityContext = new CommonModelContext())
            {
                entityContext.Database.CommandTimeout = 120;
                return GetAuditLogByAuditHashCode(entityContext, hashCode);
            }
        }

        public AuditLog GetAuditLogByAuditHashCode(CommonModelContext entityContext, int hashCode)
        {
            // FirstOrDefault runs without ordering, so if several rows share the EventHash, which
            // one comes back is not defined; null is returned when none match.
            return (from item in entityContext.AuditLogs.AsNoTracking() where item.EventHash == hashCode select item).FirstOrDefault();
        }
    }
}

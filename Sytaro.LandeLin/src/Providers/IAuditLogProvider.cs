using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedFilter;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Provides a way to access <see cref="AuditLog"/> data.
    /// </summary>
    public interface IAuditLogProvider :
        IDynamicDataProvider<AuditLog>,
        IDisposable
    {
        /// <summary>
        /// Time of the latest refresh that the provider keeps; nothing in this interface sets it.
        /// </summary>
        DateTime LastRefreshDateTime { get; }

        /// <summary>
        /// Gets all available <see cref="AuditLog"/> entries.
        /// </summary>
        /// <returns></returns>
        IEnumerable<AuditLog> GetAllAuditLogs();

        /// <summary>
        /// Gets the specified <see cref="AuditLog"/> entries within the specified time range.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime);

        /// <summary>
        /// Asynchronously gets the specified <see cref="AuditLog"/> entries within the specified time range.
        /// </summary>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <returns></returns>
        Task<IEnumerable<AuditLog>> GetAuditLogsAsync(DateTime startTime, DateTime endTime);

        /// <summary>
        /// The task yields only Unit and no entries, so callers read results from the provider's
        /// data and check HasMoreAuditLogs before asking again.
        /// </summary>
        Task<Unit> GetMoreAuditLogsAsync();

        /// <summary>
        /// maxCount defaults to 5000 and startIndex to 0, so passing only doorId asks for up to
        /// 5000 entries from the start. The task yields Unit, not the entries.
        /// </summary>
        Task<Unit> PullTopDoorSpecificAuditsAsync(int doorId, int maxCount = 5000, int startIndex = 0);

        /// <summary>
        /// Same defaults and Unit result as the door form above, scoped by userId instead.
        /// </summary>
        Task<Unit> PullTopUserSpecificAuditsAsync(int userId, int maxCount = 5000, int startIndex = 0);

        bool HasMoreAuditLogs { get; }

        /// <summary>
        /// Processes the supplied <see cref="AuditLog"/> content and returns any new log entries as an <see cref="AuditLog"/> List.
        /// </summary>
        /// <param name="auditLogCardFile"></param>
        /// <returns></returns>
        IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile);

        /// <summary>
        /// Async version of <see cref="SaveAuditLogCardFile(byte[], byte[])"/>.
        /// </summary>
        /// <param name="auditLogCardFile"></param>
        /// <param name="sourceCryptoIdFile"></param>
        /// <returns></returns>
        Task<IEnumerable<AuditLog>> SaveAuditLogCardFileAsync(byte[] auditLogCardFile, byte[] sourceCryptoIdFile);

        /// <summary>
        /// Saves the specified <see cref="AuditLog"/>.
        /// </summary>
        /// <param name="auditLog"></param>
        /// <returns></returns>
        [Obsolete]
        AuditLog SaveAuditLog(AuditLog auditLog);

        /// <summary>
        /// Async version of <see cref="SaveAuditLog(AuditLog)"/>.
        /// </summary>
        /// <param name="auditLog"></param>
        /// <returns></returns>
        [Obsolete]
        Task<AuditLog> SaveAuditLogAsync(AuditLog auditLog);

        /// <summary>
        /// Saves the supplied <see cref="AuditLog"/> items.
        /// </summary>
        /// <param name="auditLogs"></param>
        [Obsolete]
        void SaveAuditLogs(IEnumerable<AuditLog> auditLogs);

        /// <summary>
        /// Async version of <see cref="SaveAuditLogs(IEnumerable{AuditLog})"/>.
        /// </summary>
        /// <param name="auditLogs"></param>
        /// <returns></returns>
        [Obsolete]
        Task SaveAuditLogsAsync(IEnumerable<AuditLog> auditLogs);

        /// <summary>
        /// Used to request refresh external server-side caches which reference audit logs.
        /// </summary>
        void RequestExternalEventUpdate();

        /// <summary>
        /// EventCode is qualified as Core.Enums.EventCode because this file does not import
        /// Sytaro.Core.Enums.
        /// </summary>
        void LogRemoteDoorBatchEvent(Core.Enums.EventCode code, RemoteDoorBatch remoteDoorBatch);
        Task RebuildAsync();

        /// <summary>
        /// Returns only ids, while the two members below return whole AuditLog entries for the same
        /// filter group. The ids have the shape SetFilterResults takes.
        /// </summary>
        Task<IEnumerable<int>> GetAuditLogsByIdUsingFiltersAsync(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);
        Task<IEnumerable<AuditLog>> GetAuditLogsUsingFiltersAsync(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);
        IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);

        /// <summary>
        /// Yields a sequence of filter groups, not just the one passed in.
        /// </summary>
        Task<IEnumerable<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>> SaveAdvancedFilterAsync(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);
        Task RemoveSavedAdvancedFilter(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);

        /// <summary>
        /// Despite the Async suffix this returns an IObservable of a list, not a Task, so it is
        /// subscribed to rather than awaited.
        /// </summary>
        IObservable<List<AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>>> GetSavedAdvancedSearchFiltersAsync();

        /// <summary>
        /// Paired with ClearFilterResults. Ids set here stay in place until cleared.
        /// </summary>
        void SetFilterResults(IEnumerable<int> ids);
        void ClearFilterResults();
    }
}

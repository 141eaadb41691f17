/*
 * Extends the int-keyed NotificationEvent provider with time-range queries, paging, saved advanced
 * filters and a filter-results mode. Paging works in two ways: GetLatestRecords takes a count and
 * a start index, and GetMoreNotificationEventsAsync works with the settable
 * HasMoreNotificationEvents flag. Filters are AdvancedFilterGroup values over
 * NotificationEventSearchableProperties. They can be saved, removed and listed, or run to get
 * matching event ids or events.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums.AdvancedFilter;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface INotificationEventProvider : IDynamicDataProvider<NotificationEvent>
    {
        Task<IEnumerable<NotificationEvent>> GetRecordsAsync(DateTime startTime, DateTime endTime);
        IEnumerable<NotificationEvent> GetRecords(DateTime startTime, DateTime endTime);

        /// <summary>
        /// startIndex defaults to 0, so a call that passes only maxCount reads from the start.
        /// </summary>
        IEnumerable<NotificationEvent> GetLatestRecords(int maxCount, int startIndex = 0);

        Task<Unit> GetMoreNotificationEventsAsync();

        bool HasMoreNotificationEvents { get; set; }

        Task<IEnumerable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>> SaveAdvancedFilterAsync(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);
        Task RemoveSavedAdvancedFilter(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);
        /// <summary>
        /// Returns an IObservable rather than a Task, so subscribers receive each complete list of
        /// saved filter groups.
        /// </summary>
        IObservable<List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>> GetSavedAdvancedSearchFiltersAsync();


        Task<IEnumerable<int>> GetNotificationEventsIdUsingFiltersAsync(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);
        /// <summary>
        /// Blocking counterpart of the id query above; it returns the matched event ids.
        /// </summary>
        IEnumerable<int> GetNOtificaitonEventsByIdUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);

        Task<IEnumerable<NotificationEvent>> GetNotificationEventsUsingFiltersAsync(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);
        IEnumerable<NotificationEvent> GetNotificationEventsUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);

        /// <summary>
        /// Takes the events to hold as the current filter results; ClearFilterResults drops them
        /// again.
        /// </summary>
        void SetFilterResults(IEnumerable<NotificationEvent> matchedEvents);
        void ClearFilterResults();


        Task<IEnumerable<SimpleKeyValuePair>> GetNotificationsAsKeyValuePairAsync();
        Task<AssistanceActionNotification> GetAssistanceActionDetailsAsync(NotificationEvent notificationEvent);
    }
}

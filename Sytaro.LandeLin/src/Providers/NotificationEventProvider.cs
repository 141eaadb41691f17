using Akavache;
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Client-side cache of the notification events the server generated, keyed by
    /// NotificationEventId: the latest page first, older pages on request, and the results of an
    /// advanced search in place of the pages while one is shown. Saved searches are kept in the
    /// user's blob cache.
    /// </summary>
    public class NotificationEventProvider : BaseProvider, INotificationEventProvider, IDisposable
    {
        private const int EVENT_PAGE_SIZE = 1000;
        private const string SavedSearchesKey = "SavedNotificationEventAdvancedSearches";
        private readonly ISourceCache<NotificationEvent, int> _source = new SourceCache<NotificationEvent, int>(x => x.NotificationEventId);
        private readonly IObservableCache<NotificationEvent, int> _all;
        private readonly IServiceFactory _serviceFactory;
        private readonly IDisposable _cleanup;
        private int _currentPageIndex;
        private bool _hasMoreNotificationEvents;

        public NotificationEventProvider(IServiceFactory serviceFactory = null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _all = _source.AsObservableCache();
            _cleanup = new CompositeDisposable(_all, _source);
        }

        public IObservableCache<NotificationEvent, int> All => _all;

        public bool HasMoreNotificationEvents
        {
            get => _hasMoreNotificationEvents;
            set => this.RaiseAndSetIfChanged(ref _hasMoreNotificationEvents, value);
        }

        /// <summary>
        /// Reloads the latest page.
        /// </summary>
        public Task<Unit> RefreshAsync()
        {
            return Task.Run(() =>
            {
                _currentPageIndex = 0;
                GetLatestRecords(EVENT_PAGE_SIZE);
                return Unit.Default;
            });
        }

        public void ClearCache()
        {
            _source.Clear();
            _currentPageIndex = 0;
            HasMoreNotificationEvents = false;
        }

        public Task<Unit> GetMoreNotificationEventsAsync()
        {
            return Task.Run(() =>
            {
                _currentPageIndex += 1;
                GetLatestRecords(EVENT_PAGE_SIZE, _currentPageIndex * EVENT_PAGE_SIZE);
                return Unit.Default;
            });
        }

        /// <summary>
        /// Adds the page to the cache. A full page means older events may be left.
        /// </summary>
        public IEnumerable<NotificationEvent> GetLatestRecords(int maxCount, int startIndex = 0)
        {
            IEnumerable<NotificationEvent> events = new List<NotificationEvent>();
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                events = client.GetLatestNotificationEvents(maxCount, startIndex).ToList();
            });

            HasMoreNotificationEvents = events.Count() == maxCount;
            _source.AddOrUpdate(events);
            return events;
        }

        public IEnumerable<NotificationEvent> GetRecords(DateTime startTime, DateTime endTime)
        {
            IEnumerable<NotificationEvent> events = new List<NotificationEvent>();
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                events = client.GetLatest(startTime, endTime).ToList();
            });
            return events;
        }

        public Task<IEnumerable<NotificationEvent>> GetRecordsAsync(DateTime startTime, DateTime endTime)
        {
            return Task.Run(() => GetRecords(startTime, endTime));
        }

        public async Task<IEnumerable<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>> SaveAdvancedFilterAsync(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            var savedGroups = new List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>(
                await BlobCache.UserAccount.GetOrCreateObject(SavedSearchesKey, NewSavedFilterList));

            // A search saved under the same name is replaced.
            savedGroups.RemoveAll(x => x.SavedFilterName == filterGroup.SavedFilterName);
            savedGroups.Add(filterGroup);

            await BlobCache.UserAccount.InsertObject(SavedSearchesKey, savedGroups);
            return savedGroups;
        }

        public async Task RemoveSavedAdvancedFilter(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            var savedGroups = new List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>(
                await BlobCache.UserAccount.GetOrCreateObject(SavedSearchesKey, NewSavedFilterList));
            savedGroups.RemoveAll(x => x.SavedFilterName == filterGroup.SavedFilterName);
            await BlobCache.UserAccount.InsertObject(SavedSearchesKey, savedGroups);
        }

        public IObservable<List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>> GetSavedAdvancedSearchFiltersAsync()
        {
            return Observable.Defer(() => BlobCache.UserAccount.GetOrCreateObject(SavedSearchesKey, NewSavedFilterList));
        }

        private static List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>> NewSavedFilterList()
        {
            return new List<AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string>>();
        }

        public Task<IEnumerable<int>> GetNotificationEventsIdUsingFiltersAsync(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            return Task.Run(() => GetNOtificaitonEventsByIdUsingFilters(filterGroup));
        }

        public IEnumerable<int> GetNOtificaitonEventsByIdUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<int> ids = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                ids = client.GetNotificationEventsByIdUsingFilters(filterGroup);
            });
            return ids;
        }

        public Task<IEnumerable<NotificationEvent>> GetNotificationEventsUsingFiltersAsync(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            return Task.Run(() => GetNotificationEventsUsingFilters(filterGroup));
        }

        public IEnumerable<NotificationEvent> GetNotificationEventsUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            IEnumerable<NotificationEvent> events = null;
            WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
            {
                events = client.GetNotificationEventsUsingFilters(filterGroup);
            });
            return events;
        }

        /// <summary>
        /// The cache holds the matched events only, until ClearFilterResults.
        /// </summary>
        public void SetFilterResults(IEnumerable<NotificationEvent> matchedEvents)
        {
            _source.Edit(cache =>
            {
                cache.Clear();
                cache.AddOrUpdate(matchedEvents ?? Enumerable.Empty<NotificationEvent>());
            });
            HasMoreNotificationEvents = false;
        }

        /// <summary>
        /// Back to the latest page.
        /// </summary>
        public void ClearFilterResults()
        {
            ClearCache();
            GetLatestRecords(EVENT_PAGE_SIZE);
        }

        public Task<IEnumerable<SimpleKeyValuePair>> GetNotificationsAsKeyValuePairAsync()
        {
            return Task.Run(() =>
            {
                IEnumerable<SimpleKeyValuePair> notifications = null;
                WithClient(_serviceFactory.CreateClient<INotificationService>(), client =>
                {
                    notifications = client.GetAllNotifications()
                        .Select(x => new SimpleKeyValuePair { Key = x.NotificationId, Value = x.Name })
                        .ToList();
                });
                return notifications;
            });
        }

        /// <summary>
        /// The assistance button press that raised the event, or null when none did.
        /// </summary>
        public Task<AssistanceActionNotification> GetAssistanceActionDetailsAsync(NotificationEvent notificationEvent)
        {
            return Task.Run(() =>
            {
                AssistanceActionNotification details = null;
                WithClient(_serviceFactory.CreateClient<IAssistanceButtonService>(), client =>
                {
                    details = client.GetAssistanceActionNotificationByNotificationEventId(notificationEvent.NotificationEventId);
                });
                return details;
            });
        }

        public void Dispose()
        {
            _cleanup.Dispose();
        }
    }
}

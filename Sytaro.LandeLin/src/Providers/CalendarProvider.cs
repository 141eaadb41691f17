/*
 * Keeps an observable cache of calendars keyed by CalendarId and wraps calls to ICalendarService.
 * Each call goes through the inherited WithClient with a new client, and the async methods run the
 * matching sync method on the thread pool. SaveCalendar and RemoveCalendar bring the cache in line
 * with the service after the call, while calendar events are fetched and saved directly and never
 * cached. When the calendar module is enabled for the current principal, the constructor starts a
 * background load of all calendars into the cache.
 */
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.Identity;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public class CalendarProvider : BaseProvider, ICalendarProvider, IDynamicDataProvider<Calendar>, IDisposable
    {
        private IServiceFactory _serviceFactory;

        private readonly ISourceCache<Calendar, int> _source;
        private readonly IObservableCache<Calendar, int> _all;
        public IObservableCache<Calendar, int> All { get => _all; }

        public CalendarProvider(IServiceFactory serviceFactory = null)
            : base()
        {
            // With no factory passed in, the one registered with the Splat service locator is
            // used, so that registration has to exist before this provider is built.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            _source = new SourceCache<Calendar, int>(c => c.CalendarId);


            //Pre load all Calendars
            if (PrincipalModulePermissionHelper.Instance.CalendarModuleEnabled)
            {
                // Started without awaiting, so the constructor returns at once; the cache fills
                // later and any exception from this load is not seen by the constructor.
                Task.Run(async () => await RefreshAsync());
            }

            // Set up after the preload task is started; that is fine because the task writes to
            // _source and this view reflects those changes once it exists.
            _all = _source.AsObservableCache();
        }
        #region ICalendarProvider Implementation
        public Task<IEnumerable<Calendar>> GetCalendarsAsync()
        {
            return Task.Run(() => GetCalendars());
        }
        public IEnumerable<Calendar> GetCalendars()
        {
            IEnumerable<Calendar> result = null;
            WithClient(_serviceFactory.CreateClient<ICalendarService>(), client =>
            {
                result = client.GetCalendars(false);
            });
            return result;
        }

        public Task<IEnumerable<SimpleKeyValuePair>> GetCalendarsAsKeyValuePairAsync()
        {
            return Task.Run(() => GetCalendarsAsKeyValuePair());
        }
        public IEnumerable<SimpleKeyValuePair> GetCalendarsAsKeyValuePair()
        {
            IEnumerable<SimpleKeyValuePair> result = null;
            WithClient(_serviceFactory.CreateClient<ICalendarService>(), client =>
            {
                result = client.GetCalendarsAsKeyValuePair();
            });
            return result;
        }

        public Calendar SaveCalendar(Calendar calendar)
        {
            Calendar result = null;
            WithClient(_serviceFactory.CreateClient<ICalendarService>(), client =>
            {
                result = client.UpdateCalendar(calendar);
            });
            // The cache is updated only when the service returns a calendar, and it stores the
            // returned instance, not the argument.
            if (result != null)
            {
                _source.AddOrUpdate(result);
            }
            return result;
        }

        public void RemoveCalendar(Calendar calendar)
        {
            // The cache entry is removed only after the service call returns; if the call throws,
            // the calendar stays cached.
            WithClient(_serviceFactory.CreateClient<ICalendarService>(), client =>
            {
                client.RemoveCalendar(calendar.CalendarId);
            });
            _source.Remove(calendar.CalendarId);
        }
        public Task<IEnumerable<CalendarEvent>> GetCalendarEventsAsync(int calendarId, int selectedYear)
        {

            return Task.Run(() => GetCalendarEvents(calendarId, selectedYear));
        }

        public IEnumerable<CalendarEvent> GetCalendarEvents(int calendarId, int selectedYear)
        {
            IEnumerable<CalendarEvent> result = null;
            WithClient(_serviceFactory.CreateClient<ICalendarService>(), client =>
            {
                // The service is asked for every event of the calendar, and the year filter is
                // applied here on the client.
                result = client.GetCalendarEvents(calendarId);
            });
            if (result != null)
            {
                // Only StartDateTime.Year is compared, so an event that starts in the year before
                // selectedYear and runs into it is left out. The filter is deferred and runs each
                // time the result is enumerated.
                return result.Where(x => x.StartDateTime.Year == selectedYear);
            }
            return result;
        }
        public CalendarEvent SaveCalendarEvent(CalendarEvent newCalendarEvent)
        {
            CalendarEvent result = null;
            WithClient(_serviceFactory.CreateClient<ICalendarService>(), client =>
            {
                result = client.UpdateCalendarEvent(newCalendarEvent);
            });
            return result;
        }
        public void DeleteCalendarEvent(CalendarEvent calendarEvent)
        {
            WithClient(_serviceFactory.CreateClient<ICalendarService>(), client =>
            {
                client.DeleteCalendarEvent(calendarEvent);
            });
        }




        #endregion
        #region IDynamicDataProvider<Calendar> Implementation

        /// <summary>
        /// Clearing before the reload drops calendars deleted on the server, which AddOrUpdate
        /// alone would keep.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            _source.Clear();
            return await GetAndMaintainCacheAsync();
        }

        private async Task<Unit> GetAndMaintainCacheAsync()
        {
            var calendars = await GetCalendarsAsync();
            // A null list from the service leaves the cache empty after RefreshAsync instead of
            // throwing.
            if (calendars != null)
            {
                _source.AddOrUpdate(calendars);
            }

            return Unit.Default;
        }
        public void ClearCache()
        {
            _source.Clear();
        }
        #endregion

        public void Dispose()
        {
        }

    }
}

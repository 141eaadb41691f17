/*
 * Builds the day view models for one month of a calendar and keeps them in step with that
 * calendar's events. LoadMonth counts the days with the given NodaTime calendar system and works
 * out each day's grid position and weekend flag. It then picks at most one matching event per day
 * from Events and replaces the contents of Days. RefreshMonthEvents fetches the calendar's events
 * for the whole year, replaces Events and reruns LoadMonth; day view models trigger it after
 * editing. The constructor fills Events before running LoadMonth once, so Days is populated from
 * the start.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Views;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
    public class CalendarMonthViewModel : ReactiveObject, IEnableLogger
    {
        #region References
        private Providers.ICalendarProvider _calendarProvider;
        private ICustomDialogManager _dialogManager;
        /// <summary>
        /// Updated by clearing and re-adding, so the same collection instance is kept.
        /// </summary>
        private CustomObservableCollection<CalendarDayViewModel> _days;
        /// <summary>
        /// Holds events for the whole year as fetched from the provider; LoadMonth filters them
        /// down to this month.
        /// </summary>
        private CustomObservableCollection<CalendarEvent> _events;
        /// <summary>
        /// Ranges from zero for a month starting on Monday up to six for one starting on Sunday.
        /// </summary>
        private int _firstDayOffset;
        private string _monthName;
        private bool _hasManagementPermissions = false;
        #endregion

        #region Properties
        public CustomObservableCollection<CalendarDayViewModel> Days
        {
            get { return _days; }
            set { this.RaiseAndSetIfChanged(ref _days, value); }
        }
        public CustomObservableCollection<CalendarEvent> Events
        {
            get { return _events; }
            set { this.RaiseAndSetIfChanged(ref _events, value); }
        }
        public int FirstDayOffset
        {
            get { return _firstDayOffset; }
            set { this.RaiseAndSetIfChanged(ref _firstDayOffset, value); }
        }
        public string MonthName
        {
            get { return _monthName; }
            set { this.RaiseAndSetIfChanged(ref _monthName, value); }
        }
        protected bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }
        #endregion
        #region Commands
        public ReactiveCommand<Unit, Unit> LoadMonth { get; set; }
        public ReactiveCommand<Unit, IEnumerable<CalendarEvent>> RefreshMonthEvents { get; set; }
        #endregion

        public CalendarMonthViewModel(IManageCalendarsViewModel manageCalendarsViewModel, NodaTime.CalendarSystem calendarSystem, int calendarId, int year, int month, IEnumerable<CalendarEvent> events = null, Providers.ICalendarProvider calendarProvider = null, ICustomDialogManager dialogManager = null, bool hasManagementPermissions = false)
        {
            _calendarProvider = calendarProvider ?? Locator.Current.GetService<Providers.ICalendarProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();

            // Events must be filled before LoadMonth runs at the end of the constructor, because
            // LoadMonth reads Events.
            _events = new CustomObservableCollection<CalendarEvent>();
            if (events != null)
            {
                foreach (CalendarEvent evt in events)
                {
                    _events.Add(evt);
                }
            }

            HasManagementPermissions = hasManagementPermissions;

            _days = new CustomObservableCollection<CalendarDayViewModel>();

            LoadMonth = ReactiveCommand.Create(() =>
            {
                //collect necessary info
                int dayCount = calendarSystem.GetDaysInMonth(year, month);
                NodaTime.LocalDate firstDayOfMonth = new NodaTime.LocalDate(year, month, 1);
                int[] weekendDays = new int[] { 6, 7, 13, 14, 20, 21, 27, 28, 34, 35 };
                _monthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(month);
                Task<IEnumerable<CalendarEvent>> calendarEventsTask = _calendarProvider.GetCalendarEventsAsync(calendarId, year);
                // NodaTime numbers Monday as 1 through Sunday as 7, so the offset is 0 for a month
                // beginning on Monday and 6 for one beginning on Sunday.
                _firstDayOffset = ((int)firstDayOfMonth.DayOfWeek) - 1;

                //prepare a list of calendar days for actual loading
                List<CalendarDayViewModel> calendarDays = new List<CalendarDayViewModel>(dayCount);
                calendarDays.Clear();
                for (int d = 1; d <= dayCount; d++)
                {
                    // A day is a weekend day when d plus the offset appears in weekendDays; for
                    // example, with offset 2, day 4 gives 6, which is listed.
                    int weekLocation = d + _firstDayOffset;
                    bool isWeekendDay = Array.Exists(weekendDays, x => x == weekLocation);
                    // Only events whose start falls in this month and year can match, and the
                    // first match wins when several cover the day.
                    CalendarEvent calendarEvent = Events.FirstOrDefault(x =>
                        x.StartDateTime.Month == month &&
                        x.StartDateTime.Year == year &&
                        //if the calendar event for the reporting month starts before or on this day of the month
                        x.StartDateTime.Day <= d &&
                        //and does not end before this day of the month
                        !(x.EndDateTime.Year == year && x.EndDateTime.Month == month && x.EndDateTime.Day < d)
                        );
                    // Every day shares this month's provider, dialog manager and permission flag,
                    // and receives this instance so it can trigger RefreshMonthEvents.
                    calendarDays.Add(new CalendarDayViewModel(manageCalendarsViewModel, year, month, d, isWeekendDay, this, calendarId, calendarEvent,
                            _calendarProvider, _dialogManager, HasManagementPermissions));
                }

                //refresh calendar days
                Days.Clear();
                // Clearing and refilling keeps the same Days instance, so subscribers to its
                // change events see the new items.
                foreach (var calendarDay in calendarDays)
                {
                    Days.Add(calendarDay);
                }
                //clear the list
                calendarDays = null;
            });

            LoadMonth.Subscribe();

            RefreshMonthEvents = ReactiveCommand.CreateFromTask<IEnumerable<CalendarEvent>>(async (cancellationToken) =>
            {
                // Fetches the whole year for this calendar, not just this month.
                return await _calendarProvider.GetCalendarEventsAsync(calendarId, year);
            });

            // Replaces the event list and rebuilds every day, which discards the previous day view
            // models.
            RefreshMonthEvents.Subscribe(refreshedEvents =>
            {
                Events.Clear();
                foreach (CalendarEvent evt in refreshedEvents)
                {
                    Events.Add(evt);
                }
                LoadMonth.Execute().Subscribe();
            });

            // Runs once at construction so that Days is ready immediately.
            LoadMonth.Execute().Subscribe();
        }
    }
}

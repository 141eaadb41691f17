/*
 * Backs the dialog for viewing, creating, editing or deleting one calendar event. The constructor
 * copies the event's month, year, days and times into bindable selection properties, then wires
 * ReactiveUI observers that push the day and time selections back into CurrentCalendarEvent. Start
 * and end times are offered as quarter-hour TimeItem lists built by GetTimeOptions, with negative
 * sentinel entries for All Day and End of Day. Changing the start date rebuilds the start list and
 * reselects a start time, and choosing a start time rebuilds the end list from that time onward.
 * OK closes with the edited event and Cancel closes with null. Delete removes the event through
 * ICalendarProvider, flags it Deleted and closes with it; OK and Delete both need management
 * permission.
 */
using DynamicData;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using NodaTime;
using ReactiveUI;
using Serilog;
using Splat;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Resources;
using System.Reactive.Subjects;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;

namespace Sytaro.LandeLin.ViewModels
{
    public class CalendarEventDialogViewModel : CustomDialogViewModel<CalendarEvent>, IRoutableViewModel, IEnableLogger
    {
        public ReactiveCommand<Unit, Unit> OkCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> CancelCommand;
        public ReactiveCommand<Unit, Unit> DeleteCommand;
        private string _title;
        private CalendarEvent _currentCalendarEvent;

        /// <summary>
        /// Set in the constructor from comparing the event's start and end; no observer in this
        /// class updates it afterwards.
        /// </summary>
        private CalendarEventDayMode _selectedCalendarEventDayMode;
        private string _calendarEventMonthName;
        private int _calendarEventYear;
        private int _selectedStartDay;
        private int _selectedEndDay;
        private CustomObservableCollection<TimeItem> _startTimeOptions;
        private CustomObservableCollection<TimeItem> _endTimeOptions;

        /// <summary>
        /// Derived from CurrentCalendarEvent.AllDay in the constructor; AllDay reads it, so it must
        /// exist before any observer that reads AllDay runs.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _allDay;
        private TimeItem _selectedStartTimeOption;
        private TimeItem _selectedEndTimeOption;
        /// <summary>
        /// DaysInMonth lists 1 to the length of the start month; DaysRemainingInMonth lists the
        /// start day to that same length, e.g. start day 28 in a 30-day month gives 28, 29, 30.
        /// </summary>
        private CustomObservableCollection<int> _daysInMonth;
        private CustomObservableCollection<int> _daysRemainingInMonth;
        /// <summary>
        /// Gates both OkCommand and DeleteCommand through their can-execute observables.
        /// </summary>
        private bool _hasManagementPermissions = false;
        private bool _hasReadPermissions = false;
        private ICalendarProvider _calendarProvider;

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public CalendarEvent CurrentCalendarEvent
        {
            get => _currentCalendarEvent;
            set => this.RaiseAndSetIfChanged(ref _currentCalendarEvent, value);
        }

        public CalendarEventDayMode SelectedCalendarEventDayMode
        {
            get => _selectedCalendarEventDayMode;
            set => this.RaiseAndSetIfChanged(ref _selectedCalendarEventDayMode, value);
        }

        public string CalendarEventMonthName
        {
            get => _calendarEventMonthName;
            set => this.RaiseAndSetIfChanged(ref _calendarEventMonthName, value);
        }

        public int CalendarEventYear
        {
            get => _calendarEventYear;
            set => this.RaiseAndSetIfChanged(ref _calendarEventYear, value);
        }

        public int SelectedStartDay
        {
            get => _selectedStartDay;
            set => this.RaiseAndSetIfChanged(ref _selectedStartDay, value);
        }

        public int SelectedEndDay
        {
            get => _selectedEndDay;
            set => this.RaiseAndSetIfChanged(ref _selectedEndDay, value);
        }

        public CustomObservableCollection<TimeItem> StartTimeOptions
        {
            get => _startTimeOptions;
            set => this.RaiseAndSetIfChanged(ref _startTimeOptions, value);
        }

        public CustomObservableCollection<TimeItem> EndTimeOptions
        {
            get => _endTimeOptions;
            set => this.RaiseAndSetIfChanged(ref _endTimeOptions, value);
        }

        public bool AllDay
        {
            get { return _allDay.Value; }
        }

        public TimeItem SelectedStartTimeOption
        {
            get => _selectedStartTimeOption;
            set => this.RaiseAndSetIfChanged(ref _selectedStartTimeOption, value);
        }

        public TimeItem SelectedEndTimeOption
        {
            get => _selectedEndTimeOption;
            set => this.RaiseAndSetIfChanged(ref _selectedEndTimeOption, value);
        }

        public CustomObservableCollection<int> DaysInMonth
        {
            get => _daysInMonth;
            set => this.RaiseAndSetIfChanged(ref _daysInMonth, value);
        }

        public CustomObservableCollection<int> DaysRemainingInMonth
        {
            get => _daysRemainingInMonth;
            set => this.RaiseAndSetIfChanged(ref _daysRemainingInMonth, value);
        }

        protected bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        protected bool HasReadPermissions
        {
            get { return _hasReadPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasReadPermissions, value); }
        }
        public CalendarEventDialogViewModel(IScreen screen = null,
                                            CalendarEvent calendarEvent = null,
                                            ICalendarProvider calendarProvider = null,
                                            bool hasManagementPermissions = false)
        {
            // Explicit arguments take precedence; otherwise the provider and host screen come from
            // the Splat service locator.
            _calendarProvider = calendarProvider ?? Locator.Current.GetService<ICalendarProvider>();
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();

            HasManagementPermissions = hasManagementPermissions;

            _daysInMonth = new CustomObservableCollection<int>();
            _daysRemainingInMonth = new CustomObservableCollection<int>();

            // With no event given, a new CalendarEvent is edited, so every later step can
            // dereference it.
            if (calendarEvent == null)
            {
                calendarEvent = new CalendarEvent();
            }

            CalendarEventMonthName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(calendarEvent.StartDateTime.Month);
            // Fields are written directly, before any observer exists; the WhenAnyValue
            // subscriptions below receive these values as their first emissions.
            _calendarEventYear = calendarEvent.StartDateTime.Year;
            _selectedStartDay = calendarEvent.StartDateTime.Day;
            _selectedEndDay = calendarEvent.EndDateTime.Day;

            this.StartTimeOptions = new CustomObservableCollection<TimeItem>();
            this.EndTimeOptions = new CustomObservableCollection<TimeItem>();

            CalendarSystem calendarSystem = CalendarSystem.Iso;
            // Day count of the start month in the ISO calendar, e.g. 29 for February of a leap
            // year; the start-date observer reuses this captured value, so it stays tied to this
            // month.
            int numberDaysInMonth = calendarSystem.GetDaysInMonth(calendarEvent.StartDateTime.Year, calendarEvent.StartDateTime.Month);

            for (int i = 1; i <= numberDaysInMonth; i++)
            {
                _daysInMonth.Add(i);
            }

            // Equal start and end is read as an all-day event; any difference selects the
            // date-range mode.
            if (calendarEvent.StartDateTime.CompareTo(calendarEvent.EndDateTime) == 0)
                this._selectedCalendarEventDayMode = CalendarEventDayMode.AllDay;
            else
                this._selectedCalendarEventDayMode = CalendarEventDayMode.DateRange;

            this._currentCalendarEvent = calendarEvent;

            // OK is enabled only while start is not after end and the user has management
            // permission, re-evaluated whenever either date or the permission changes.
            IObservable<bool> formIsValid = this.WhenAnyValue(
            x => x.CurrentCalendarEvent.StartDateTime,
            x => x.CurrentCalendarEvent.EndDateTime,
            hasPerm => hasPerm.HasManagementPermissions,
            (start, end, hasPerm) => start <= end && hasPerm);

            _title = "Calendar Event";
            this.OkCommand = ReactiveCommand.Create(() => Close(this.CurrentCalendarEvent), formIsValid);
            this.OkCommand.Subscribe();

            this.CancelCommand = ReactiveCommand.Create(() => { Close(null); });
            this.CancelCommand.Subscribe();

            // Errors from the Cancel action are logged and then thrown again from this subscriber.
            this.CancelCommand.ThrownExceptions
                .Subscribe(ex =>
                {
                    this.Log().ErrorException("Cancel Error", ex);
                    throw ex;
                });

            // A positive CalendarEventId marks an event that already exists, so only such events
            // can be deleted, and only with management permission.
            IObservable<bool> canDelCalendarEvents = this.WhenAnyValue(
            x => x.CurrentCalendarEvent.CalendarEventId,
            hasPerm => hasPerm.HasManagementPermissions,
            (calEventId, hasPerm) => calEventId > 0 && hasPerm);
            // The provider delete runs before the event is flagged Deleted and returned, so
            // whoever receives the result can tell a deletion from a save.
            this.DeleteCommand = ReactiveCommand.Create(() =>
            {
                _calendarProvider.DeleteCalendarEvent(this.CurrentCalendarEvent);
                CurrentCalendarEvent.Deleted = true;

                Close(CurrentCalendarEvent);
            }, canDelCalendarEvents);
            this.DeleteCommand.Subscribe();

            // Must come before the StartDateTime observer below, which reads AllDay during its
            // immediate first emission; without it _allDay would still be null there.
            this.WhenAnyValue(x => x.CurrentCalendarEvent.AllDay)
                .ToProperty(this, x => x.AllDay, out _allDay);

            // On each start-date change: refill the remaining days, pull the end day up to the
            // start day if it fell behind, rebuild the 97 start choices (All Day plus 96 quarter
            // hours) and select the one matching the event.
            this.WhenAnyValue(x => x.CurrentCalendarEvent.StartDateTime).Subscribe((x) =>
            {
                _daysRemainingInMonth.Clear();
                for (int i = x.Day; i <= numberDaysInMonth; i++)
                {
                    _daysRemainingInMonth.Add(i);
                }

                if (_selectedEndDay < _selectedStartDay)
                {
                    SelectedEndDay = _selectedStartDay;
                }

                this.StartTimeOptions = new CustomObservableCollection<TimeItem>();
                List<TimeItem> startOptions = GetTimeOptions(LocalTime.Midnight, LocalTime.Midnight, true, false);
                foreach (TimeItem startTimeOption in startOptions)
                {
                    this.StartTimeOptions.Add(startTimeOption);
                }

                TimeItem firstOrDefault;
                // A start time not on a quarter hour, e.g. 10:37, matches nothing, leaves
                // SelectedStartTimeOption null and is then ignored by the null filter of the
                // start-time observer.
                if (AllDay == true)
                    firstOrDefault = this.StartTimeOptions.FirstOrDefault(o => o.TimeInMinutes == (int)DefaultTimeOptions.AllDay);
                else
                    firstOrDefault = this.StartTimeOptions.FirstOrDefault(o => o.LocalTime.Hour == x.Hour & o.LocalTime.Minute == x.Minute);
                // The start-time observer is wired later; on subscribing it receives this current
                // value at once, so the initial selection is still processed.
                SelectedStartTimeOption = firstOrDefault;
            });

            // On selection of the Event Start Time, track whether the "All Day" option was chosen,
            // rebuild the Event End Times starting at the selected start time and apply the
            // selected start time to the CurrentCalendarEvent.StartDateTime
            this.WhenAnyValue(x => x.SelectedStartTimeOption).Where(x => x != null).Subscribe((x) =>
            {
                if (x.TimeInMinutes == (int)DefaultTimeOptions.AllDay)
                {
                    CurrentCalendarEvent.AllDay = true;
                }
                else
                {
                    CurrentCalendarEvent.AllDay = false;
                }

                // End choices begin at the chosen start time, so an earlier end on the same day
                // cannot be picked; End of Day is listed first.
                this.EndTimeOptions = new CustomObservableCollection<TimeItem>();
                List<TimeItem> endOptions = GetTimeOptions(SelectedStartTimeOption.LocalTime, LocalTime.Midnight, false, true);
                foreach (TimeItem endTimeOption in endOptions)
                {
                    this.EndTimeOptions.Add(endTimeOption);
                }

                TimeItem firstOrDefault = null;
                // Unless the event lasts all day, select the end time option matching the current
                // CurrentCalendarEvent.EndDateTime; otherwise fall back to the end of day option
                if (AllDay == false)
                {
                    firstOrDefault = this.EndTimeOptions.FirstOrDefault(o => o.LocalTime.Hour == CurrentCalendarEvent.EndDateTime.Hour & o.LocalTime.Minute == CurrentCalendarEvent.EndDateTime.Minute);
                }

                // An all-day event, or an end time with no matching quarter hour, falls back to
                // End of Day, whose LocalTime is 23:59.
                if (firstOrDefault == null)
                    firstOrDefault = this.EndTimeOptions.FirstOrDefault(o => o.TimeInMinutes == (int)DefaultTimeOptions.EndOfDay);
                SelectedEndTimeOption = firstOrDefault;

                // Only the time of day changes and seconds are cleared; the date comes from the
                // existing StartDateTime.
                this.CurrentCalendarEvent.StartDateTime = new DateTime(this.CurrentCalendarEvent.StartDateTime.Year, this.CurrentCalendarEvent.StartDateTime.Month, this.CurrentCalendarEvent.StartDateTime.Day, x.LocalTime.Hour, x.LocalTime.Minute, 0);
            });

            // On Event Start Day selection:
            this.WhenAnyValue(x => x.SelectedStartDay).Where(x => x != 0).Subscribe((x) =>
            {
                // Keeps year, month and time and replaces only the day; the DateTime constructor
                // throws for a day the month lacks, so the day must be one DaysInMonth offers.
                CurrentCalendarEvent.StartDateTime = new DateTime(_currentCalendarEvent.StartDateTime.Year, _currentCalendarEvent.StartDateTime.Month, x, _currentCalendarEvent.StartDateTime.Hour, _currentCalendarEvent.StartDateTime.Minute, _currentCalendarEvent.StartDateTime.Second);
            });

            // Skip(1) drops the first emission, the end day already on the event, so the end list
            // built by the start-time observer is not replaced during construction.
            this.WhenAnyValue(x => x.SelectedEndDay).Where(x => x != 0).Skip(1).Subscribe((x) =>
            {
                this.CurrentCalendarEvent.EndDateTime = new DateTime(_currentCalendarEvent.EndDateTime.Year, _currentCalendarEvent.EndDateTime.Month, x, _currentCalendarEvent.EndDateTime.Hour, _currentCalendarEvent.EndDateTime.Minute, _currentCalendarEvent.EndDateTime.Second);

                EndTimeOptions = new CustomObservableCollection<TimeItem>();
                // On the start day, end choices begin at the selected start time or at the start
                // rounded down to a quarter hour, e.g. 10:37 gives 37 / 15 * 15 = 30, so 10:30; on
                // a later day the whole day from midnight is offered.
                LocalTime endTimeFromStart = CurrentCalendarEvent.StartDateTime.Day == CurrentCalendarEvent.EndDateTime.Day ? (SelectedStartTimeOption?.LocalTime ?? new LocalTime(CurrentCalendarEvent.StartDateTime.Hour, CurrentCalendarEvent.StartDateTime.Minute / 15 * 15)) : LocalTime.Midnight;
                List<TimeItem> endOptions = GetTimeOptions(endTimeFromStart, LocalTime.Midnight, false, true);
                foreach (TimeItem endTimeOption in endOptions)
                {
                    EndTimeOptions.Add(endTimeOption);
                }
            });

            // Writes the chosen end time into EndDateTime with seconds cleared; picking End of Day
            // writes 23:59.
            this.WhenAnyValue(x => x.SelectedEndTimeOption).Where(x => x != null).Subscribe((x) =>
            {
                // The format of the below statement is:
                // new DateTime(Year, Month, Day, Hour, Minute, Second);
                CurrentCalendarEvent.EndDateTime = new DateTime(CurrentCalendarEvent.EndDateTime.Year, CurrentCalendarEvent.EndDateTime.Month, CurrentCalendarEvent.EndDateTime.Day, x.LocalTime.Hour, x.LocalTime.Minute, 0);
            });
        }

        /// <summary>
        /// Builds a full 24-hour cycle from an offset in minutes after midnight: adding 24 hours to
        /// a LocalTime wraps back to the same time, so end equals start, e.g. 480 gives 08:00
        /// through 07:45.
        /// </summary>
        private static List<TimeItem> GetTimeOptions(int startTimeInMinutes, bool isStart, bool isEnd)
        {
            var start = LocalTime.Midnight.Plus(Period.FromMinutes(startTimeInMinutes));
            var end = start.Plus(Period.FromHours(24));
            return GetTimeOptions(start, end, isStart, isEnd);
        }

        /// <summary>
        /// Returns the requested sentinel items first, then quarter-hour slots from startTime up to
        /// but excluding endTime; the do-while adds at least one slot, and endTime must be
        /// reachable in 15-minute steps because LocalTime wraps at midnight and the loop only stops
        /// on equality.
        /// </summary>
        private static List<TimeItem> GetTimeOptions(LocalTime startTime, LocalTime endTime, bool isStart, bool isEnd)
        {
            // A fixed en-US culture with user overrides turned off keeps the labels the same on
            // every machine.
            var format24 = new CultureInfo("EN-us", false);
            List<TimeItem> options = new List<TimeItem>();
            if (isStart)
            {
                options.Add(new TimeItem { DisplayName = "All Day", TimeInMinutes = (int)DefaultTimeOptions.AllDay, IsDefault = true });
            }

            if (isEnd)
            {
                options.Add(new TimeItem { DisplayName = "--:-- (End of Day)", LocalTime = new LocalTime(23, 59, 0), TimeInMinutes = (int)DefaultTimeOptions.EndOfDay, IsDefault = true });
            }

            var time = startTime;
            do
            {
                var displayTime = new TimeItem
                {
                    DisplayName = time.ToString("HH:mm", format24),
                    TimeInMinutes = (int)Period.Between(startTime, time, PeriodUnits.Minutes).Minutes,
                    LocalTime = time,
                    IsDefault = false,
                };

                // Labels pair the 24-hour time with Midnight, Noon or the 12-hour form, e.g. 13:30
                // (01:30 PM).
                if (time == LocalTime.Midnight)
                    displayTime.DisplayName += " (Midnight)";
                else if (time == LocalTime.Noon)
                    displayTime.DisplayName += " (Noon)";
                else
                    displayTime.DisplayName += time.ToString(" (hh:mm tt)", format24);

                options.Add(displayTime);
                time = time.Plus(Period.FromMinutes(15));
            } while (time != endTime);

            return options;
        }

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Route segment identifying this view model to ReactiveUI routing.
        /// </summary>
        public string UrlPathSegment => "calendareventdialog";

        /// <summary>
        /// Negative sentinels stored in TimeItem.TimeInMinutes to mark the All Day and End of Day
        /// items apart from real time slots.
        /// </summary>
        protected enum DefaultTimeOptions
        {
            AllDay = -1,
            EndOfDay = -2
        }
    }
}

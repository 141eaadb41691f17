/*
 * Represents one day cell of a month calendar. The constructor works out, from the cell's date and
 * at most one event, whether the event covers only part of the day and which neighbouring days it
 * runs into. Selecting the cell hands it to the manage-calendars view model as its selected day.
 * Editing opens an event dialog and then saves or clears the result. After editing, the cell asks
 * its owning month view model to reload its events, which rebuilds every day cell of that month.
 * Editing is only enabled while management permissions are held.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Views;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class CalendarDayViewModel : ReactiveObject
    {
        #region References
        /// <summary>
        /// Falls back to the service locator when no provider is passed in; it is used to save
        /// edited events and is handed to the event dialog.
        /// </summary>
        private Providers.ICalendarProvider _calendarProvider;
        private ICustomDialogManager _dialogManager;
        private IManageCalendarsViewModel _parent;
        /// <summary>
        /// The event shown in this cell, which may be one that started on an earlier day and runs
        /// into this one.
        /// </summary>
        private CalendarEvent _calendarEvent;
        private bool _hasEvent;
        /// <summary>
        /// The constructor sets at most one of the three extends flags, because it chooses between
        /// them with else-if.
        /// </summary>
        private bool _eventExtendsIntoNextDay;
        private bool _eventExtendsIntoPreviousDay;
        private bool _eventExtendsIntoBoth;
        /// <summary>
        /// True when the event starts after midnight on this day or ends before 23:59 on this day.
        /// </summary>
        private bool _isPartialDay;
        private bool _isWeekendDay;
        private bool _isSelected;
        private int _day;
        private string _timeRangeDescription;
        /// <summary>
        /// The owning month; its RefreshMonthEvents runs after each edit.
        /// </summary>
        private CalendarMonthViewModel _parentMonthViewModel = null;
        private bool _hasManagementPermissions = false;
        #endregion

        #region Properties
        public IManageCalendarsViewModel Parent
        {
            get { return _parent; }
            set { this.RaiseAndSetIfChanged(ref _parent, value); }
        }
        public CalendarEvent CalendarEvent
        {
            get { return _calendarEvent; }
            set { this.RaiseAndSetIfChanged(ref _calendarEvent, value); }
        }
        public bool HasEvent
        {
            get { return _hasEvent; }
            set { this.RaiseAndSetIfChanged(ref _hasEvent, value); }
        }
        public bool EventExtendsIntoNextDay
        {
            get { return _eventExtendsIntoNextDay; }
            set { this.RaiseAndSetIfChanged(ref _eventExtendsIntoNextDay, value); }
        }
        public bool EventExtendsIntoPreviousDay
        {
            get { return _eventExtendsIntoPreviousDay; }
            set { this.RaiseAndSetIfChanged(ref _eventExtendsIntoPreviousDay, value); }
        }
        public bool EventExtendsIntoBoth
        {
            get { return _eventExtendsIntoBoth; }
            set { this.RaiseAndSetIfChanged(ref _eventExtendsIntoBoth, value); }
        }
        public bool IsPartialDay
        {
            get { return _isPartialDay; }
            set { this.RaiseAndSetIfChanged(ref _isPartialDay, value); }
        }
        public bool IsWeekendDay
        {
            get { return _isWeekendDay; }
            set { this.RaiseAndSetIfChanged(ref _isWeekendDay, value); }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { this.RaiseAndSetIfChanged(ref _isSelected, value); }
        }
        public int Day
        {
            get { return _day; }
            set { this.RaiseAndSetIfChanged(ref _day, value); }
        }
        public string TimeRangeDescription
        {
            get { return _timeRangeDescription; }
            set { this.RaiseAndSetIfChanged(ref _timeRangeDescription, value); }
        }
        /// <summary>
        /// Only set in the constructor, so the enabled state of SetCalendarEvent stays as it was at
        /// construction.
        /// </summary>
        protected bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        #endregion
        #region Commands
        public ReactiveCommand<Unit, Unit> SelectCalendarEvent { get; set; }
        /// <summary>
        /// The parameter is the day to edit; when it or its event is null, a new all-day event for
        /// this instance's date is created instead.
        /// </summary>
        public ReactiveCommand<CalendarDayViewModel, Unit> SetCalendarEvent { get; set; }

        #endregion

        /// <summary>
        /// year, month and day are captured by the command lambdas, so the new-event defaults
        /// always use this cell's date, even when another day view model is passed to
        /// SetCalendarEvent.
        /// </summary>
        public CalendarDayViewModel(IManageCalendarsViewModel manageCalendarsViewModel, int year, int month, int day, bool isWeekendDay, CalendarMonthViewModel parentMonthViewModel, int parentCalendarId, CalendarEvent calendarEvent = null, Providers.ICalendarProvider calendarProvider = null, ICustomDialogManager dialogManager = null, bool hasManagementPermissions = false)
        {
            HasManagementPermissions = hasManagementPermissions;
            _calendarProvider = calendarProvider ?? Locator.Current.GetService<Providers.ICalendarProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();

            // Backing fields are written directly, so no change notifications fire while the
            // object is being built.
            _day = day;
            _isWeekendDay = isWeekendDay;
            _parentMonthViewModel = parentMonthViewModel;
            _timeRangeDescription = "";
            _eventExtendsIntoNextDay = false;
            _eventExtendsIntoPreviousDay = false;


            if (calendarEvent != null)
            {
                _hasEvent = true;
                _calendarEvent = calendarEvent;

                // Example: an event starting at 09:00 on this day is later than 00:00, so the day
                // is marked partial; one starting exactly at midnight is not.
                if (calendarEvent.StartDateTime.Year == year && calendarEvent.StartDateTime.Month == month && calendarEvent.StartDateTime.Day == day)
                {
                    DateTime thisDayStart = new DateTime(year, month, day, 00, 00, 00);
                    if (calendarEvent.StartDateTime.CompareTo(thisDayStart) > 0)
                    {
                        _isPartialDay = true;
                    }
                }
                if (calendarEvent.EndDateTime.Year == year && calendarEvent.EndDateTime.Month == month && calendarEvent.EndDateTime.Day == day)
                {
                    // The day is treated as ending at 23:59:00, so an event ending at 17:00 here
                    // is partial, while one ending at 23:59:00 is not.
                    DateTime thisDayEnd = new DateTime(year, month, day, 23, 59, 00);
                    if (thisDayEnd.CompareTo(calendarEvent.EndDateTime) > 0)
                    {
                        _isPartialDay = true;
                    }
                }

                // Compares date parts only. An event from the day before to the day after sets
                // EventExtendsIntoBoth; one that began earlier and ends today sets only
                // EventExtendsIntoPreviousDay.
                DateTime thisDate = new DateTime(year, month, day);
                if (calendarEvent.StartDateTime.Date < thisDate && calendarEvent.EndDateTime.Date > thisDate)
                {
                    _eventExtendsIntoBoth = true;
                }
                else if (calendarEvent.StartDateTime.Date < thisDate)
                {
                    _eventExtendsIntoPreviousDay = true;
                }
                else if (calendarEvent.EndDateTime.Date > thisDate)
                {
                    _eventExtendsIntoNextDay = true;
                }
            }
            else
            {
                _hasEvent = false;
            }

            // Selecting publishes this cell as the selected day on the manage-calendars view
            // model.
            SelectCalendarEvent = ReactiveCommand.Create(() =>
            {
                manageCalendarsViewModel.SelectedDay = this;
            });

            SelectCalendarEvent.Subscribe();

            // Rethrows from inside the subscription any exception the select command reports.
            SelectCalendarEvent.ThrownExceptions.Subscribe(ex =>
            {
                throw ex;
            });

            // Used as the can-execute observable, so the edit command is enabled only while
            // HasManagementPermissions is true.
            IObservable<bool> whenManagementPermissionsChange = this.WhenAnyValue(x => x.HasManagementPermissions);

            SetCalendarEvent = ReactiveCommand.CreateFromTask<CalendarDayViewModel, Unit>(async (item) =>
            {
                CalendarDayViewModel calendarDayVM = item;

                CalendarEvent selectedEvent;
                if (calendarDayVM != null && calendarDayVM.CalendarEvent != null)
                {
                    selectedEvent = calendarDayVM.CalendarEvent;
                }
                else
                {
                    // The new event spans 00:00 to 23:59 of this cell's date on the parent
                    // calendar, is marked all day and has empty notes.
                    selectedEvent = new CalendarEvent()
                    {
                        StartDateTime = new DateTime(year, month, day),
                        EndDateTime = new DateTime(year, month, day, 23, 59, 00),
                        CalendarId = parentCalendarId,
                        Notes = "",
                        AllDay = true
                    };
                }

                // The dialog also receives the permission flag. A null result means the dialog was
                // dismissed, and nothing changes.
                CalendarEventDialogViewModel dialogVM = new CalendarEventDialogViewModel(null, selectedEvent, _calendarProvider, HasManagementPermissions);
                CalendarEvent dialogResult = await _dialogManager.ShowDialogAsync<CalendarEvent>(dialogVM);
                if (dialogResult != null)
                {
                    // A deleted result clears this cell's event without calling the provider.
                    if (dialogResult.Deleted)
                    {
                        CalendarEvent = null;
                    }
                    else
                    {
                        // The provider saves the event; the property then ends up holding the
                        // dialog's own result object.
                        CalendarEvent = _calendarProvider.SaveCalendarEvent(dialogResult);
                        CalendarEvent = dialogResult;
                    }
                }
                return Unit.Default;
            },
            whenManagementPermissionsChange);

            // After every completed edit, including a dismissed dialog, the month reloads its
            // events, which rebuilds all of its day view models.
            SetCalendarEvent.Subscribe(_ =>
            {
                //refresh calendar events in parent month
                _parentMonthViewModel.RefreshMonthEvents.Execute(Unit.Default).Subscribe();
            });

            // Failures from the dialog or the save are logged rather than rethrown.
            SetCalendarEvent.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error setting new calendar event", ex);
            });

        }

    }
}

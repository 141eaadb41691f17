using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Communication.Common;
using DynamicData.Binding;
using DynamicData;


using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManagecalendarsViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageCalendars.xaml)
    /// </summary>
    public interface IManageCalendarsViewModel : IDisposableRoutableViewModel
    {
        /// <summary>
        /// Gets the title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the breadcrumbs.
        /// </summary>
        IEnumerable<string> Breadcrumbs { get; }

        /// <summary>
        /// Gets the selected year.
        /// </summary>
        int SelectedYear { get; }

        /// <summary>
        /// Gets the selected calendar event.
        /// </summary>
        ObservableCollectionExtended<CalendarEvent> SelectedCalendarEvents { get; }

        /// <summary>
        /// Gets the calendars.
        /// </summary>
        ReadOnlyObservableCollection<Calendar> Calendars { get; }

        /// <summary>
        /// Gets or sets the selected calendar.
        /// </summary>
        Calendar SelectedCalendar { get; set; }

        /// <summary>
        ///  Gets or Sets the Selected Calendar Event
        /// </summary>
        CalendarEvent SelectedCalendarEvent { get; set; }

        /// <summary>
        /// These are mutable collections rather than read-only ones, so any consumer can add or
        /// remove months and raise change notifications.
        /// </summary>
        ObservableCollectionExtended<CalendarMonthViewModel> Months { get; }

        /// <summary>
        /// Settable so the view can bind the selected day two-way.
        /// </summary>
        CalendarDayViewModel SelectedDay { get; set; }

        /// <summary>
        /// Settable, so the details view model can be swapped from outside the implementation.
        /// </summary>
        SelectedCalendarEventDetailsViewModel SelectedCalendarEventDetailsVM { get; set; }

        #region Reactive Commands

        /// <summary>
        /// Navigate the calendar view forward(UP) 1 year
        /// </summary>
        ReactiveCommand<Unit, Unit> NavigateYearForward { get; }

        /// <summary>
        /// Navigate the calendar view back(DOWN) 1 year
        /// </summary>
        ReactiveCommand<Unit, Unit> NavigateYearBack { get; }

        /// <summary>
        /// Emits the loaded calendars as its result, so subscribers can use them without waiting on
        /// the Calendars collection.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<Calendar>> LoadCalendars { get; }

        /// <summary>
        /// Takes and returns a Calendar, so its result can feed further handling of the chosen
        /// calendar.
        /// </summary>
        ReactiveCommand<Calendar, Calendar> SetCalendar { get; }

        /// <summary>
        /// Takes no parameter, so the calendar to remove has to come from view-model state, not the
        /// command argument.
        /// </summary>
        ReactiveCommand<Unit, Calendar> RemoveCalendar { get; }

        #endregion Reactive Commands
    }
}

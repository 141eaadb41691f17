using Sytaro.Client.Entities;
using Sytaro.Communication.Common;
using Sytaro.Core.Common;
using ReactiveUI;
using System.Collections.Generic;
using DynamicData.Binding;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Interface for ManageCalendarsAltViewModel
    /// - Organized to define those public properties that can be utilized by the view (ManageCalendarsAlt.xaml)
    /// </summary>
    public interface IManageCalendarsAltViewModel : IRoutableViewModel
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
        /// Gets the years.
        /// </summary>
        CustomObservableCollection<SimpleKeyValuePair> Years { get; }

        /// <summary>
        /// Gets or sets the selected year.
        /// </summary>
        SimpleKeyValuePair SelectedYear { get; set; }

        /// <summary>
        /// Gets the selected calendar event.
        /// </summary>
        CustomObservableCollection<CalendarEvent> SelectedCalendarEvents { get; }

        /// <summary>
        /// Gets the calendars.
        /// </summary>
        CustomObservableCollection<Calendar> Calendars { get; }

        /// <summary>
        /// Gets or sets the selected calendar.
        /// </summary>
        CustomObservableCollection<Calendar> SelectedCalendar { get; set; }
    }
}

/*
 * Holds a single selected calendar event and a HasEvent flag that follows whether that event is
 * set.
 */
using Sytaro.Client.Entities;
using ReactiveUI;
using Splat;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    public class SelectedCalendarEventDetailsViewModel : ReactiveObject, IEnableLogger
    {
        private CalendarEvent _calendarEvent;
        /// <summary>
        /// Calendar event details to view
        /// </summary>
        public CalendarEvent CalendarEvent
        {
            get { return _calendarEvent; }
            set { this.RaiseAndSetIfChanged(ref _calendarEvent, value); }
        }
        private readonly ObservableAsPropertyHelper<bool> _hasEvent;
        /// <summary>
        /// Whether this day has a calendar event
        /// </summary>
        public bool HasEvent => _hasEvent.Value;

        public SelectedCalendarEventDetailsViewModel(CalendarEvent calendarEvent = null)
        {
            this.CalendarEvent = calendarEvent;

            IObservable<bool> hasEvent = this.WhenAnyValue(x => x.CalendarEvent).Select(x => x != null);

            // WhenAnyValue emits the current value when subscribed, so HasEvent already reflects
            // the constructor's event. It also updates whenever CalendarEvent changes afterwards.
            hasEvent.ToProperty(this, x => x.HasEvent, out _hasEvent);

        }
    }
}

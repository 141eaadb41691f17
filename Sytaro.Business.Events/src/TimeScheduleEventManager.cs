/*
 * Lazily creates one shared manager that tells subscribers when a time schedule, identified by its
 * id, is changed or removed. The changed and removed notifications have separate delegate types
 * and WeakEvent fields behind two public events. Each async raiser builds a TimeScheduleEventArgs
 * and calls Raise on a thread-pool thread with the static Instance as sender.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Events;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class TimeScheduleEventManager : RemovableDataEventManager<TimeSchedule>
    {
        // this property is used as singleton pattern
        // access instance by using TimeScheduleEventManager.Instance
        private static TimeScheduleEventManager _globalEventManager;

        /// <summary>
        /// The first read creates and stores the manager; every later read returns it.
        /// </summary>
        public static TimeScheduleEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalEventManager == null)
                {
                    _globalEventManager = new TimeScheduleEventManager();
                }
                return _globalEventManager;
            }
        }
        private WeakEvent<TimeScheduleChangedEventHandler> _TimeScheduleChangedEvent = new WeakEvent<TimeScheduleChangedEventHandler>();
        private WeakEvent<TimeScheduleRemovedHandler> _timeScheduleRemovedEvent = new WeakEvent<TimeScheduleRemovedHandler>();

        public delegate void TimeScheduleChangedEventHandler(Object sender, TimeScheduleEventArgs a);
        public event TimeScheduleChangedEventHandler TimeScheduleChangedEvent
        {
            add
            {
                _TimeScheduleChangedEvent.Add(value);
            }
            remove
            {
                _TimeScheduleChangedEvent.Remove(value);
            }
        }

        /// <summary>
        /// Same signature as the changed delegate but a distinct type, so a delegate instance of
        /// one cannot be added to the other event.
        /// </summary>
        public delegate void TimeScheduleRemovedHandler(Object sender, TimeScheduleEventArgs a);
        public event TimeScheduleRemovedHandler TimeScheduleRemovedEvent
        {
            add
            {
                _timeScheduleRemovedEvent.Add(value);
            }
            remove
            {
                _timeScheduleRemovedEvent.Remove(value);
            }
        }

        /// <summary>
        /// The returned task completes once Raise returns on the pool thread; an exception from it
        /// is rethrown at the await.
        /// </summary>
        public async Task TimeScheduleChangedAsync(int timeScheduleId)
        {
            await Task.Run(() => { _TimeScheduleChangedEvent.Raise(Instance, new TimeScheduleEventArgs(timeScheduleId)); });
        }
        public async Task TimeScheduleRemovedAsync(int timeScheduleId)
        {
            await Task.Run(() => { _timeScheduleRemovedEvent.Raise(Instance, new TimeScheduleEventArgs(timeScheduleId)); });
        }

    }

    /// <summary>
    /// Both events share this args type; the id is set once and read through TimeScheduleId.
    /// </summary>
    public class TimeScheduleEventArgs : EventArgs
    {
        protected int _timeScheduleId;
        public TimeScheduleEventArgs(int timeScheduleId)
        {
            _timeScheduleId = timeScheduleId;
        }
        public int TimeScheduleId
        {
            get { return _timeScheduleId; }
        }
    }
}

/*
 * Lazily creates one shared manager that tells subscribers a system schedule changed, carrying no
 * details in the args. Both raisers invoke the same WeakEvent field with the static Instance as
 * sender. SystemScheduleChanged runs it on the caller's thread, while SystemScheduleChangedAsync
 * moves it to a thread-pool thread.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Events;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class SystemScheduleEventManager : RemovableDataEventManager<SystemSchedule>
    {
        // this property is used as singleton pattern
        // access instance by using SystemScheduleEventManager.Instance
        private static SystemScheduleEventManager _globalSystemScheduleEventManager;

        public static SystemScheduleEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalSystemScheduleEventManager == null)
                {
                    _globalSystemScheduleEventManager = new SystemScheduleEventManager();
                }
                return _globalSystemScheduleEventManager;
            }
        }
        private WeakEvent<SystemScheduleChangedEventHandler> _systemScheduleChangedEvent = new WeakEvent<SystemScheduleChangedEventHandler>();

        /// <summary>
        /// Handlers get a plain EventArgs, so they cannot tell which schedule changed.
        /// </summary>
        public delegate void SystemScheduleChangedEventHandler(Object sender, System.EventArgs a);
        public event SystemScheduleChangedEventHandler SystemScheduleChangedEvent
        {
            add
            {
                _systemScheduleChangedEvent.Add(value);
            }
            remove
            {
                _systemScheduleChangedEvent.Remove(value);
            }
        }
        /// <summary>
        /// Returns only after Raise returns, so code that follows on the caller's thread runs after
        /// it; an exception from Raise reaches the caller directly.
        /// </summary>
        public void SystemScheduleChanged()
        {
            _systemScheduleChangedEvent.Raise(Instance, new System.EventArgs());
        }

        public async Task SystemScheduleChangedAsync()
        {
            await Task.Run(() => { _systemScheduleChangedEvent.Raise(Instance, new System.EventArgs()); });
        }
    }

}

/*
 * Lazily creates one shared manager that lets subscribers hear about application configuration
 * updates. Subscriptions go through the event accessors into a private WeakEvent.
 * ApplicationConfigurationUpdatedAsync raises that event on a thread-pool thread, passing the
 * shared Instance as sender and an empty args object.
 */
using Sytaro.Core.Events;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class ApplicationConfigurationEventManager
    {
        // this property is used as singleton pattern
        // access instance by using ApplicationConfigurationEventManager.Instance
        private static ApplicationConfigurationEventManager _globalApplicationConfigurationEventManager;
        /// <summary>
        /// The first read creates the object and stores it in the static field; every later read
        /// returns that same object.
        /// </summary>
        public static ApplicationConfigurationEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalApplicationConfigurationEventManager == null)
                {
                    _globalApplicationConfigurationEventManager = new ApplicationConfigurationEventManager();
                }
                return _globalApplicationConfigurationEventManager;
            }
        }
        private WeakEvent<ApplicationConfigurationUpdatedEventHandler> _applicationConfigurationUpdatedEvent = new WeakEvent<ApplicationConfigurationUpdatedEventHandler>();

        public delegate void ApplicationConfigurationUpdatedEventHandler(Object sender, ApplicationConfigurationEventArgs a);
        public event ApplicationConfigurationUpdatedEventHandler ApplicationConfigurationUpdatedEvent
        {
            add
            {
                _applicationConfigurationUpdatedEvent.Add(value);
            }
            remove
            {
                _applicationConfigurationUpdatedEvent.Remove(value);
            }
        }
        public async Task ApplicationConfigurationUpdatedAsync()
        {
            // Task.Run moves the handlers off the caller's thread; the returned task completes
            // after Raise returns, and an exception thrown out of Raise surfaces when the task is
            // awaited.
            await Task.Run(() => { _applicationConfigurationUpdatedEvent.Raise(Instance, new ApplicationConfigurationEventArgs()); });
        }
   }

    /// <summary>
    /// Declares no members, so handlers learn only that an update happened.
    /// </summary>
    public class ApplicationConfigurationEventArgs : EventArgs
    {
    }
}

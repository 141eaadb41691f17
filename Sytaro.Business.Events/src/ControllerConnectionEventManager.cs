/*
 * Lazily creates one shared manager that passes controller connect and disconnect notifications,
 * each carrying the controller's Guid, on to subscribers. Two separate WeakEvent fields back the
 * two public events, so a handler added to one never runs for the other. The async raisers build a
 * ControllerEventArgs and invoke the matching field on a thread-pool thread, passing the static
 * Instance as sender.
 */
using Sytaro.Core.Events;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class ControllerConnectionEventManager
    {
        // this property is used as singleton pattern
        // access instance by using ControllerConnectionEventManager.Instance
        private static ControllerConnectionEventManager _globalControllerEventManager;
        public static ControllerConnectionEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalControllerEventManager == null)
                {
                    // On first access this line prints before the constructor's own message, so
                    // the console shows two lines in that order; constructing with new directly
                    // prints only the constructor's line.
                    Console.WriteLine("ControllerConnectionEventManager _globalControllerEventManager instance created");
                    _globalControllerEventManager = new ControllerConnectionEventManager();
                }
                return _globalControllerEventManager;
            }
        }
        /// <summary>
        /// The constructor is public, so other instances can exist, but the raisers still pass the
        /// static Instance, not this, as sender.
        /// </summary>
        public ControllerConnectionEventManager()
        {
            Console.WriteLine("ControllerConnectionEventManager created");      
        }
        private WeakEvent<ControllerUpdatedEventHandler> _controllerConnectedEvent = new WeakEvent<ControllerUpdatedEventHandler>();
        private WeakEvent<ControllerUpdatedEventHandler> _controllerDisconnectedEvent = new WeakEvent<ControllerUpdatedEventHandler>();
      
        public delegate void ControllerUpdatedEventHandler(Object sender, ControllerEventArgs a);
       
        public event ControllerUpdatedEventHandler ControllerConnectedEvent
        {
            add
            {
                _controllerConnectedEvent.Add(value);
            }
            remove
            {
                _controllerConnectedEvent.Remove(value);
            }
        }
        public event ControllerUpdatedEventHandler ControllerDisconnectedEvent
        {
            add
            {
                _controllerDisconnectedEvent.Add(value);
            }
            remove
            {
                _controllerDisconnectedEvent.Remove(value);
            }
        }
        public async Task ControllerConnectedAsync(Guid controllerGuid)
        {
            // The Guid is a value type copied into the args, so handlers get the value as it was
            // at the call.
            await Task.Run(() => { _controllerConnectedEvent.Raise(Instance, new ControllerEventArgs(controllerGuid)); });
        }
        public async Task ControllerDisconnectedAsync(Guid controllerGuid)
        {

            await Task.Run(() => { _controllerDisconnectedEvent.Raise(Instance, new ControllerEventArgs(controllerGuid)); });

        }

    }

    public class ControllerEventArgs : System.EventArgs
    {
        protected Guid controllerGuid;
        public ControllerEventArgs(Guid controllerGuid)
        {
            this.controllerGuid = controllerGuid;
        }
        public Guid ControllerGuid
        {
            get { return controllerGuid; }
        }

    }
}

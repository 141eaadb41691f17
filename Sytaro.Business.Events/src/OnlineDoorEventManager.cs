/*
 * Lazily creates one shared manager that tells subscribers when an online door opens or closes.
 * The opened and closed notifications share one delegate type and DoorEventArgs but use separate
 * WeakEvent fields behind two public events. The async raisers call Raise on a thread-pool thread
 * with the static Instance as sender.
 */
using Sytaro.Core.Events;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class OnlineDoorEventManager
    {
        // this property is used as singleton pattern
        // access instance by using OnlineDoorEventManager.Instance
        private static OnlineDoorEventManager _globalDoorEventManager;

        /// <summary>
        /// The first read creates and stores the manager; later reads return that same object.
        /// </summary>
        public static OnlineDoorEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalDoorEventManager == null)
                {
                    _globalDoorEventManager = new OnlineDoorEventManager();
                }
                return _globalDoorEventManager;
            }
        }

        private WeakEvent<OnlineDoorChangedEventHandler> _weakOnlineDoorOpenedEvent = new WeakEvent<OnlineDoorChangedEventHandler>();
        private WeakEvent<OnlineDoorChangedEventHandler> _weakOnlineDoorClosedEvent = new WeakEvent<OnlineDoorChangedEventHandler>();

        public delegate void OnlineDoorChangedEventHandler(Object sender, DoorEventArgs a);
        public event OnlineDoorChangedEventHandler WeakOnlineDoorOpenedEvent
        {
            add
            {
                _weakOnlineDoorOpenedEvent.Add(value);
            }
            remove
            {
                _weakOnlineDoorOpenedEvent.Remove(value);
            }
        }
        public event OnlineDoorChangedEventHandler WeakOnlineDoorClosedEvent
        {
            add
            {
                _weakOnlineDoorClosedEvent.Add(value);
            }
            remove
            {
                _weakOnlineDoorClosedEvent.Remove(value);
            }
        }
        /// <summary>
        /// The door id is copied into a new DoorEventArgs on each call; the task completes once
        /// Raise returns, and an exception from it surfaces at the await.
        /// </summary>
        public async Task OnlineDoorOpenedAsync(int doorId)
        {
            await Task.Run(() => { _weakOnlineDoorOpenedEvent.Raise(Instance, new DoorEventArgs(doorId)); });
        }
        public async Task OnlineDoorClosedAsync(int doorId)
        {
            await Task.Run(() => { _weakOnlineDoorClosedEvent.Raise(Instance, new DoorEventArgs(doorId)); });
        }
    }

    /// <summary>
    /// Holds one door id, set in the constructor and readable only through DoorId.
    /// </summary>
    public class DoorEventArgs : EventArgs
    {
        protected int doorId;
        public DoorEventArgs(int doorId)
        {
            this.doorId = doorId;
        }
        public int DoorId
        {
            get { return doorId; }
        }

    }
}

/*
 * Lazily creates one shared manager that tells subscribers when a door is added to or removed from
 * a door group. Each of the two notifications has its own delegate type and WeakEvent field behind
 * a public event. The async raisers build a DoorGroupEventArgs and call Raise on a thread-pool
 * thread with the static Instance as sender.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Events;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class DoorGroupEventManager : RemovableDataEventManager<DoorGroup>, ILoggable
    {
        // this property is used as singleton pattern
        // access instance by using DoorGroupEventManager.Instance
        private static DoorGroupEventManager _globalDoorGroupEventManager;

        /// <summary>
        /// The first read creates and stores the manager; every later read, including those in the
        /// raisers, gets the same object.
        /// </summary>
        public static DoorGroupEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalDoorGroupEventManager == null)
                {
                    _globalDoorGroupEventManager = new DoorGroupEventManager();
                }
                return _globalDoorGroupEventManager;
            }
        }
        private WeakEvent<DoorGroupDoorAddedEventHandler> _doorGroupDoorAddedEvent = new WeakEvent<DoorGroupDoorAddedEventHandler>();
        private WeakEvent<DoorGroupDoorRemovedEventHandler> _doorGroupDoorRemovedEvent = new WeakEvent<DoorGroupDoorRemovedEventHandler>();

        public delegate void DoorGroupDoorAddedEventHandler(Object sender, DoorGroupEventArgs a);
        public event DoorGroupDoorAddedEventHandler DoorGroupDoorAddedEvent
        {
            add
            {
                _doorGroupDoorAddedEvent.Add(value);
            }
            remove
            {
                _doorGroupDoorAddedEvent.Remove(value);
            }
        }

        public delegate void DoorGroupDoorRemovedEventHandler(Object sender, DoorGroupEventArgs a);
        public event DoorGroupDoorRemovedEventHandler DoorGroupDoorRemovedEvent
        {
            add
            {
                _doorGroupDoorRemovedEvent.Add(value);
            }
            remove
            {
                _doorGroupDoorRemovedEvent.Remove(value);
            }
        }

        /// <summary>
        /// Only the group id travels with the event, so handlers learn which group changed but not
        /// which door was added.
        /// </summary>
        public async Task DoorGroupDoorAddedAsync(int doorGroupId)
        {
            await Task.Run(() => { _doorGroupDoorAddedEvent.Raise(Instance, new DoorGroupEventArgs(doorGroupId)); });
        }
        /// <summary>
        /// Same pattern as the added case, but on the removed field, so handlers of the added event
        /// are not invoked.
        /// </summary>
        public async Task DoorGroupDoorRemovedAsync(int doorGroupId)
        {
            await Task.Run(() => { _doorGroupDoorRemovedEvent.Raise(Instance, new DoorGroupEventArgs(doorGroupId)); });
        }

    }

    /// <summary>
    /// The id is fixed at construction, and the getter is its only public access.
    /// </summary>
    public class DoorGroupEventArgs : EventArgs
    {
        protected int _doorGroupId;
        public DoorGroupEventArgs(int doorGroupId)
        {
            _doorGroupId = doorGroupId;
        }
        public int DoorGroupId
        {
            get { return _doorGroupId; }
        }
    }
}

/*
 * Lazily creates one shared manager that passes door state changes and reader communication states
 * on to subscribers. Door state notifications carry the door id, the state change command and the
 * battery state. Reader notifications carry the door id and a list of reader states. Each kind has
 * its own delegate type and WeakEvent field behind a public event, and each async raiser builds
 * its args object and calls Raise on a thread-pool thread with the static Instance as sender.
 */
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Models.AcsController;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class DoorStateNotificationEventManager : IDoorStateNotificationEventManager
    {
        // this property is used as singleton pattern
        // access instance by using DoorStateNotificationEventManager.Instance
        private static DoorStateNotificationEventManager _globalDoorStateEventManager;
        /// <summary>
        /// The first read creates and stores the manager; later reads return it, and the raisers
        /// use it as the sender.
        /// </summary>
        public static DoorStateNotificationEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalDoorStateEventManager == null)
                {
                    _globalDoorStateEventManager = new DoorStateNotificationEventManager();
                }
                return _globalDoorStateEventManager;
            }
        }
        /// <summary>
        /// Two separate handler lists, so door state handlers and reader state handlers never
        /// receive each other's notifications.
        /// </summary>
        private WeakEvent<DoorStateNotificationEventHandler> _weakDoorStateChangeEvent = new WeakEvent<DoorStateNotificationEventHandler>();
        private WeakEvent<DoorReaderStateNotificationEventHandler> _weakDoorReaderStateChangeEvent = new WeakEvent<DoorReaderStateNotificationEventHandler>();

        public delegate void DoorStateNotificationEventHandler(Object sender, DoorStateNotificationEventArgs a);
        public delegate void DoorReaderStateNotificationEventHandler(Object sender, DoorReaderStateNotificationEventArgs a);
        public event DoorStateNotificationEventHandler DoorStateChangeEvent
        {
            add
            {
                _weakDoorStateChangeEvent.Add(value);
            }
            remove
            {
                _weakDoorStateChangeEvent.Remove(value);
            }
        }

        public event DoorReaderStateNotificationEventHandler DoorReaderStateChangeEvent
        {
            add
            {
                _weakDoorReaderStateChangeEvent.Add(value);
            }
            remove
            {
                _weakDoorReaderStateChangeEvent.Remove(value);
            }
        }

        /// <summary>
        /// The battery state is always passed on here, so the Normal default of the args constructor
        /// is never used on this path.
        /// </summary>
        public async Task DoorStateChangeAsync(int doorId, DoorStateChangeCommand doorStateChange, DoorBatteryState doorBatteryState)
        {
            // All three arguments are value types captured by the lambda and copied into the args
            // before handlers run; an exception from Raise is rethrown when the returned task is
            // awaited.
            await Task.Run(() => { _weakDoorStateChangeEvent.Raise(Instance, new DoorStateNotificationEventArgs(doorId, doorStateChange, doorBatteryState)); });
        }

        public async Task DoorReaderStateChangeAsync(int doorId, System.Collections.Generic.List<ReaderCommState> readerCommStates)
        {
            // The list is captured by reference, so the args and every handler hold the caller's
            // List object rather than a copy.
            await Task.Run(() => { _weakDoorReaderStateChangeEvent.Raise(Instance, new DoorReaderStateNotificationEventArgs(doorId, readerCommStates)); });
        }
    }

    /// <summary>
    /// The values are set once in the constructor and exposed through getters only.
    /// </summary>
    public class DoorStateNotificationEventArgs : EventArgs
    {
        protected int _doorId;
        protected DoorStateChangeCommand _doorStateChange;
        protected DoorBatteryState _doorBatteryState;
        /// <summary>
        /// When doorBatteryState is left out it is Normal, so a caller that omits it reports a good
        /// battery.
        /// </summary>
        public DoorStateNotificationEventArgs(int doorId, DoorStateChangeCommand doorStateChange, DoorBatteryState doorBatteryState = DoorBatteryState.Normal)
        {
            _doorId = doorId;
            _doorStateChange = doorStateChange;
            _doorBatteryState = doorBatteryState;
        }
        public int DoorId
        {
            get { return _doorId; }
        }

        public DoorStateChangeCommand DoorStateChange
        {
            get { return _doorStateChange; }
        }

        public DoorBatteryState DoorBatteryState
        {
            get { return _doorBatteryState; }
        }
    }

    /// <summary>
    /// Pairs a door with the reader communication states reported for it.
    /// </summary>
    public class DoorReaderStateNotificationEventArgs : EventArgs
    {
        protected int _doorId;
        protected System.Collections.Generic.List<ReaderCommState> _readerCommStates;
        public DoorReaderStateNotificationEventArgs(int doorId, System.Collections.Generic.List<ReaderCommState> readerCommStates)
        {
            _doorId = doorId;
            _readerCommStates = readerCommStates;
        }
        public int DoorId
        {
            get { return _doorId; }
        }

        /// <summary>
        /// Returns the stored list itself, so changes a handler makes to it are visible to the
        /// caller and to other handlers.
        /// </summary>
        public System.Collections.Generic.List<ReaderCommState> ReaderCommStates
        {
            get { return _readerCommStates; }
        }
    }
}

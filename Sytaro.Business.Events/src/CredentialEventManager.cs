/*
 * Lazily creates one shared manager that publishes credential changes to subscribers. These cover
 * blocklisting and unblocklisting, access profile assignment and removal, wiping, stale
 * credentials found at a door, and a request to revalidate a single credential. Each notification
 * has its own WeakEvent field behind a public event whose add and remove accessors forward to it.
 * Every async method builds the matching args object and calls Raise on a thread-pool thread with
 * the static Instance as sender. Credential events carry only an id, while the stale and
 * revalidation events add door details and a timestamp.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Events;
using System;
using System.Threading.Tasks;

namespace Sytaro.Business.Events
{
    public class CredentialEventManager : RemovableDataEventManager<Credential>, ILoggable
    {
        // this property is used as singleton pattern
        // access instance by using CredentialEventManager.Instance
        private static CredentialEventManager _globalCredentialEventManager;

        /// <summary>
        /// The first read creates the manager and stores it; later reads return the stored object,
        /// which the raisers below also pass as sender.
        /// </summary>
        public static CredentialEventManager Instance
        {
            get
            {
                // if the instance is null, create a new one
                if (_globalCredentialEventManager == null)
                {
                    _globalCredentialEventManager = new CredentialEventManager();
                }
                return _globalCredentialEventManager;
            }
        }
        /// <summary>
        /// Blocklisting and unblocklisting share one delegate type but use two fields, so each
        /// event keeps its own subscribers.
        /// </summary>
        private WeakEvent<CredentialUpdatedEventHandler> _credentialBlocklistedEvent = new WeakEvent<CredentialUpdatedEventHandler>();
        private WeakEvent<CredentialUpdatedEventHandler> _credentialUnblocklistedEvent = new WeakEvent<CredentialUpdatedEventHandler>();
        /// <summary>
        /// Assigning and deleting an access profile likewise share a delegate type yet keep
        /// separate handler lists.
        /// </summary>
        private WeakEvent<CredentialAssignedAccessProfileEventHandler> _credentialAssignedAccessProfileEvent = new WeakEvent<CredentialAssignedAccessProfileEventHandler>();
        private WeakEvent<CredentialAssignedAccessProfileEventHandler> _credentialDeletedAccessProfileEvent = new WeakEvent<CredentialAssignedAccessProfileEventHandler>();
        private WeakEvent<CredentialWipedEventHandler> _credentialWipedEvent = new WeakEvent<CredentialWipedEventHandler>();
        private WeakEvent<StaleCredentialsDetectedEventHandler> _staleCredentialsDetectedEvent = new WeakEvent<StaleCredentialsDetectedEventHandler>();
        private WeakEvent<SingleCredentialRevalidationEventHandler> _singleCredentialRevalidationEvent = new WeakEvent<SingleCredentialRevalidationEventHandler>();

        /// <summary>
        /// The three credential delegate types have the same signature but are distinct types, so a
        /// handler method fits any of them, while a delegate instance built as one type cannot be
        /// added to an event of another.
        /// </summary>
        public delegate void CredentialUpdatedEventHandler(Object sender, CredentialEventArgs a);
        public event CredentialUpdatedEventHandler CredentialBlocklistedEvent
        {
            add
            {
                _credentialBlocklistedEvent.Add(value);
            }
            remove
            {
                _credentialBlocklistedEvent.Remove(value);
            }
        }
        public event CredentialUpdatedEventHandler CredentialUnblocklistedEvent
        {
            add
            {
                _credentialUnblocklistedEvent.Add(value);
            }
            remove
            {
                _credentialUnblocklistedEvent.Remove(value);
            }
        }
        public delegate void CredentialAssignedAccessProfileEventHandler(Object sender, CredentialEventArgs a);
        public event CredentialAssignedAccessProfileEventHandler CredentialAssignedAccessProfileEvent
        {
            add
            {
                _credentialAssignedAccessProfileEvent.Add(value);
            }
            remove
            {
                _credentialAssignedAccessProfileEvent.Remove(value);
            }
        }
        public event CredentialAssignedAccessProfileEventHandler CredentialDeletedAccessProfileEvent
        {
            add
            {
                _credentialDeletedAccessProfileEvent.Add(value);
            }
            remove
            {
                _credentialDeletedAccessProfileEvent.Remove(value);
            }
        }
        public delegate void CredentialWipedEventHandler(Object sender, CredentialEventArgs a);
        public event CredentialWipedEventHandler CredentialWipedEvent
        {
            add
            {
                _credentialWipedEvent.Add(value);
            }
            remove
            {
                _credentialWipedEvent.Remove(value);
            }
        }

        /// <summary>
        /// Stale credential handlers receive door details and a time, not a credential id.
        /// </summary>
        public delegate void StaleCredentialsDetectedEventHandler(Object sender, StaleCredentialsEventArgs a);
        public event StaleCredentialsDetectedEventHandler StaleCredentialsDetectedEvent
        {
            add
            {
                _staleCredentialsDetectedEvent.Add(value);
            }
            remove
            {
                _staleCredentialsDetectedEvent.Remove(value);
            }
        }

        /// <summary>
        /// Revalidation handlers receive the credential id, its byte array, the door and a time.
        /// </summary>
        public delegate void SingleCredentialRevalidationEventHandler(Object sender, SingleCredentialRevalidationEventArgs a);
        public event SingleCredentialRevalidationEventHandler SingleCredentialRevalidationEvent
        {
            add
            {
                _singleCredentialRevalidationEvent.Add(value);
            }
            remove
            {
                _singleCredentialRevalidationEvent.Remove(value);
            }
        }

        /// <summary>
        /// Each raiser awaits the Task.Run task, so the returned task finishes only after Raise
        /// returns, and an exception thrown out of Raise is rethrown at the await.
        /// </summary>
        public async Task CredentialWipedAsync(int credentialId)
        {
            await Task.Run(() => { _credentialWipedEvent.Raise(Instance, new CredentialEventArgs(credentialId)); });
        }
        public async Task CredentialBlocklistedAsync(int credentialId)
        {
            await Task.Run(() => { _credentialBlocklistedEvent.Raise(Instance, new CredentialEventArgs(credentialId)); });
        }
        public async Task CredentialUnblocklistedAsync(int credentialId)
        {
            await Task.Run(() => { _credentialUnblocklistedEvent.Raise(Instance, new CredentialEventArgs(credentialId)); });
        }
        public async Task CredentialAssignedAccessProfileAsync(int credentialId)
        {
            await Task.Run(() => { _credentialAssignedAccessProfileEvent.Raise(Instance, new CredentialEventArgs(credentialId)); });
        }
        public async Task CredentialDeletedAccessProfileAsync(int credentialId)
        {
            await Task.Run(() => { _credentialDeletedAccessProfileEvent.Raise(Instance, new CredentialEventArgs(credentialId)); });
        }

        /// <summary>
        /// The three door values are captured by the lambda and reach the args unchanged, so a null
        /// name reaches handlers as null.
        /// </summary>
        public async Task StaleCredentialsDetectedAsync(int doorId, string doorName, DateTime eventDateTime)
        {
            await Task.Run(() => { _staleCredentialsDetectedEvent.Raise(Instance, new StaleCredentialsEventArgs(doorId, doorName, eventDateTime)); });
        }

        public async Task SingleCredentialRevalidationAsync(int credentialId, byte[] cryptoCredentialId, int doorId, string doorName, DateTime eventDateTime)
        {
            // The lambda captures the array reference, so the args hold the caller's array itself,
            // not a copy.
            await Task.Run(() => { _singleCredentialRevalidationEvent.Raise(Instance, new SingleCredentialRevalidationEventArgs(credentialId, cryptoCredentialId, doorId, doorName, eventDateTime)); });
        }
    }

    /// <summary>
    /// Read-only wrapper around one credential id; the field is protected, so derived args classes
    /// can read it while handlers only see the getter.
    /// </summary>
    public class CredentialEventArgs : EventArgs
    {
        protected int credentialId;
        public CredentialEventArgs(int credentialId)
        {
            this.credentialId = credentialId;
        }
        public int CredentialId
        {
            get { return credentialId; }
        }

    }

    /// <summary>
    /// Holds the door and time for a stale credentials notification; the values are fixed at
    /// construction because the properties have no setters.
    /// </summary>
    public class StaleCredentialsEventArgs : EventArgs
    {
        protected int doorId;
        protected string doorName;
        protected DateTime eventDateTime;

        public StaleCredentialsEventArgs(int doorId, string doorName, DateTime eventDateTime)
        {
            this.doorId = doorId;
            this.doorName = doorName;
            this.eventDateTime = eventDateTime;
        }
        public int DoorId
        {
            get { return doorId; }
        }

        public string DoorName
        {
            get { return doorName; }
        }

        public DateTime EventDateTime
        {
            get { return eventDateTime; }
        }
    }

    /// <summary>
    /// Combines the credential id with the door details, so one handler can act on a single
    /// credential at a single door.
    /// </summary>
    public class SingleCredentialRevalidationEventArgs : EventArgs
    {
        protected int credentialId;
        protected byte[] cryptoCredentialId;
        protected int doorId;
        protected string doorName;
        protected DateTime eventDateTime;

        public SingleCredentialRevalidationEventArgs(int credentialId, byte[] cryptoCredentialId, int doorId, string doorName, DateTime eventDateTime)
        {
            this.credentialId = credentialId;
            this.cryptoCredentialId = cryptoCredentialId;
            this.doorId = doorId;
            this.doorName = doorName;
            this.eventDateTime = eventDateTime;
        }
        public int CredentialId
        {
            get { return credentialId; }
        }
        /// <summary>
        /// Returns the stored array reference, so a handler that changes its bytes changes them for
        /// the caller and for every other handler of the same raise.
        /// </summary>
        public byte[] CryptoCredentialId
        {
            get { return cryptoCredentialId; }
        }
        public int DoorId
        {
            get { return doorId; }
        }

        public string DoorName
        {
            get { return doorName; }
        }

        public DateTime EventDateTime
        {
            get { return eventDateTime; }
        }
    }
}

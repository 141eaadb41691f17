/*
 * Keeps in-memory keyed caches of external credentials and external door-device metadata, and
 * turns batches of serialized lock device events into audit records. Credential view models are
 * mapped to ExternalCredential entities and upserted into a DynamicData SourceCache keyed by
 * CredentialId, while metadata is upserted keyed by DoorId, so a later item with the same key
 * replaces the stored one. Two events let other components react: one carries a credential id and
 * role, the other is a bare request for new external events. SaveExternalEvents records the
 * container's reported time, parses each device event from protobuf bytes, looks up the matching
 * door through the imported repository factory, maps known event types to audit entries and saves
 * them one at a time. The repository factory is supplied by MEF composition after construction, so
 * door lookups only work on a composed instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Sytaro.Business.Contracts;
using Sytaro.Business.Entities;
using Models.OfflineLock;
using Models.Shared;
using Sytaro.Communication.Logging;
using Sytaro.Communication.MibeVik.Models;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Microsoft.AspNet.Identity;
using DynamicData;
using com.pelderix.switchtech.protobuf.compiled;
using Sytaro.Communication.Common.Models;
using Sytaro.Communication.VideoIntegration;
using Sytaro.Core;
using Sytaro.Security;
using Newtonsoft.Json;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported for MEF under its concrete type, so importers request ExternalInfoManager itself
    /// rather than an interface.
    /// </summary>
    [Export(typeof(ExternalInfoManager))]
    public class ExternalInfoManager:ILoggable
    {
        /// <summary>
        /// Credential cache keyed by CredentialId through the selector set in the constructor, so
        /// it holds at most one credential per id.
        /// </summary>
        private SourceCache<ExternalCredential, int> _externalCredentialCache;
        /// <summary>
        /// Metadata cache keyed by DoorId, so it holds at most one metadata entry per door.
        /// </summary>
        private SourceCache<AcsExternalDeviceMetadataViewModel, int> _externalDeviceMetaCache;

        /// <summary>
        /// Reported time from the most recent container passed to SaveExternalEvents; it stays zero
        /// until one arrives and can only be set from inside the assembly.
        /// </summary>
        public ulong LastExternalEventGetTimeUnix { get; internal set; } = 0;

        public ExternalInfoManager()
        {
            this.Log(new LogEntry(Communication.Logging.LoggingEventType.Debug, "-=-=ExternalInfoManager constructor=-=- "));
            // The key selectors chosen here decide which items overwrite each other on
            // AddOrUpdate; changing them changes cache identity everywhere.
            _externalCredentialCache = new SourceCache<ExternalCredential, int>(x => x.CredentialId);
            _externalDeviceMetaCache = new SourceCache<AcsExternalDeviceMetadataViewModel, int>(x=>x.DoorId);
        }

        /// <summary>
        /// Populated by MEF after the constructor has run, so the constructor cannot use it; it is
        /// only read in SaveExternalEvents when a door has to be looked up.
        /// </summary>
        [Import]
        private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;

        /// <summary>
        /// Reads only the in-memory cache; nothing here goes to storage.
        /// </summary>
        public IEnumerable<ExternalCredential> GetExternalCredentials()
        {
            return _externalCredentialCache.Items;
        }

        public IEnumerable<AcsExternalDeviceMetadataViewModel> GetExternalDeviceMetaData()
        {
            return _externalDeviceMetaCache.Items; 
        }

        public void AddOrUpdateExternalCredential(AcsExternalCredentialViewModel externalCredentials)
        {
            // A null view model is logged as an error and ignored, leaving the cache untouched;
            // this guard also keeps MapExternalCredential from receiving null.
            if (externalCredentials == null)
            {
                this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Error, $"AddOrUpdateExternalCredential Failed: Empty credential returned "));
                return;
            }

            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Debug, $" AddOrUpdateExternalCredential - CredentialId: {externalCredentials.CredentialId} "));
            _externalCredentialCache.AddOrUpdate(MapExternalCredential(externalCredentials));
        }

        /// <summary>
        /// Entities are stored as given, with no mapping; each is traced with its id and status
        /// before the whole list is upserted in one call.
        /// </summary>
        public void AddExternalCredentials(List<ExternalCredential> externalCredentials)
        {
            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Debug, $" AddExternalCredentials "));
            foreach (var extCredential in externalCredentials)
            {
                this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Trace, $" adding  id:{extCredential.CredentialId} | ExternalStatus:{extCredential.ExternalStatus} " ));                
            }
            this._externalCredentialCache.AddOrUpdate(externalCredentials);
        }

        /// <summary>
        /// Unlike credentials, the metadata object itself is stored, so later changes to that
        /// instance show in the cache.
        /// </summary>
        public void AddOrUpdateExternalDeviceMetadata(AcsExternalDeviceMetadataViewModel metaData)
        {
            if (metaData == null)
            {
                this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Error, $"AddOrUpdateExternalCredential Failed: Empty credential returned "));
                return;
            }

            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Debug, $" AddOrUpdateExternalCredential - CredentialId: {metaData.DoorId} "));
            _externalDeviceMetaCache.AddOrUpdate(metaData);
        }

        public void AddExternalDeviceMetadata(List<AcsExternalDeviceMetadataViewModel> metaDataList)
        {
            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Debug, $" AddExternalDeviceMetadata"));

            // A null list returns after the Debug log without touching the cache.
            if (metaDataList == null)
                return;
            
            foreach (var metaData in metaDataList)
            {
                this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Trace, $" adding  id:{metaData.DoorId} | ConfigurationRequired:{metaData.ConfigurationRequired} | BatteryPercentRemaining:{metaData.BatteryPercentRemaining} | FirmwareVersion:{metaData.FirmwareVersion} "));
            }

            _externalDeviceMetaCache.AddOrUpdate(metaDataList);
        }
        public void AddExternalCredentials(List<AcsExternalCredentialViewModel> externalCredentials)
        {
            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Debug, $" AddExternalCredentials "));
            // Select is deferred, so each view model is mapped only when AddOrUpdate enumerates
            // the sequence.
            var convertedList = externalCredentials.Select(x => MapExternalCredential(x));
            _externalCredentialCache.AddOrUpdate(convertedList);
        }
 
        /// <summary>
        /// Copies five fields into a new entity; the input must not be null, since every field is
        /// read from it.
        /// </summary>
        public ExternalCredential MapExternalCredential(AcsExternalCredentialViewModel input)
        {
            return new ExternalCredential()
            {
                  CredentialId = input.CredentialId,
                  ExternalCredentialType = input.ExternalCredentialType,
                  ExternalKeyRole = input.ExternalKeyRole,
                  ExternalRegistrationToken = input.ExternalRegistrationToken,
                  ExternalStatus = input.ExternalStatus
            };
        }
  

        /// <summary>
        /// Backing stores for the two public events; the custom add and remove accessors route
        /// subscriptions into these WeakEvent instances, and the Raise methods fire them.
        /// </summary>
        private WeakEvent<SwitchTechCredentialEventHandler> _switchTechCredentialEvent =
            new WeakEvent<SwitchTechCredentialEventHandler>();

        private WeakEvent<ExternalEventRequestEventHandler> _externalEventRequestEvent =
            new WeakEvent<ExternalEventRequestEventHandler>();

        public event SwitchTechCredentialEventHandler SwitchTechCredentialEvent
        {
            add { _switchTechCredentialEvent.Add(value); }
            remove { _switchTechCredentialEvent.Remove(value); }
        }

        public event ExternalEventRequestEventHandler ExternalEventRequestEvent
        {
            add { _externalEventRequestEvent.Add(value); }
            remove { _externalEventRequestEvent.Remove(value); }
        }

        public delegate void SwitchTechCredentialEventHandler(object sender, SwitchTechCredentialEventArgs a);
        public delegate void ExternalEventRequestEventHandler(object sender,  EventArgs a);

        public void RaiseSwitchTechCredentialEvent(int credentialId, bool enable )
        {
            // Only the id and role are set here. enable=true maps to the Admin role and false to
            // User; the other credential fields keep their defaults for subscribers.
            var externalCredentials = new AcsExternalCredentialViewModel()
            {
                CredentialId = credentialId,
                ExternalKeyRole = enable ? ExternalKeyRole.Admin : ExternalKeyRole.User
            };

            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Debug, $"RaiseSwitchTechCredentialEvent" ));
            // The view model goes only to subscribers, with this manager as sender; the credential
            // cache is not changed.
            _switchTechCredentialEvent.Raise(this, new SwitchTechCredentialEventArgs(externalCredentials));
        }

        /// <summary>
        /// Fires the request event with empty EventArgs; RequestExternalEventUpdate is the public
        /// way to reach it.
        /// </summary>
        public void RaiseExternalEventRequestEvent()
        {
            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Info, $"Raise ExternalEventRequest Event" ));
            _externalEventRequestEvent.Raise(this, new EventArgs());
        }

        internal void SaveExternalEvents(ExternalEventsContainer newExternalEvents)
        {
            // A null container is logged as a warning and nothing else happens, including no
            // change to LastExternalEventGetTimeUnix.
            if (newExternalEvents == null)
            {
                this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Warning, $"No external events to save (newExternalEvents is null)"));
                return;
            }

            // Set before any event is parsed, so it is updated even when the container has no
            // device logs or a later parse throws.
            this.LastExternalEventGetTimeUnix = newExternalEvents.ReportedResultsDateTimeHistory;

            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Debug, $"Event Container time compare - ReportedResultsDateTimeHistory:{newExternalEvents.ReportedResultsDateTimeHistory}|utc now:{System.DateTime.UtcNow}"));
            // A single AuditLogManager serves every event in this container.
            var auditing = new AuditLogManager();
            if (newExternalEvents.HasDeviceLogs)
            {
                // Remembers the last door found so that consecutive events for the same device
                // share one repository lookup.
                Door currentDoor = null;
                foreach (var deviceEvent in newExternalEvents.DeviceLogs)
                {
                    // A new bundle per event means each save call carries exactly one audit entry.
                    var buildingAuditBundle = new AuditBundle();
                    // Malformed bytes throw out of the method; events already saved stay saved and
                    // the rest are not processed.
                    var dEvent = com.pelderix.switchtech.protobuf.compiled.DeviceEvent.Parser.ParseFrom(deviceEvent.DeviceEventBytes);
                    // For device ids 5, 5, 7, 5 the repository is queried three times: for the
                    // first 5, for 7 and again for the last 5.
                    if (currentDoor == null || currentDoor.DoorId != dEvent.DeviceId)
                    {
                        var doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
                        currentDoor = doorRepo.Get(dEvent.DeviceId);
                         // When no door matches, the event is skipped; currentDoor is then null,
                         // so the next event queries the repository again.
                         if (currentDoor==null)
                        {
                            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Warning, $"Cannot save exterior event, no door found with that id"));
                            continue;
                        }
                    };
                    // Used only in log text: an empty key number gives 0, otherwise the first four
                    // bytes are read as an Int32 in machine byte order, so bytes 01 00 00 00 read
                    // as 1 on a little-endian machine, and fewer than four bytes throw.
                    var keyNumber = (dEvent.KeyNumber.IsEmpty) ? 0 :   BitConverter.ToInt32(dEvent.KeyNumber.ToByteArray(), 0); 

                    // The audit Id keeps the raw key number bytes rather than the converted int,
                    // and the event timestamp is cast to uint for the Unix time.
                    var buildingEvent = new Audit()
                    {
                        DateTime = new Models.Shared.DateTime() { UnixDateTime = (uint)dEvent.Timestamp } ,
                        Event = null,
                        EventDetails = 0,
                        Id = dEvent.KeyNumber

                    };
                    // Stays false unless a case below builds an audit event, and only events with
                    // it set are saved.
                    bool isValid = false;
                    // Manual and rotation locks both map to DeadboltLockedDoor, and both unlock
                    // types map to DeadboltUnlockedDoor, so the saved audit does not tell them
                    // apart.
                    switch (dEvent.Type)
                    {
                        case DeviceEventType.KeyUnauthorised:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.InvalidAccess,
                                InvalidAccess = InvalidAccess.CredentialNotOnLockPermissionsTable
                            };
                            isValid = true;
                            break;
                        case DeviceEventType.KeyAuthorised:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.ValidAccess,
                                ValidAccess = ValidAccess.Access
                            };
                            isValid = true;
                            break;
                        case DeviceEventType.LeftOpen:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.DoorAlert,
                                DoorAlert = DoorAlert.DoorHeldOpen
                            };
                            isValid = true;
                            break;
                        case DeviceEventType.ManualLock:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.LockEvent,
                                LockEvent = LockEvent.DeadboltLockedDoor
                            };
                            isValid = true;
                            break;
                        case DeviceEventType.ManualUnlock:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.LockEvent,
                                LockEvent = LockEvent.DeadboltUnlockedDoor
                            };
                            isValid = true;
                            break;
                        case DeviceEventType.RotationLock:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.LockEvent,
                                LockEvent = LockEvent.DeadboltLockedDoor
                            };
                            isValid = true;
                            break;
                        case DeviceEventType.RotationUnlock:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.LockEvent,
                                LockEvent = LockEvent.DeadboltUnlockedDoor
                            };
                            isValid = true;
                            break;
                        // A failed locking attempt is recorded in the invalid-access group as
                        // repeated invalid attempts.
                        case DeviceEventType.LockingFail:
                            buildingEvent.Event = new EventUnion
                            {
                                Group = EventUnion.Types.EventType.InvalidAccess,
                                InvalidAccess = InvalidAccess.RepeatedInvalidAttempts,
                            };
                            isValid =  true;
                            break;

                        // MotorRetry is logged here but leaves isValid false, so it also gets the
                        // skipped warning below, as does any type with no case.
                        case DeviceEventType.MotorRetry:
                            this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Info, $"Switch Tech MotorRetry Event Occured. DeviceId:{dEvent.DeviceId}|KeyNumber:{keyNumber}|Timestamp:{dEvent.Timestamp}|Reason:{dEvent.Reason}|EventType:{dEvent.DeviceType}| "));
                            break;
                  
                    }

                    // Each mapped event is saved against the door found for its device id.
                    if (isValid)
                    {
                        buildingAuditBundle.AuditLog.Add(buildingEvent);
                        auditing.SaveLockAuditLogs(buildingAuditBundle, currentDoor);
                    }
                    else
                    {
                        this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Warning, $"Device Event Skipped, no corresponding audit to map to - DeviceId:{dEvent.DeviceId}|KeyNumber:{keyNumber}|Timestamp:{dEvent.Timestamp}|Reason:{dEvent.Reason}|EventType:{dEvent.DeviceType}| "));

                    }
                    // Runs for every event that found a door, whether saved or skipped;
                    // door-not-found events never reach it because of the continue.
                    this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Info, $"Device Event - DeviceId:{dEvent.DeviceId}|KeyNumber:{keyNumber}|Timestamp:{dEvent.Timestamp}|Reason:{dEvent.Reason}|EventType:{dEvent.DeviceType}| "));



                }

                // This check sits inside the device-log branch, so key updates are read only when
                // the container also has device logs; they are parsed and logged but not saved.
                if (newExternalEvents.HasKeyUpdateLogs)
                {
                    foreach (var keyEvent in newExternalEvents.KeyUpdateEvents)
                    {
                        var kEvent = com.pelderix.switchtech.protobuf.compiled.KeyUpdateEvent.Parser.ParseFrom(keyEvent.KeyUpdateEventBytes);

                        this.Log(new Communication.Logging.LogEntry(Communication.Logging.LoggingEventType.Info, $"Key Event - KeyNumber:{kEvent.KeyNumber}|Timestamp:{kEvent.Timestamp}|UpdatedMetadata Type:{kEvent.UpdatedMetadata.Type}|UpdatedMetadata Status:{kEvent.UpdatedMetadata.Status}| "));

                    }
                }

            }
        }

        /// <summary>
        /// Public entry that only raises the request event; whatever fetches the events is left to
        /// the event's subscribers.
        /// </summary>
        public void RequestExternalEventUpdate()
        {
            RaiseExternalEventRequestEvent();
        }
    }

    /// <summary>
    /// Carries the credential view model built by RaiseSwitchTechCredentialEvent to subscribers of
    /// SwitchTechCredentialEvent.
    /// </summary>
    public class SwitchTechCredentialEventArgs : EventArgs
    {
        /// <summary>
        /// Protected so derived argument types can set it; outside code reads it only through the
        /// get-only property.
        /// </summary>
        protected AcsExternalCredentialViewModel _acsExternalCredentialViewModel;

        public SwitchTechCredentialEventArgs(AcsExternalCredentialViewModel vm)
        {
            _acsExternalCredentialViewModel = vm;
        }

        public AcsExternalCredentialViewModel AcsExternalCredentialViewModel
        {
            get { return _acsExternalCredentialViewModel; }
        }
    }
}

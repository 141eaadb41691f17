/*
 * Keeps an in-memory cache of card-update records for credentials and keeps it current as
 * credentials, users, privileges, time schedules and mobile reservations change. All state lives
 * in one DynamicData source cache: a full rebuild replaces its contents in one batch, and event
 * handlers add, update or remove single credentials. Two read-only views are derived from it: the
 * raw records, and the valid records converted to protobuf CredentialInfo and re-keyed by crypto
 * ID bytes. A scheduled job rebuilds each valid physical credential and flags it as changed when
 * its revalidation date or privilege file differs. A discrepancy event compares cache and database
 * counts, logs the differences, repairs duplicate crypto IDs in the database and rebuilds the
 * cache.
 */
using System;
using System.Reactive;
using DynamicData;
using System.Linq;
using Google.Protobuf;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Core.Common;
using Sytaro.Business.Managers.Util;
using System.ComponentModel.Composition;
using Sytaro.Communication.Common;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Models.AcsController;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Events;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using System.Security.Principal;
using System.Collections.Generic;
using System.Diagnostics;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported through MEF under its interface and built through the importing constructor below.
    /// The card service is passed to the constructor, while the other services arrive as field
    /// imports, which MEF fills only after the constructor has run.
    /// </summary>
    [Export(typeof(IUserCredentialInfoCacheManager))]
    public class UserCredentialInfoCacheManager : IUserCredentialInfoCacheManager, ILoggable
    {
        /// <summary>
        /// Set by MEF and also assigned in the constructor, so it can be used inside the
        /// constructor's subscriptions from the start.
        /// </summary>
        [Import] private ICardService _cardService;
        /// <summary>
        /// Not touched in the constructor body itself; only handlers and the scheduled job use it,
        /// and they run after imports are satisfied.
        /// </summary>
        [Import] private ICredentialService _credentialService;
        [Import] private IRemovableDataRepositoryFactory _repositoryFactory;

        public delegate void CardUpdateCacheDiscrepancyEventHandler(object sender, EventArgs a);

        /// <summary>
        /// Raised through RaiseCardUpdateCacheDiscrepancyEvent. The constructor wraps it in an
        /// observable and drives both an immediate check and a throttled check from it.
        /// </summary>
        public event CardUpdateCacheDiscrepancyEventHandler CardUpdateCacheDiscrepancyEvent;

        /// <summary>
        /// Live, bound view of the valid records only, converted to CredentialInfo and keyed by
        /// crypto ID bytes; EnsureAccurateCache compares its count with the database.
        /// </summary>
        private readonly ReadOnlyObservableCollection<CredentialInfo> _items;

        public ReadOnlyObservableCollection<CredentialInfo> Items => _items;

        /// <summary>
        /// Live, bound view of every record in the source cache, valid or not, with no conversion;
        /// LogCacheMismatchDetails reads credential IDs from it.
        /// </summary>
        private ReadOnlyObservableCollection<CardUpdates> _cardUpdateCache;
        public ReadOnlyObservableCollection<CardUpdates> CardUpdateCache => _cardUpdateCache;

        /// <summary>
        /// Single source of truth for every view, keyed by each record's
        /// CryptoIdCredentialIdString. Two records with the same key overwrite each other, and all
        /// writes in this class go through it.
        /// </summary>
        private SourceCache<CardUpdates, string> _sourceCache;

        /// <summary>
        /// Observable cache built from the same filter, convert and re-key chain as Items, but
        /// separate from it, so each change is converted once for each of the two.
        /// </summary>
        public IObservableCache<CredentialInfo, ByteString> UserCredentialInfoCache { get; private set; }

        /// <summary>
        /// Wires every event source to a cache action, creates the source cache and its views, and
        /// schedules the revalidation job. It does not load any data: the cache stays empty until
        /// InitializeAsync or another reload runs, and single-credential updates are skipped while
        /// it is empty.
        /// </summary>
        [ImportingConstructor]
        public UserCredentialInfoCacheManager(ICardService cardService, ISytaroCloudService sytaroCloudService)
        {
            {
                Console.WriteLine("UserCredentialInfoCacheManager()");

                _cardService = cardService;

                // Registers this instance on a static member of the throttler before its batch
                // event is subscribed further down.
                CredentialEventThrottler.CacheManager = this;
                // The credential and door group managers are cast to their concrete types because
                // the credential-specific events are declared there and not on the generic
                // manager.
                var credentialEventManager = (CredentialEventManager)Sytaro.Core.Events.DataEventManagerController
                    .GetDataEventManager<Credential>();
                var userEventManager = Sytaro.Core.Events.DataEventManagerController.GetDataEventManager<User>();
                var doorGroupEventManager = (DoorGroupEventManager)Core.Events.DataEventManagerController
                    .GetDataEventManager<DoorGroup>();
                var accessProfileEventManager = Core.Events.DataEventManagerController
                    .GetDataEventManager<AccessProfile>();
                var accessProfileDoorPrivilegeEventManager = Core.Events.DataEventManagerController
                    .GetDataEventManager<AccessProfileDoorPrivilege>();
                var accessProfileDoorGroupPrivilegeEventManager = Core.Events.DataEventManagerController
                    .GetDataEventManager<AccessProfileDoorGroupPrivilege>();
                var credentialDoorPrivilegeEventManager = Core.Events.DataEventManagerController
                    .GetDataEventManager<CredentialDoorPrivilege>();
                var credentialDoorGroupPrivilegeEventManager = Core.Events.DataEventManagerController
                    .GetDataEventManager<CredentialDoorGroupPrivilege>();
                var timeScheduleEventManager = Core.Events.DataEventManagerController
                    .GetDataEventManager<TimeSchedule>();

                var credentialAssignedAccessProfileEvent = Observable.FromEventPattern<CredentialEventManager.CredentialAssignedAccessProfileEventHandler, CredentialEventArgs>(
                    ev => credentialEventManager.CredentialAssignedAccessProfileEvent += ev,
                    ev => credentialEventManager.CredentialAssignedAccessProfileEvent -= ev);


                // Turns the class's own discrepancy event into an Rx stream. Each raise reaches
                // both subscriptions below, because each Subscribe attaches its own handler.
                var cardUpdateDiscrepancyEvent = Observable.FromEventPattern<CardUpdateCacheDiscrepancyEventHandler,
                    EventArgs>(
                    ev => CardUpdateCacheDiscrepancyEvent += ev,
                    ev => CardUpdateCacheDiscrepancyEvent -= ev);

                // Only the first raise ever reaches this handler, so the first discrepancy is
                // checked at once. Later raises are left to the throttled handler below.
                cardUpdateDiscrepancyEvent.Take(1).Subscribe(ev =>
                {
                    // Skips the check while the card service reports a build in progress, because
                    // the counts would be compared against a cache that is still filling.
                    if (!_cardService.IsCacheBuilding)
                    {
                        Log(new LogEntry(LoggingEventType.Information, "CardUpdate Cache Discrepancy (First). Run EnsureAccurateCache..."));
                        EnsureAccurateCache();
                    }
                    else
                    {
                        Log(new LogEntry(LoggingEventType.Information, $"CardUpdate Cache is actively building. Start time: {this._cardService.LastCacheBuildStartUnixTime} | Current time: {DateTimeOffset.Now.ToUnixTimeSeconds()} "));
                    }
                });

                // Throttle emits a raise only after a full minute with no further raises. A burst
                // of ten raises within seconds therefore leads to one check a minute after the
                // last of them. The first raise also reaches this handler, so it is checked twice:
                // once at once and once a minute later.
                cardUpdateDiscrepancyEvent.Throttle(TimeSpan.FromMinutes(1)).Subscribe(ev =>
                {
                    if (!_cardService.IsCacheBuilding)
                    {
                        Log(new LogEntry(LoggingEventType.Information, "CardUpdate Cache Discrepancy (Throttled). Run EnsureAccurateCache..."));
                        EnsureAccurateCache();
                    }
                    else
                    {
                        Log(new LogEntry(LoggingEventType.Information, $"CardUpdate Cache is actively building (Throttled). Start time: {this._cardService.LastCacheBuildStartUnixTime} | Current time: {DateTimeOffset.Now.ToUnixTimeSeconds()} "));
                    }
                });

                // A wiped credential is dropped from the cache outright and is not rebuilt.
                credentialEventManager.CredentialWipedEvent += CredentialEventManager_CredentialWipedEvent;

                // The manager's updated, removed and deleted events become three streams. Here
                // "removed" leads to a rebuild of the credential, while "deleted" removes it from
                // the cache.
                var credentialUpdatedEvent = Observable.FromEventPattern<Core.Events.DataEventHandler, DataEventArgs>(
                    ev => credentialEventManager.EntityUpdatedEvent += ev,
                    ev => credentialEventManager.EntityUpdatedEvent -= ev);
                var credentialDeletedEvent = Observable.FromEventPattern<Core.Events.DataEventHandler, DataEventArgs>(
                    ev => credentialEventManager.EntityRemovedEvent += ev,
                    ev => credentialEventManager.EntityRemovedEvent -= ev);
                var credentialCompletelyDeletedEvent = Observable.FromEventPattern<Core.Events.DataEventHandler, DataEventArgs>(
                    ev => credentialEventManager.EntityDeletedEvent += ev,
                    ev => credentialEventManager.EntityDeletedEvent -= ev);

                // Handle credential removed - re-evaluate the credential for the cache.
                credentialDeletedEvent.Subscribe(eventItem =>
                {
                    Log(new LogEntry(LoggingEventType.Information,
                        $"Credential Credential ID {eventItem.EventArgs.EntityId} removed. "));

                    Credential credentialEntity = null;
                    // The exact type is compared, so a subclass of Credential falls back to
                    // loading the credential by ID from the credential service.
                    if (eventItem.EventArgs.OriginalEntity != null && eventItem.EventArgs.OriginalEntity.GetType() == typeof(Credential))
                    {
                        credentialEntity = (Credential)eventItem.EventArgs.OriginalEntity;
                    }
                    else
                    {
                        credentialEntity = _credentialService.GetCredential(eventItem.EventArgs.EntityId);
                    }

                    // For a removed credential this calls AddOrUpdateCredentialToCache with
                    // setHasChanges false, so whatever the card service now builds for it replaces
                    // its entries without flagging it in the database.
                    this.HandleCredentialEvent(credentialEntity);
                });

                // Handle credential deleted - remove it from the cache.
                credentialCompletelyDeletedEvent.Subscribe(eventItem =>
                {
                    Log(new LogEntry(LoggingEventType.Information,
                        $"Credential Credential ID {eventItem.EventArgs.EntityId} deleted. Removing from cache."));
                    // Removes every entry carrying this credential ID, whatever its crypto key.
                    RemoveCredentialFromCache(eventItem.EventArgs.EntityId);
                });

                // Mobile credentials may come in here
 
                credentialUpdatedEvent.Subscribe(eventItem =>
                {
                    Credential credentialEntity = null;
                    // Same exact-type rule as for removal. Updates to mobile credentials also
                    // arrive through this path and then pass through HandleCredentialEvent's
                    // crypto ID check.
                    if (eventItem.EventArgs.UpdatedEntity != null && eventItem.EventArgs.UpdatedEntity.GetType() == typeof(Credential))
                    {
                        credentialEntity = (Credential)eventItem.EventArgs.UpdatedEntity;
                    }
                    else
                    {
                        credentialEntity = _credentialService.GetCredential(eventItem.EventArgs.EntityId);
                    }
                    this.HandleCredentialEvent(credentialEntity);
                });


                credentialAssignedAccessProfileEvent.Subscribe(x =>
                {
                    var credEvent = x;
                });


                // The throttler's batch event only leads to a log line in OnCredentialEventsBatch.
                // The cache itself changes through the data event handlers wired below.
                CredentialEventThrottler throttler = CredentialEventThrottler.Instance;
                throttler.CredentialEventsBatch += OnCredentialEventsBatch;

                // Adding, updating or deleting a door or door group privilege on an access profile
                // rebuilds every credential assigned to that profile.
                accessProfileDoorPrivilegeEventManager.EntityAddedEvent += AccessProfileChangeEvent;
                accessProfileDoorGroupPrivilegeEventManager.EntityAddedEvent += AccessProfileChangeEvent;

                accessProfileDoorPrivilegeEventManager.EntityUpdatedEvent += AccessProfileChangeEvent;
                accessProfileDoorGroupPrivilegeEventManager.EntityUpdatedEvent += AccessProfileChangeEvent;

                accessProfileDoorPrivilegeEventManager.EntityDeletedEvent += AccessProfileChangeEvent;
                accessProfileDoorGroupPrivilegeEventManager.EntityDeletedEvent += AccessProfileChangeEvent;

                // Privileges attached directly to a credential rebuild only that credential, with
                // HasChanges set in the database.
                credentialDoorPrivilegeEventManager.EntityAddedEvent += CredentialPrivilegeChangeEvent;
                credentialDoorPrivilegeEventManager.EntityDeletedEvent += CredentialPrivilegeChangeEvent;
                credentialDoorPrivilegeEventManager.EntityUpdatedEvent += CredentialPrivilegeChangeEvent;

                credentialDoorGroupPrivilegeEventManager.EntityAddedEvent += CredentialPrivilegeChangeEvent;
                credentialDoorGroupPrivilegeEventManager.EntityDeletedEvent += CredentialPrivilegeChangeEvent;
                credentialDoorGroupPrivilegeEventManager.EntityUpdatedEvent += CredentialPrivilegeChangeEvent;

                // Only schedule updates are handled; adding or deleting a schedule triggers
                // nothing here.
                timeScheduleEventManager.EntityUpdatedEvent += TimeScheduleChangeEvent;

                // User updates rebuild that user's credentials, and user deletion removes them.
                userEventManager.EntityUpdatedEvent += user_EntityUpdatedEvent;
                userEventManager.EntityDeletedEvent += user_EntityDeletedEvent;

                // The key selector determines identity, so an AddOrUpdate with an existing
                // CryptoIdCredentialIdString replaces that record instead of adding a second one.
                _sourceCache = new SourceCache<CardUpdates, string>(x => x.CryptoIdCredentialIdString);

                var preBindObservableCache = _sourceCache.Connect();



                // Binds every raw record into CardUpdateCache. DisposeMany disposes removed items
                // that implement IDisposable. The subscription is not stored, so it lives as long
                // as the source cache.
                preBindObservableCache
                    .Bind(out _cardUpdateCache)
                    .DisposeMany()
                    .Subscribe();

                // Revalidation job run on the schedule set below. It invalidates the revalidation
                // date cache first, and it does so even when it then stops because a build is in
                // progress. Otherwise it rebuilds every valid physical record and writes all
                // results back in one Edit.
                Action ProcessAllPhysicalCredentials = () =>
                {
                    Log(new LogEntry(LoggingEventType.Information, $"ProcessAllPhysicalCredentials started"));

                    // Invalidate the revalidation date cache
                    RevalidationDateCache.InvalidateCache();

                    // Check if cache is currently building - skip revalidation if building
                    if (_cardService.IsCacheBuilding)
                    {
                        // The revalidation pass is skipped for this run; with the daily schedule,
                        // the next attempt is the next scheduled run.
                        Log(new LogEntry(LoggingEventType.Warning,
                            "Warning: Cache expired while rebuilding - Skipping revalidation date update today because cache is actively building"));
                        return;
                    }

                    Log(new LogEntry(LoggingEventType.Information, $"Cache building status: {this._cardService.IsCacheBuilding}"));

                    // Get current physical credentials from cache
                    var allCurrentCredentials = _sourceCache.KeyValues.Select(x => x.Value).Where(x => x != null && x.IsMobileCredential == false).ToList();
                    // Mobile credential records and null values are excluded, since only physical
                    // cards carry a revalidation date and crypto ID.
                    Log(new LogEntry(LoggingEventType.Information, $"Found {allCurrentCredentials.Count} physical credentials in cache"));

                    // An empty cache is treated as "not built yet", so nothing is rebuilt and
                    // nothing is flagged.
                    if (allCurrentCredentials.Count == 0)
                    {
                        Log(new LogEntry(LoggingEventType.Warning, "No physical credentials found in cache. Cache may be empty or still building."));
                        return;
                    }

                    // Build time schedule cache once for all credentials (Performance optimization)
                    var timeScheduleCache = _cardService.BuildTimeScheduleCache();

                    // Filter out MobileCredentials since they don't have CryptoCredentialId or RevalidationDate
                    var currentPhysicalCredentials = _sourceCache.KeyValues.Select(x => x.Value).Where(x => x != null && x.IsMobileCredential == false).ToList();

                    // This re-reads the source cache with the same filter, and the result is used
                    // for this count line.
                    Log(new LogEntry(LoggingEventType.Information, $"Current cache has {currentPhysicalCredentials.Count} physical credentials"));

                    // Build all updates first, then do batch cache update

                    var updatesToApply = new List<CardUpdates>();
                    // Counts only the records whose revalidation date moved; privilege-file-only
                    // changes are not included in it.
                    int revalidationChanges = 0;

                    foreach (var cachedCredential in allCurrentCredentials)
                    {
                        // Records without a crypto ID or marked invalid are neither rebuilt nor
                        // touched; they keep their current content.
                        if (cachedCredential.CryptoIdCredentialId != null && cachedCredential.IsValid)
                        {
                            // Build fresh CardUpdates using the cache-building data
                            var hydratedCardUpdates = _cardService.BuildCardUpdates(cachedCredential.CredentialId, timeScheduleCache);

                            // A null result means the card service could not build the credential.
                            // Its old record stays in the cache unchanged, and only a warning is
                            // logged.
                            if (hydratedCardUpdates != null)
                            {
                                // Check if revalidation date or privilege file changed
                                bool privilegeFileEqual = hydratedCardUpdates.PrivilegeFile.SequenceEqual(cachedCredential.PrivilegeFile);
                                // Decides between three cases. If both date and file match, the
                                // fresh record is stored with whatever HasChanges it came with. If
                                // the date differs, the credential is flagged changed in the
                                // database and in the record, whether or not the file matches. If
                                // only the file differs, the same flagging happens and a warning
                                // is logged.
                                bool revalidationDateEqual = cachedCredential.RevalidationDate == hydratedCardUpdates.RevalidationDate;

                                if (revalidationDateEqual && privilegeFileEqual)
                                {
                                    // Dates and files are equal
                                    updatesToApply.Add(hydratedCardUpdates);
                                }
                                else if (!revalidationDateEqual)
                                {
                                    // Revalidation date changed
                                    _credentialService.SetCredentialHasChanges(cachedCredential.CredentialId, true, true);
                                    // The fresh record is flagged as well as the database row, so
                                    // Items exposes HasChanges true for it right after the batch.
                                    hydratedCardUpdates.HasChanges = true;
                                    updatesToApply.Add(hydratedCardUpdates);
                                    revalidationChanges++;
                                }
                                else
                                {
                                    // Privilege file changed, set has changes for controller processing
                                    Log(new LogEntry(LoggingEventType.Warning, "Revalidation dates match but the privilege files don't match. This is an unexpected state. We missed a change, updating card and setting has changes for " + BitConverter.ToString(cachedCredential.CryptoIdCredentialId) + "."));
                                    _credentialService.SetCredentialHasChanges(cachedCredential.CredentialId, true, true);
                                    hydratedCardUpdates.HasChanges = true;
                                    updatesToApply.Add(hydratedCardUpdates);
                                }
                            }
                            else
                            {
                                // The credential may have been deleted; its stale entry is not
                                // removed here.
                                Log(new LogEntry(LoggingEventType.Warning, $"Failed to rebuild credential {cachedCredential.CredentialId} - credential may no longer exist"));
                            }
                        }
                    }

                    // Apply all updates in a single batch operation
                    if (updatesToApply.Any())
                    {
                        Log(new LogEntry(LoggingEventType.Information, $"Applying {updatesToApply.Count} credential updates in batch ({revalidationChanges} revalidation changes)"));
                        // One Edit produces one changeset, so bound views and subscribers see all
                        // revalidation results together instead of one notification per
                        // credential.
                        _sourceCache.Edit(innerCache =>
                        {
                            innerCache.AddOrUpdate(updatesToApply);
                        });
                    }
                };

                // Check for fast revalidation setting (for testing)
                var fastRevalidationInterval = GetRevalidationInterval();
                
                // TimeSpan.Zero is GetRevalidationInterval's marker for "no override configured",
                // so the daily schedule is used.
                if (fastRevalidationInterval == TimeSpan.Zero)
                {
                    var dailyInterval = new TimeSpan(0, 0, 1);
                    Observable2.Daily(dailyInterval).Subscribe(x => ProcessAllPhysicalCredentials());
                    Log(new LogEntry(LoggingEventType.Information, $"ProcessAllPhysicalCredentials scheduled for daily execution"));
                }
                else
                {
                    // Any override, such as 15 minutes from configuration, runs the job at that
                    // fixed period, with the first run one period after construction.
                    Observable.Interval(fastRevalidationInterval).Subscribe(_ => ProcessAllPhysicalCredentials());
                    Log(new LogEntry(LoggingEventType.Warning, $"ProcessAllPhysicalCredentials running every {fastRevalidationInterval.TotalMinutes} minutes for testing"));
                }


                // Drops invalid records, converts the rest, and re-keys by crypto ID bytes.
                // ByteString compares by content, so two records whose crypto IDs hold equal bytes
                // collapse into one entry here, even if their string keys differed.
                UserCredentialInfoCache = preBindObservableCache
                            .Filter(x => x.IsValid, true)
                            .Transform(cardUpdate => CardUpdatesConverter(cardUpdate))
                            .ChangeKey((CredentialInfo x) => x.CryptoIdCredentialId)
                            .AsObservableCache(true);


                // Same chain built a second time and bound to Items; it keeps its own converted
                // copies and its own key collapsing.
                var subscription = preBindObservableCache
                    .Filter(x => x.IsValid, true)
                    .Transform(cardUpdate => CardUpdatesConverter(cardUpdate))
                    .ChangeKey((CredentialInfo x) => x.CryptoIdCredentialId)
                    .Bind(out _items)
                    .Subscribe();
            }

            // Subscribed outside the inner block but still in the constructor, so any reservation
            // change triggers a full reload from then on.
            sytaroCloudService.EventManager.MobileCredentialReservationsChangedEvent += ClouldEventManager_MobileCredentialReservationsChangedEvent;
        }

        /// <summary>
        /// Mobile reservation changes cannot be traced to single records here, so the whole cache
        /// is rebuilt.
        /// </summary>
        private void ClouldEventManager_MobileCredentialReservationsChangedEvent(object sender, EventArgs a)
        {
            Log(new LogEntry(LoggingEventType.Debug, $"MobileCredentialReservationsChangedEvent observed by UserCredentialInfoCacheManager"));
            RefreshAllCredentials();
        }

        /// <summary>
        /// Removes the entries; nothing is rebuilt for a wiped credential.
        /// </summary>
        private void CredentialEventManager_CredentialWipedEvent(object sender, CredentialEventArgs a)
        {
            Log(new LogEntry(LoggingEventType.Information,
                $"Credential ID {a.CredentialId} was wiped. Removing from cache."));
            RemoveCredentialFromCache(a.CredentialId);
        }

        /// <summary>
        /// Receives the throttler's batched credential IDs but leaves the cache alone; the
        /// per-entity event handlers do the updates.
        /// </summary>
        private void OnCredentialEventsBatch(List<int> credentialIds)
        {
            // Log that the batch was received - cache rebuild will be triggered by other event handlers
            Log(new LogEntry(LoggingEventType.Debug, $"OnCredentialEventsBatch: Received {credentialIds.Count} credential changes, cache rebuild will be triggered automatically"));
        }

        /// <summary>
        /// Removes the credential without rebuilding it.
        /// </summary>
        private void CredentialEventManager_CredentialBlacklistedEvent(object sender, CredentialEventArgs a)
        {
            RemoveCredentialFromCache(a.CredentialId);
        }

        /// <summary>
        /// Rebuilds the credential and marks it changed in the database.
        /// </summary>
        private void CredentialEventManager_CredentialAssignedAccessProfileEvent(object sender, CredentialEventArgs a)
        {
            AddOrUpdateCredentialToCache(a.CredentialId, true);
        }

        /// <summary>
        /// Rebuilds the credential and marks it changed in the database, as on profile assignment.
        /// </summary>
        private void CredentialEventManager_CredentialUnblocklistedEvent(object sender, CredentialEventArgs a)
        {
            AddOrUpdateCredentialToCache(a.CredentialId, true);
        }

        /// <summary>
        /// The schedule's entity ID selects the credentials using it. Unlike
        /// AddOrUpdateCredentialToCache, it builds the schedule cache once for all of them, does
        /// not skip when the source cache is empty, and does not set HasChanges in the database.
        /// </summary>
        private void TimeScheduleChangeEvent(object sender, Core.Events.DataEventArgs a)
        {
            var timeSchedule = a.EntityId;

            var allAssignedCredentialIds = _credentialService.GetCredentialIdsWithAssignedTimeSchedule(timeSchedule);

            var timeScheduleCache = _cardService.BuildTimeScheduleCache();
            foreach (int id in allAssignedCredentialIds)
            {
                // One credential can yield several records, for example one per user attached to
                // it, and each gets its own key.
                IList<CardUpdates> createCardUpdatesEntities = _cardService.BuildAllCardUpdatesForCredentialId(id, timeScheduleCache);

                foreach (CardUpdates cardUpdate in createCardUpdatesEntities)
                {
                    // Records without a crypto ID are skipped because CardUpdatesConverter copies
                    // that array into the CredentialInfo.
                    if (cardUpdate != null && cardUpdate.CryptoIdCredentialId != null)
                    {
                        _sourceCache.AddOrUpdate(cardUpdate);
                    }
                }
            }
        }

        /// <summary>
        /// Shared entry for credential update and removal events. It ignores credentials with no
        /// crypto ID and rebuilds the others without flagging them in the database. Any exception
        /// is logged and swallowed, so a failing credential does not end the Rx subscription that
        /// called it.
        /// </summary>
        public void HandleCredentialEvent(Credential updatedCredential)
        {
            try
            {
                if (updatedCredential == null)
                {
                    Log(new LogEntry(LoggingEventType.Warning, $"HandleCredentialEvent with empty credential"));
                    return;
                }

                // A credential with no crypto ID produces no physical card record, so nothing is
                // done; mobile-only credentials take this early return.
                if (updatedCredential.CryptoCredentialId == null) return;
                this.AddOrUpdateCredentialToCache(updatedCredential.CredentialId, false);

            }
            catch (Exception ex)
            {
                Log(new LogEntry(LoggingEventType.Error, "Error updating credential cache", ex));
            }

        }

        /// <summary>
        /// Rebuilds every record for one credential and writes each into the source cache. It does
        /// nothing while the cache is empty, so events that arrive before the first full load are
        /// dropped rather than partly filling it. Records the rebuild no longer returns stay in
        /// place; only RemoveCredentialFromCache or a full reload drops them.
        /// </summary>
        public void AddOrUpdateCredentialToCache(int credentialId, bool setHasChanges = true)
        {
            // Skip cache update if cache is empty - cache rebuild will happen anyway
            if (_sourceCache.Count == 0)
            {
                Log(new LogEntry(LoggingEventType.Warning, $"Cache is empty. Skipping credentialId {credentialId} cache update (setHasChanges {setHasChanges})"));
                return;
            }

            // Flags the credential in the database before the rebuild, so the fresh records built
            // below can reflect the flag.
            if (setHasChanges) _credentialService.SetCredentialHasChanges(credentialId, true, true);

            // Rebuild cache for just this credential (safe for individual updates)
            var timeScheduleCache = _cardService.BuildTimeScheduleCache();
            // A fresh time schedule cache is built on every call, so looping this method over many
            // credentials repeats that build for each one.
            var createCardUpdatesEntities = _cardService.BuildAllCardUpdatesForCredentialId(credentialId, timeScheduleCache);
            foreach (CardUpdates cardUpdate in createCardUpdatesEntities)
            {
                // Same crypto ID requirement as in TimeScheduleChangeEvent.
                if (cardUpdate != null && cardUpdate.CryptoIdCredentialId != null)
                {
                    _sourceCache.AddOrUpdate(cardUpdate);
                }
            }
        }

        /// <summary>
        /// Matches on CredentialId, not on the cache key, so every record built from this
        /// credential is removed. When nothing matches, only the log line runs.
        /// </summary>
        public void RemoveCredentialFromCache(int credentialId)
        {
            // Get ALL keys for this credential ID (including user credentials and both with and without CryptoCredentialId)
            var keys = _sourceCache.KeyValues.Where(x => x.Value.CredentialId == credentialId).Select(x => x.Key);
            // The query is lazy: Count() walks the cache once for the log, and the loop below
            // walks it again.
            Log(new LogEntry(LoggingEventType.Debug, $"Removing credential id: {credentialId} from cache, includes {keys.Count()} credentials."));

            foreach (var key in keys)
            {
                _sourceCache.Remove(key);
            }
        }


        /// <summary>
        /// Privilege rows carry their owning access profile as ParentId. The original entity is
        /// cast directly to IPrivilegeItem, so any other entity type raises an exception here.
        /// </summary>
        private void AccessProfileChangeEvent(object sender, Core.Events.DataEventArgs a)
        {
            var privilege = (IPrivilegeItem)a.OriginalEntity;
            var accessProfileId = privilege.ParentId;
            // Get all credential ids with the access profile, rebuild Card Updates, add/update in cache      
            var allAssignedCredentials = _credentialService.GetCredentialIdsWithAssignedAccessProfile(accessProfileId);

            Log(new LogEntry(LoggingEventType.Information,
                $"Access Profile {privilege.ItemName} changed. Updating {allAssignedCredentials.Count()} associated credentials in cache."));

            // Each call flags the credential changed and rebuilds it. With 50 assigned credentials
            // that means 50 database flags and 50 schedule cache builds.
            foreach (int id in allAssignedCredentials)
            {
                AddOrUpdateCredentialToCache(id);
            }
        }

        /// <summary>
        /// Has no body, so receiving it changes nothing.
        /// </summary>
        private void DoorGroupCredentialsEvent(object sender, DoorGroupEventArgs a)
        {

        }

        private void RefreshAllCredentials()
        {
            Log(new LogEntry(LoggingEventType.Information, $"  RefreshAllCredentials called"));
            // The returned task is not awaited, so this method returns before the rebuild
            // finishes.
            ReloadSourceCacheAsync();
        }

        public void RaiseCardUpdateCacheDiscrepancyEvent()
        {
            // Invoked with a null sender and null args; the constructor's handlers do not read
            // either value.
            CardUpdateCacheDiscrepancyEvent.Invoke(default, null);
        }

        /// <summary>
        /// Compares the converted, valid-only cache count with the card service's active credential
        /// count. If the cache is short, it logs the differences, runs a blocking full rebuild and
        /// checks again; if the cache has extra entries, it only logs them. All exceptions,
        /// including those from the blocking rebuild, are caught and logged.
        /// </summary>
        public void EnsureAccurateCache()
        {
            try
            {
                var activeCredentialCount = _cardService.GetActiveCredentialCount();
                // Items counts valid records after collapsing equal crypto IDs, so duplicate
                // crypto IDs alone can make this lower than the database count.
                var currentCacheCount = Items.Count;

                Log(new LogEntry(LoggingEventType.Information, $"EnsureAccurateCache: Current cache has {currentCacheCount} credentials, expected {activeCredentialCount}"));

                if (currentCacheCount != activeCredentialCount)
                {
                    // Log detailed information about which credentials are missing
                    LogCacheMismatchDetails(activeCredentialCount, currentCacheCount);

                    // For example, 95 cached against 100 expected logs 5 missing and rebuilds; 105
                    // cached against 100 goes to the else branch and changes nothing.
                    if (currentCacheCount < activeCredentialCount)
                    {
                        Log(new LogEntry(LoggingEventType.Warning, $"EnsureAccurateCache: Cache corruption detected! Current: {currentCacheCount}, Expected: {activeCredentialCount}, Missing: {activeCredentialCount - currentCacheCount} credentials. Rebuilding cache."));
                        RevalidationDateCache.InvalidateCache(); // Cache invalidation
                        // Blocks the calling thread until the reload task finishes. If a build is
                        // already in progress, the reload logs and returns, so the recount below
                        // sees the old cache.
                        InitializeAsync().Wait();
                        // Verify the rebuild worked
                        var newCacheCount = Items.Count;
                        Log(new LogEntry(LoggingEventType.Information, $"EnsureAccurateCache: After rebuild, cache has {newCacheCount} credentials"));

                        if (newCacheCount < activeCredentialCount)
                        {
                            Log(new LogEntry(LoggingEventType.Error, $"EnsureAccurateCache: Cache rebuild FAILED! Still missing {activeCredentialCount - newCacheCount} credentials after rebuild. This indicates a serious data integrity issue."));
                            // Raising again from inside a handler reaches only the throttled
                            // subscription, since the first-only one has already fired. This
                            // schedules another check a minute later, and it repeats for as long
                            // as the shortfall stays.
                            RaiseCardUpdateCacheDiscrepancyEvent();
                        }
                        else
                        {
                            Log(new LogEntry(LoggingEventType.Information, $"EnsureAccurateCache: Cache rebuild successful - all credentials recovered"));
                        }
                    }
                    else
                    {
                        // No removal is attempted for extra entries; only the warning is logged.
                        Log(new LogEntry(LoggingEventType.Warning, $"EnsureAccurateCache: Cache has MORE credentials than expected! Current: {currentCacheCount}, Expected: {activeCredentialCount}, Extra: {currentCacheCount - activeCredentialCount} credentials."));
                    }
                }
                else
                {
                    // Logged at warning level although the counts agree.
                    Log(new LogEntry(LoggingEventType.Warning, $"EnsureAccurateCache called but no issue detected"));
                }
            }
            catch (Exception ex)
            {
                Log(new LogEntry(LoggingEventType.Error, "Error checking cache", ex));
            }
        }

        /// <summary>
        /// Log detailed information about which credentials are in cache but not in database, and vice versa
        /// </summary>
        private void LogCacheMismatchDetails(int expectedCount, int currentCount)
        {
            // Despite being a logging routine, it first runs the duplicate check, and that check
            // can clear crypto IDs in the database. Exceptions are logged, not rethrown, so
            // EnsureAccurateCache always goes on to its rebuild decision.
            try
            {
                // Get all unique CryptoCredentialIds from database
                var credentialRepository = _repositoryFactory.GetRepository<ICredentialRepository>();
                // The database list feeds both the duplicate check and the expected set below.
                var allCredentials = credentialRepository.GetAllCredentialsForControllerProcessing();

                // Check for duplicate CryptoCredentialIds
                CheckForDuplicateCryptoCredentialIds(allCredentials);

                // A HashSet holds each credential ID once, even if it qualifies through both the
                // crypto ID test and the mobile test.
                var expectedCredentialIds = new HashSet<int>();
                foreach (var credential in allCredentials)
                {
                    // Regular credentials have CryptoCredentialId
                    if (credential.CryptoCredentialId != null)
                    {
                        expectedCredentialIds.Add(credential.CredentialId);
                    }

                    // Mobile credentials are also included in cache results	
                    if (credential.IsValidMobileCredential())
                    {
                        expectedCredentialIds.Add(credential.CredentialId);
                    }
                }

                // Get all CredentialIds currently in cache
                var cachedCredentialIds = new HashSet<int>();
                // Reads the raw view, which includes invalid records. Its IDs can therefore differ
                // from what Items holds.
                foreach (var cachedCredential in CardUpdateCache)
                {
                    if (cachedCredential != null)
                    {
                        cachedCredentialIds.Add(cachedCredential.CredentialId);
                    }
                }

                // Find missing credentials (in DB but not in cache)
                var missingFromCache = expectedCredentialIds.Except(cachedCredentialIds).ToList();

                // Find extra credentials (in cache but not in DB)
                var extraInCache = cachedCredentialIds.Except(expectedCredentialIds).ToList();

                // Log missing credentials
                if (missingFromCache.Any())
                {
                    // With 27 missing IDs, the first 20 are joined with ", " and " ... and 7 more"
                    // is appended.
                    var missingIdsString = string.Join(", ", missingFromCache.Take(20)); // Limit to first 20 for readability
                    var totalMissing = missingFromCache.Count;
                    // The same 20-item cap and suffix is applied to the extra IDs below.
                    if (totalMissing > 20)
                    {
                        missingIdsString += $" ... and {totalMissing - 20} more";
                    }

                    Log(new LogEntry(LoggingEventType.Warning, $"EnsureAccurateCache: Missing credentials from cache: [{missingIdsString}]"));


                }

                // Log extra credentials
                if (extraInCache.Any())
                {
                    var extraIdsString = string.Join(", ", extraInCache.Take(20)); // Limit to first 20 for readability
                    var totalExtra = extraInCache.Count;
                    if (totalExtra > 20)
                    {
                        extraIdsString += $" ... and {totalExtra - 20} more";
                    }

                    Log(new LogEntry(LoggingEventType.Warning, $"EnsureAccurateCache: Extra credentials in cache: [{extraIdsString}]"));


                }

                // Log summary
                Log(new LogEntry(LoggingEventType.Information, $"EnsureAccurateCache: Expected {expectedCredentialIds.Count} unique credential IDs, found {cachedCredentialIds.Count} in cache"));
            }
            catch (Exception ex)
            {
                Log(new LogEntry(LoggingEventType.Error, "Error logging cache mismatch details", ex));
            }
        }

        /// <summary>
        /// Check for duplicate CryptoCredentialIds in the database
        /// </summary>
        private void CheckForDuplicateCryptoCredentialIds(IEnumerable<Credential> allCredentials)
        {
            // Groups by the hex text of the crypto ID so that byte arrays with equal content fall
            // into one group; arrays themselves would compare by reference. Every group with more
            // than one credential is logged and repaired in place.
            try
            {
                // Group credentials by CryptoCredentialId to find duplicates
                var duplicates = allCredentials
                    .Where(c => c.CryptoCredentialId != null)
                    .GroupBy(c => BitConverter.ToString(c.CryptoCredentialId))
                    .Where(g => g.Count() > 1)
                    .ToList();

                // Repairs have already run for each group by the time the closing summary error
                // below is logged.
                if (duplicates.Any())
                {
                    Log(new LogEntry(LoggingEventType.Error, $"CRITICAL DATA INTEGRITY ISSUE: Found {duplicates.Count} duplicate CryptoCredentialIds!"));

                    foreach (var duplicate in duplicates)
                    {
                        var cryptoCredentialIdHex = duplicate.Key;
                        var credentialIds = string.Join(", ", duplicate.Select(c => c.CredentialId));
                        var credentialNames = string.Join(", ", duplicate.Select(c => c.Name ?? "NULL"));

                        // BitConverter writes bytes as dash-separated hex, so bytes 0A and 1B give
                        // the key "0A-1B", logged as "0x0A1B".
                        Log(new LogEntry(LoggingEventType.Error, $"Duplicate CryptoCredentialId 0x{cryptoCredentialIdHex.Replace("-", "")}: CredentialIds=[{credentialIds}], Names=[{credentialNames}]"));

                        // Log details for each duplicate
                        foreach (var cred in duplicate)
                        {
                            Log(new LogEntry(LoggingEventType.Error,
                                $"  CredentialId={cred.CredentialId}, Name='{cred.Name}', " +
                                $"Status={cred.CredentialStatus}, DeleteFlag={cred.DeleteFlag}, " +
                                $"Created={cred.CreatedDateTime:yyyy-MM-dd HH:mm:ss}, " +
                                $"Modified={cred.ModifiedDateTime:yyyy-MM-dd HH:mm:ss}"));
                        }

                        // REMEDIATION: Keep one credential (non-deleted first, then earliest ModifiedDateTime), clear CryptoCredentialId from the others
                        RemediateDuplicateCryptoCredentialId(duplicate.ToList());
                    }

                    // This explains the Items shortfall: both the source key and the ByteString
                    // key come from the crypto ID, so duplicates become one entry.
                    Log(new LogEntry(LoggingEventType.Error, "This duplicate CryptoCredentialId issue will cause cache corruption because the cache uses CryptoCredentialId as the key. One credential will overwrite the other in the cache, leading to missing credentials."));
                }
            }
            catch (Exception ex)
            {
                Log(new LogEntry(LoggingEventType.Error, "Error checking for duplicate CryptoCredentialIds", ex));
            }
        }

        /// <summary>
        /// Remediate duplicate CryptoCredentialId by keeping one credential and clearing CryptoCredentialId from others
        /// </summary>
        private void RemediateDuplicateCryptoCredentialId(List<Credential> duplicateCredentials)
        {
            // Keeps exactly one credential per group and clears the crypto ID on the rest, one
            // database update each. If any step fails, the exception is logged, and the remaining
            // credentials in the group stay uncleared.
            try
            {
                // Order by deleted flag first (non-deleted credentials win), then by ModifiedDateTime
                var orderedCredentials = duplicateCredentials
                    .OrderBy(c => c.DeleteFlag)  // False (0) comes before True (1), so non-deleted credentials come first
                    .ThenBy(c => c.ModifiedDateTime)
                    .ToList();

                // For example, A (deleted, modified earlier) and B (not deleted, modified later):
                // B is kept because false sorts before true. If neither is deleted, the one
                // modified first is kept.
                var credentialToKeep = orderedCredentials.First();
                var credentialsToClear = orderedCredentials.Skip(1).ToList();

                Log(new LogEntry(LoggingEventType.Information, 
                    $"Remediating duplicate CryptoCredentialId: Keeping CryptoCredentialId for CredentialId={credentialToKeep.CredentialId} " +
                    $"(DeleteFlag={credentialToKeep.DeleteFlag}, Modified={credentialToKeep.ModifiedDateTime:yyyy-MM-dd HH:mm:ss})"));

                // Clear CryptoCredentialId from all other credentials
                foreach (var credentialToClear in credentialsToClear)
                {
                    Log(new LogEntry(LoggingEventType.Warning, 
                        $"Clearing CryptoCredentialId from CredentialId={credentialToClear.CredentialId} " +
                        $"(DeleteFlag={credentialToClear.DeleteFlag}, Modified={credentialToClear.ModifiedDateTime:yyyy-MM-dd HH:mm:ss})"));

                    // Each clear opens its own repository and updates only that credential. The
                    // source cache is not touched here, so it changes only on a later rebuild.
                    ClearCryptoCredentialIdFromDatabase(credentialToClear.CredentialId);
                }

                Log(new LogEntry(LoggingEventType.Information, 
                    $"Successfully remediated duplicate CryptoCredentialId for {credentialsToClear.Count} credentials"));
            }
            catch (Exception ex)
            {
                Log(new LogEntry(LoggingEventType.Error, $"Error remediating duplicate CryptoCredentialId", ex));
            }
        }

        /// <summary>
        /// Clear CryptoCredentialId from a specific credential in the database
        /// </summary>
        private void ClearCryptoCredentialIdFromDatabase(int credentialId)
        {
            try
            {
                var credentialRepository = _repositoryFactory.GetRepository<ICredentialRepository>();
                // A missing credential only produces a warning, and the rest of the repair
                // continues.
                var credential = credentialRepository.Get(credentialId);
                
                if (credential != null)
                {
                    // Clearing the crypto ID takes the credential out of physical-card processing;
                    // HasChanges marks it for controller processing.
                    credential.CryptoCredentialId = null;
                    credential.HasChanges = true;
                    credentialRepository.Update(credential);
                    
                    Log(new LogEntry(LoggingEventType.Information, 
                        $"Cleared CryptoCredentialId from CredentialId={credentialId} in database"));
                }
                else
                {
                    Log(new LogEntry(LoggingEventType.Warning, 
                        $"Could not find CredentialId={credentialId} to clear CryptoCredentialId"));
                }
            }
            catch (Exception ex)
            {
                Log(new LogEntry(LoggingEventType.Error, 
                    $"Error clearing CryptoCredentialId from CredentialId={credentialId}", ex));
            }
        }

        /// <summary>
        /// Update a single credential in the cache
        /// </summary>
        public void UpdateSingleCredentialInCache(CardUpdates cardUpdate)
        {
            // Writes a caller-built record straight into the source cache without the crypto ID
            // check the rebuild paths apply. A null record or a write failure is logged and
            // swallowed.
            try
            {
                Log(new LogEntry(LoggingEventType.Information,
                    $"Updating single credential {cardUpdate.CredentialId} in cache"));
                
                // Replaces any record with the same key; other records for the same credential are
                // not touched.
                _sourceCache.AddOrUpdate(cardUpdate);
                
                Log(new LogEntry(LoggingEventType.Information,
                    $"Successfully updated credential {cardUpdate.CredentialId} in cache"));
            }
            catch (Exception ex)
            {
                Log(new LogEntry(LoggingEventType.Error,
                    $"Error updating single credential in cache: {ex.Message}", ex));
            }
        }

        /// <summary>
        /// For direct credential privileges, ParentId is the credential ID; the cast has the same
        /// IPrivilegeItem requirement as in AccessProfileChangeEvent.
        /// </summary>
        private void CredentialPrivilegeChangeEvent(object sender, Core.Events.DataEventArgs a)
        {
            var originalEntity = a.OriginalEntity;
            var privilege = (IPrivilegeItem)a.OriginalEntity;
            int credentialId = privilege.ParentId;
            AddOrUpdateCredentialToCache(credentialId);
        }

        private void user_EntityUpdatedEvent(object sender, DataEventArgs a)
        {
            // We need to update caches if the user FirstName, LastName, or ExternalId are changed
            // Since we do not log the changes to the user entry in the database, we will refresh all cache for credentials assigned to the user.            

            var repo = _repositoryFactory.GetRepository<ICredentialRepository>();
            // The user ID from the event selects the credentials; each one with a crypto ID is
            // rebuilt and flagged in the database, because AddOrUpdateCredentialToCache defaults
            // to setHasChanges true.
            var userCredentials = repo.GetUserCredentials(a.EntityId);

            Log(new LogEntry(LoggingEventType.Information,
                $"User updated. Refreshing {userCredentials.Count()} associated cached credentials (EntityId={a.EntityId})"));

            foreach (var userCredential in userCredentials)
            {
                // Credentials without a crypto ID have no physical card record to refresh and are
                // only traced.
                if (userCredential.CryptoCredentialId != null)
                {
                    // The ID is read from the user credential's EntityId property, while the
                    // delete handler below reads CredentialId.
                    AddOrUpdateCredentialToCache(userCredential.EntityId);
                }
                else
                {
                    Log(new LogEntry(LoggingEventType.Trace, "User does not have physical card assigned. Skipping credential cache ExternalId : " + userCredential.ExternalId));
                }
            }


        }

        private void user_EntityDeletedEvent(object sender, DataEventArgs a)
        {
            var repo = _repositoryFactory.GetRepository<ICredentialRepository>();
            // Looks up the user's credentials through the repository when the user is deleted.
            var userCredentials = repo.GetUserCredentials(a.EntityId);

            Log(new LogEntry(LoggingEventType.Information,
                $"User removed. Removing {userCredentials.Count()} associated cached credentials (EntityId={a.EntityId})"));

            foreach (var userCredential in userCredentials)
            {
                // Only credentials with a crypto ID are removed; others are assumed to have no
                // physical record in the cache.
                if (userCredential.CryptoCredentialId != null)
                {
                    RemoveCredentialFromCache(userCredential.CredentialId);
                }
            }


        }

        private void ReloadSourceCacheEvent(object sender, DataEventArgs a)
        {
            // Starts a full reload and does not wait for it.
            ReloadSourceCacheAsync();
        }
        /// <summary>
        /// Invalidates the revalidation date cache and then waits for a full reload. If a build is
        /// already running, the reload is skipped and this task completes without having refreshed
        /// anything.
        /// </summary>
        public async Task InitializeAsync()
        {
            // Invalidate revalidation date cache to ensure fresh data during cache initialization
            RevalidationDateCache.InvalidateCache();
      
            await ReloadSourceCacheAsync();
        }

        /// <summary>
        /// Full rebuild on a thread-pool thread. Unless the card service reports a build in
        /// progress, it clears the service's hash cache, builds every active record, marks each one
        /// changed, and replaces the whole cache in one Edit. Exceptions from the build step fault
        /// the returned task; only the Edit has its own handler.
        /// </summary>
        private Task ReloadSourceCacheAsync()
        {
            return Task.Run(() =>
            {
                SytaroClaimsAuthorizationManager.LocalClaimsPrincipal localPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
                // Sets the principal on the pool thread that runs this work, so the service calls
                // below execute under this local principal.
                Thread.CurrentPrincipal = localPrincipal;

                // This reads the card service's flag only; two reloads started at the same moment
                // could both pass this check.
                if (!_cardService.IsCacheBuilding)
                {
                    // Performance monitoring
                    var stopwatch = Stopwatch.StartNew();
                    // Clear hash cache to ensure clean slate for full rebuild
                    _cardService.ClearHashCache();
                    Log(new LogEntry(LoggingEventType.Debug, $"Cleared credential hash cache for full rebuild"));
                    
                    // Clearing the hash cache first means every record is built from scratch
                    // instead of being reused from earlier hashes.
                    IList<CardUpdates> listOfCardUpdates = _cardService.BuildAllActiveCardUpdates();
                
                    // Set HasChanges = true for all credentials so they get sent to all controllers
                    foreach (var cardUpdate in listOfCardUpdates)
                    {
                        // Every record after a full rebuild is flagged changed, so each one is
                        // pushed out again even if its content has not changed.
                        cardUpdate.HasChanges = true;
                    }
                    Log(new LogEntry(LoggingEventType.Information, $"Set HasChanges = true for all {listOfCardUpdates.Count} credentials to force update to all controllers"));
                    try
                    {
                        // Clear cache and add all credentials in one batch operation to prevent race conditions
                        Log(new LogEntry(LoggingEventType.Debug, $"Cache rebuild: Clearing cache and adding {listOfCardUpdates.Count} credentials"));
                        // Clear and add happen in one Edit, so subscribers see a single changeset
                        // and never an empty cache in between.
                        _sourceCache.Edit(innerCache =>
                        {
                            innerCache.Clear();
                            innerCache.AddOrUpdate(listOfCardUpdates);
                        });
                        Log(new LogEntry(LoggingEventType.Debug, $"Cache rebuild complete: Cache now contains {_sourceCache.Count} credentials"));
                    }
                    catch (Exception ex)
                    {
                        // A failed Edit is logged; the cache is left as the Edit left it, and the
                        // timing log below still runs.
                        Log(new LogEntry(LoggingEventType.Error,
                            "User credential cache failure",
                            ex));
                    }
                
                    // Log performance metrics
                    stopwatch.Stop();
                    // The time covers the hash clear, the build, the flagging and the Edit.
                    Log(new LogEntry(LoggingEventType.Information, $"Rebuilt card update cache. Rebuild time: {stopwatch.ElapsedMilliseconds} Elapsed Milliseconds"));
                }
                else
                {
                    // A skipped reload completes its task normally, so callers that wait on it
                    // cannot tell that it was skipped.
                    Log(new LogEntry(LoggingEventType.Warning,
                        $"Skipping call to reload credential cache because it is currently building"));
                }
            });
        }

        /// <summary>
        /// Check configuration for fast revalidation setting and return appropriate interval
        /// </summary>
        /// <returns>Revalidation interval - returns TimeSpan.Zero for daily, TimeSpan.FromMinutes(3) for fast testing</returns>
        private TimeSpan GetRevalidationInterval()
        {
            // Check for custom interval configuration first
            var customIntervalMinutes = System.Configuration.ConfigurationManager.AppSettings["CredentialRevalidationIntervalMinutes"];
            // Settings are checked in a fixed order, and the first match wins: the minutes app
            // setting, the minutes environment variable, then the accelerated and hourly flags. A
            // value such as "15" gives 15 minutes. "0" gives TimeSpan.Zero, which the constructor
            // treats as the daily schedule. Text that does not parse falls through to the next
            // check.
            if (!string.IsNullOrEmpty(customIntervalMinutes) && int.TryParse(customIntervalMinutes, out int customMinutes))
            {
                return TimeSpan.FromMinutes(customMinutes);
            }

            // Check environment variable for custom interval
            var envCustomInterval = Environment.GetEnvironmentVariable("CREDENTIAL_REVALIDATION_INTERVAL_MINUTES");
            // The environment variable is read only when the app setting is absent or does not
            // parse.
            if (!string.IsNullOrEmpty(envCustomInterval) && int.TryParse(envCustomInterval, out int envMinutes))
            {
                return TimeSpan.FromMinutes(envMinutes);
            }

            // Check for accelerated revalidation preset
            var useAcceleratedSetting = System.Configuration.ConfigurationManager.AppSettings["UseAcceleratedRevalidation"];
            // The comparison ignores case, so "True" or "TRUE" also enables the flag; the app
            // setting or the environment variable alone is enough.
            var useAccelerated = useAcceleratedSetting?.ToLower() == "true" || 
                               Environment.GetEnvironmentVariable("USE_ACCELERATED_REVALIDATION")?.ToLower() == "true";

            if (useAccelerated)
            {
                // The accelerated preset takes precedence over the hourly one when both are set.
                return TimeSpan.FromMinutes(3);
            }

            // Check for hourly revalidation preset
            var useHourlySetting = System.Configuration.ConfigurationManager.AppSettings["UseHourlyRevalidation"];
            var useHourly = useHourlySetting?.ToLower() == "true" || 
                          Environment.GetEnvironmentVariable("USE_HOURLY_REVALIDATION")?.ToLower() == "true";

            if (useHourly)
            {
                // Reached only if no custom interval and no accelerated flag matched.
                return TimeSpan.FromHours(1);
            }

            // Default to daily revalidation
            return TimeSpan.Zero; // TimeSpan.Zero will trigger the daily observable
        }
        #region Helper Methods

        /// <summary>
        /// Copies each byte array of the record into a fresh ByteString. The crypto ID fills both
        /// CryptoIdCredentialId and UserEncodedId, and LastModified becomes epoch seconds through
        /// DateHelper. Every array must be present, which is why callers drop records without a
        /// crypto ID.
        /// </summary>
        private Models.AcsController.CredentialInfo CardUpdatesConverter(CardUpdates cardUpdate)
        {
            return new CredentialInfo()
            {
                CryptoIdCredentialId = ByteString.CopyFrom(cardUpdate.CryptoIdCredentialId),
                UserFileStruct = ByteString.CopyFrom(cardUpdate.UserFile),
                UserFileStructCRC = ByteString.CopyFrom(cardUpdate.UserFileCRC),
                UserFileStructPlain = ByteString.CopyFrom(cardUpdate.UserFilePlainText),
                PrivilegeFileStruct = ByteString.CopyFrom(cardUpdate.PrivilegeFile),
                PrivilegeFileStructCRC = ByteString.CopyFrom(cardUpdate.PrivilegeFileCRC),
                PrivilegeFileStructPlain = ByteString.CopyFrom(cardUpdate.PrivilegeFilePlainText),

                UserEncodedId = ByteString.CopyFrom(cardUpdate.CryptoIdCredentialId),
                HasChanges = cardUpdate.HasChanges,
                LastModified = (ulong)DateHelper.GetSecondsFromEpochUint32(cardUpdate.LastModified)
            };
        }

        /// <summary>
        /// Single-record form of the scheduled job's comparison: compares a fresh record with its
        /// cached version and writes it to the source cache. Changed dates or files flag the
        /// credential in the database; when there is no cached version, it is simply added and
        /// logged.
        /// </summary>
        private void ProcessCardUpdate(CardUpdates cardUpdate, CardUpdates cachedCred)
        {
            if (cachedCred != null)
            {
                var privilegeFileEqual = cardUpdate.PrivilegeFile.SequenceEqual(cachedCred.PrivilegeFile);
                var revalidationDateEqual = cachedCred.RevalidationDate == cardUpdate.RevalidationDate;

                // Equal date and file means the fresh record replaces the cached one with its
                // HasChanges left as built.
                if (revalidationDateEqual && privilegeFileEqual)
                {
                    _sourceCache.AddOrUpdate(cardUpdate);
                }
                else if (!revalidationDateEqual)
                {
                    _credentialService.SetCredentialHasChanges(cardUpdate.CredentialId, true, true);
                    cardUpdate.HasChanges = true;

                    _sourceCache.AddOrUpdate(cardUpdate);
                }
                else
                {
                    // Privilege file changed, set has changes for controller processing
                    Log(new LogEntry(LoggingEventType.Warning, "Revalidation dates match but the privilege files don't match. This is an unexpected state. We missed a change, updating card and setting has changes for " + BitConverter.ToString(cardUpdate.CryptoIdCredentialId)));
                    _credentialService.SetCredentialHasChanges(cardUpdate.CredentialId, true, true);
                    cardUpdate.HasChanges = true;
                    _sourceCache.AddOrUpdate(cardUpdate);
                }
            }
            else
            {
                // A record with no cached counterpart is added without touching HasChanges in the
                // database.
                _sourceCache.AddOrUpdate(cardUpdate);
                Log(new LogEntry(LoggingEventType.Debug, "Adding new credential to cache: " + BitConverter.ToString(cardUpdate.CryptoIdCredentialId)));
            }
        }

        #endregion

        /// <summary>
        /// Routes every message through the shared logger extension with this instance as the
        /// source, which is why the class implements ILoggable.
        /// </summary>
        private void Log(LogEntry logEntry)
        {
            LoggerExtensions.Log(this, logEntry);
        }
    }
}

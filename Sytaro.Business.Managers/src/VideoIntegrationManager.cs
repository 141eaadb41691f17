/*
 * Connects access-control doors to an external video integration service: it keeps, per door, the
 * list of camera ids linked to it, and forwards door audit events to those cameras. When the first
 * instance is built and the service reports itself enabled, it subscribes to audit-log additions
 * and to every change of door-camera records. Each door audit event is posted in the background,
 * and camera record changes rebuild a shared door-to-has-cameras map. That map, its build time and
 * the lock guarding both are shared by the event path and the service operations. Camera links are
 * edited through a single read-modify-save helper.
 */
namespace Sytaro.Business.Managers
{
    using Sytaro.Business.Contracts.ServiceContracts;
    using Sytaro.Business.Events;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;
    using System.Reactive.Linq;
    using System;
    using System.ServiceModel;
    using Sytaro.Core.Events;
    using Sytaro.Repositories.Interfaces;
    using Sytaro.Business.Entities;
    using System.Collections.Generic;
    using System.Security.Permissions;
    using Sytaro.Core.Enums;
    using System.Linq;
    using Sytaro.Security;
    using System.Data.SqlClient;
    using Sytaro.Repositories;
    using Sytaro.Communication.Logging;
    using Sytaro.Communication.VideoIntegration;

    /// <summary>
    /// One shared instance serves all calls concurrently, so the cache fields below are reached
    /// from many threads and from the Rx timer thread.
    /// </summary>
    [Export(typeof(IVideoIntegrationService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
                    ConcurrencyMode = ConcurrencyMode.Multiple,
                    ReleaseServiceInstanceOnTransactionComplete = false,
                    IncludeExceptionDetailInFaults = false)]
    public class VideoIntegrationManager : ManagerBase, IVideoIntegrationService, ILoggable
    {
        [Import]
        private IDoorViCamerasRepository _repository;
        [Import]
        private IDoorRepository _doorRepository;
        [Import]
        private IUserRepository _userRepository;
        [Import]
        private IVideoIntegrationApiServiceFactory _viServiceFactory { set { _viService = value.GetApiService(); } }
        private IVideoIntegrationApiService _viService;

        /// <summary>
        /// Guards both the cache map and its build time, so readers never see a map paired with a
        /// stale timestamp.
        /// </summary>
        private object DoorIdsWithHasCamerasCacheLock = new object();
        /// <summary>
        /// Stays DateTime.MinValue until the first rebuild, which callers of the last-updated
        /// operation can use to tell "never built".
        /// </summary>
        private DateTime DoorIdsWithHasCamerasCacheLastBuilt = DateTime.MinValue;
        /// <summary>
        /// Null means "not built yet"; the getter builds it lazily on first request.
        /// </summary>
        private IDictionary<int, bool> DoorIdsWithHasCamerasCache = null;

        /// <summary>
        /// The first instance constructed claims this slot and is the only one that registers event
        /// handlers, so later instances never double-post audit events.
        /// </summary>
        private static VideoIntegrationManager listeningInstance = null;

        public VideoIntegrationManager()
        {
            Init();
        }

        [ImportingConstructor]
        public VideoIntegrationManager(IDoorViCamerasRepository repository = null, IDoorRepository doorRepository = null,
            IUserRepository userRepository = null, IVideoIntegrationApiServiceFactory viServiceFactory = null)
        {
			_repository = repository;
            _doorRepository = doorRepository;
            _userRepository = userRepository;
            // Must run before Init, because Init queries the API service to decide whether to
            // subscribe.
            _viServiceFactory = viServiceFactory;
            Init();
        }

        public static VideoIntegrationManager Instance { get { return listeningInstance; } }

        private void Init()
        {
            if (listeningInstance == null)
            {
                listeningInstance = this;
                if (_viService.IsEnabled())
                {
                    this.Log("Video Integration is listening");
                    IDataEventManager auditLogEventManager = DataEventManagerController.GetDataEventManager<AuditLog>();
                    auditLogEventManager.EntityAddedEvent += AuditLogEventManager_EntityAddedEvent;


                    IDataEventManager viCameraEventManager = DataEventManagerController.GetDataEventManager<DoorViCameras>();

                    var entityAddedObs =
                        Observable.FromEventPattern<DataEventHandler, DataEventArgs>(
                        ev => viCameraEventManager.EntityAddedEvent += ev,
                        ev => viCameraEventManager.EntityAddedEvent -= ev);
                    var entityUpdatedObs =
                        Observable.FromEventPattern<DataEventHandler, DataEventArgs>(
                        ev => viCameraEventManager.EntityUpdatedEvent += ev,
                        ev => viCameraEventManager.EntityUpdatedEvent -= ev);
                    var entityDeletedObs =
                        Observable.FromEventPattern<DataEventHandler, DataEventArgs>(
                        ev => viCameraEventManager.EntityDeletedEvent += ev,
                        ev => viCameraEventManager.EntityDeletedEvent -= ev);

                    // Adds, updates and deletes are merged into one stream, and Throttle waits
                    // until two seconds pass with no further change. A burst of ten camera edits
                    // within a second therefore triggers a single rebuild, about two seconds after
                    // the last edit.
                    entityAddedObs.Merge(entityUpdatedObs).Merge(entityDeletedObs)
                        .Throttle(TimeSpan.FromSeconds(2)).Subscribe(x => RebuildDoorIdsWithCamerasCache());
                }
                else
                {
                    this.Log("Video Integration is not enabled");
                }
            }
        }

        private void RebuildDoorIdsWithCamerasCache()
        {
            this.Log("RebuildDoorIdsWithCamerasCache");
            lock (DoorIdsWithHasCamerasCacheLock)
            {
                // Each door maps to true when at least one camera id is linked; a door whose
                // record has an empty list maps to false. ToDictionary expects one record per
                // DoorId.
                DoorIdsWithHasCamerasCache = _repository.Get().ToDictionary(x => x.DoorId, x => x.ViCameraIds.Count > 0);
                DoorIdsWithHasCamerasCacheLastBuilt = DateTime.UtcNow;
            }
        }

        private void AuditLogEventManager_EntityAddedEvent(object sender, DataEventArgs a)
        {
            // Runs on the thread pool so that saving an audit log is not held up by the outbound
            // call; all failures are caught inside and only logged.
            Task.Run(() =>
            {
                var success = true;
                Exception exception = null;

                try
                {
                    if (a.OriginalEntity is AuditLog)
                    {
                        var auditLog = (AuditLog)a.OriginalEntity;
                        // Only door-sourced entries that carry both a source id and an event code
                        // are forwarded; anything else finishes silently with success still true.
                        if (auditLog.EventSourceType == EventSourceType.Door && auditLog.SourceEntityId != null && auditLog.EventCode != null)
                        {
                            var eventCode = auditLog.EventCode.Value;
                            // Only these four event code types are posted; other types fall out of
                            // the switch with nothing logged.
                            switch (eventCode.EventCodeType)
                            {
                                case EventCodeType.VALID_ACCESS:
                                case EventCodeType.INVALID_ACCESS:
                                case EventCodeType.EVENT_GROUP_DOOR_ALERTS:
                                case EventCodeType.REMOTE_ADMIN_ACTION:
                                    {
                                        this.Log($"Event added - hash:{auditLog.EventHash} {auditLog.EventDateTime}");

                                        IEnumerable<String> cameraIds = _repository.Get(id: auditLog.SourceEntityId.GetValueOrDefault())?.ViCameraIds;
                                        var door = _doorRepository.Get(id: (int)auditLog.SourceEntityId);
                                        // Doors without linked cameras, or door ids no longer
                                        // found, are skipped with no post and no error log.
                                        if (cameraIds == null || cameraIds.Count() == 0 || door == null)
                                            return;

                                        var credentialUser = "";
                                        if (auditLog.SourceCredentialUserId != null)
                                        {
                                            var user = _userRepository.Get(id: (int)auditLog.SourceCredentialUserId);
                                            if (user != null)
                                            {
                                                // The display label is built in two stages, dropping
                                                // blank parts at each stage. For example first name
                                                // "A", last name "B", empty email and external id
                                                // "E7" give "A B", then "A B - E7". A missing user,
                                                // or no credential user id, leaves the label empty.
                                                var names = new List<String> { user.FirstName, user.LastName }.Where(x => !String.IsNullOrWhiteSpace(x));
                                                credentialUser = String.Join(" ", names);
                                                names = new List<String> { credentialUser, user.Email, user.ExternalId }.Where(x => !String.IsNullOrWhiteSpace(x));
                                                credentialUser = String.Join(" - ", names);
                                            }
                                        }

                                        // A false return is treated like an exception and logged
                                        // below, but with no exception attached.
                                        success = _viService.PostGenericEvent(
                                            eventTimeUtc: auditLog.EventDateTime,
                                            source: auditLog.SourceEntityName,
                                            eventCodeType: (EventCodeType)auditLog.EventCodeType,
                                            eventCodeName: eventCode.EventCodeName,
                                            isOnline: door.DoorType == DoorType.Online,
                                            cameraIds: cameraIds,
                                            userSlug: credentialUser
                                            );
                                        break;
                                    }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    success = false;
                    exception = ex;
                }

                // Reached both after a caught exception and after the service reports failure.
                if (!success)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "Unable to push audit log event to video integration endpoint", exception));
                }
            });
        }

        #region internal

        public bool IsVideoIntegrationEnabled()
        {
            return _viService.IsEnabled();
        }

        #endregion

        #region public

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public DoorViCameras GetDoorViCameras(int doorId)
        {
            // Wrapped so that failures surface to the client as faults rather than raw exceptions;
            // the same wrapper is used by every operation here.
            return ExecuteFaultHandledOperation(delegate
            {
                return _repository.GetDoorViCameras(doorId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public DateTime GetDoorIdsWithHasCamerasCacheLastUpdated()
        {
            return ExecuteFaultHandledOperation(delegate
            {
                // Read without taking the cache lock, so a concurrent rebuild may be partly
                // observed.
                return DoorIdsWithHasCamerasCacheLastBuilt;
            });
        }

        public IDictionary<int, bool> GetDoorIdsWithHasCamerasCache()
        {
            // The caller receives the shared dictionary itself, not a snapshot; a later rebuild
            // replaces the field rather than changing this object.
            return ExecuteFaultHandledOperation<IDictionary<int, bool>>(delegate
            {
                lock (DoorIdsWithHasCamerasCacheLock)
                {
                    if (DoorIdsWithHasCamerasCache == null)
                    {
                        // Rebuild takes the same lock again; this works because C# lock is
                        // reentrant on the owning thread.
                        RebuildDoorIdsWithCamerasCache();
                    }
                    return DoorIdsWithHasCamerasCache;
                }
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public Media GetCameraThumbnail(String cameraId, double microseconds = -1, int width = 400, int height = 0)
        {
            return ExecuteFaultHandledOperation(delegate
            {
                // A microseconds value of -1 and a height of 0 are passed through unchanged, so
                // their meaning is decided by the API service.
                return _viService.GetCameraThumbnail(cameraId, microseconds, width, height);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<DoorViCameras> GetDoorViCamerasList()
        {
            return ExecuteFaultHandledOperation(delegate
            {
                return _repository.Get();
            });
        }
        public IEnumerable<ViCamera> GetViCamerasList()
        {
            return ExecuteFaultHandledOperation(delegate
            {
                // With an invalid configuration an empty list is returned instead of calling the
                // remote service.
                if (_viService.HasValidConfig())
                {
                    var cameras = _viService.GetCameras().ToList();
                    // Only id and name are copied into fresh ViCamera objects; the list is
                    // materialised first so the remote call runs once.
                    return cameras.Select(x => new ViCamera { ViCameraId = x.ViCameraId, Name = x.Name });
                }
                else return new List<ViCamera>();
            });
        }

        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public void AddCameraToDoor(int doorId, String cameraId)
        {
            ExecuteFaultHandledOperation(delegate
            {
                SaveCameras(doorId, (DoorViCameras doorViCameras) =>
                {
                    // Adding an id that is already linked is harmless because SaveCameras removes
                    // duplicates afterwards.
                    doorViCameras.ViCameraIds.Add(cameraId);
                });
            });
        }

        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "update")]
        public void RemoveCameraFromDoor(int doorId, String cameraId)
        {
            ExecuteFaultHandledOperation(delegate
            {
                SaveCameras(doorId, (DoorViCameras doorViCameras) =>
                {
                    // Removing from a door with no record still creates and saves an empty record
                    // for that door.
                    doorViCameras.ViCameraIds.Remove(cameraId);
                });
            });
        }
        #endregion

        /// <summary>
        /// Loads the door's record or starts a new empty one, lets the caller edit its id list,
        /// then chooses Add or Update depending on whether a record existed. Both camera operations
        /// run this inside a transaction scope.
        /// </summary>
        private void SaveCameras(int doorId, Action<DoorViCameras> editCameras)
        {
            var add = false;
            var current = _repository.Get(id: doorId);
            if(current == null)
            {
                add = true;
                current = new DoorViCameras { DoorId = doorId, ViCameraIds = new List<String>() };
            }

            editCameras.Invoke(current);
            // Deduplication keeps the list a set of ids, so a single Remove always clears an id
            // completely.
            current.ViCameraIds = current.ViCameraIds.Distinct().ToList();

            if(add)
            {
                _repository.Add(current);
            } 
            else
            {
                // The saved change raises a door-camera data event, which through the throttled
                // subscription in Init leads to a cache rebuild.
                _repository.Update(current);
            }

        }
    }
}

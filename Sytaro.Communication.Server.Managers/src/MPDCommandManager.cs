/*
 * Serves the server side of the MPD protocol, answering each AcsMpd command the base class
 * dispatches, such as lock sync, audit upload, card writing, user and credential editing,
 * controller setup and remote door commands. Every handler receives the device's comCode.
 * Authorisation starts there: the comCode leads to an OperatorMPD, then to its linked operator
 * user, and that user's roles and organizations are gathered into an OperatorAccess that
 * AssertClaims and AssertOrganization check. Lock data comes from two shared caches (lock info and
 * door update info), and a handler fills the lock info cache first when it is empty. Uploaded
 * audit bundles are first stored in a buffer repository and then decrypted and saved on a
 * background task. Most list commands page their results with a first/count pair, and several
 * compute the total and the page on two parallel tasks that fill separate fields of one response.
 */
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.ModelConverters;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Common.Server.Beacon;
using Sytaro.Communication.Logging;
using Sytaro.Communication.Server.Managers.ControllerConfig;
using Sytaro.Core.Common;
using Sytaro.Core.Context;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Core.Helpers;
using Sytaro.Core.PreviewFeature;
using Sytaro.Data.Contexts;
using Google.Protobuf;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Business.Managers;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Microsoft.AspNet.Identity;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Diagnostics;
using System.Linq;
using System.Reactive.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Sytaro.Business.Managers.Util;
using Sytaro.Core.Common.Util;
using Sytaro.Certificates;
using PrimConverters = Sytaro.Communication.Common.ModelConverters.PrimConverters;

namespace Sytaro.Communication.Server.Managers
{
    /// <summary>
    /// MEF exports this class under the ICommandHandler contract for AcsMpd packages. The container
    /// fills the [Import] fields only after a constructor has run, so neither constructor can use
    /// them.
    /// </summary>
    [Export(typeof(ICommandHandler<Models.AcsMpd.AcsMpdCommandPackage, Models.AcsMpd.AcsMpdResponsePackage>))]
    public class MPDCommandManager : MPDCommandManagerBase, ILoggable
    {
        /// <summary>
        /// Imported by contract name, and passed to OperatorMPD.GetKeyCode in GetComKey to turn a
        /// device record into its communication key.
        /// </summary>
        [Import("SytaroConfigurationLoader.DBKey")]
        public string DBKey;

        /// <summary>
        /// Backing field for SystemId. Only the SystemId setter writes it, which keeps
        /// _systemIdBytes in step with it.
        /// </summary>
        private Guid _systemId;

        [Import]
        protected AuditLogManager _auditLogManager = null;

        [Import]
        protected DoorKeyManager _doorKeyManager = null;

        /// <summary>
        /// Not imported. The parameterless constructor creates a new DoorManager, but the
        /// two-argument constructor leaves this null, so door, lock status and remote command
        /// handlers need an instance built the first way.
        /// </summary>
        protected DoorManager _doorManager = null;

        [Import]
        protected IDoorStateService _doorStateService = null;

        [Import]
        protected IDoorGroupService _doorGroupService = null;

        [Import]
        protected ITimeScheduleService _timeScheduleService = null;

        [Import]
        protected ICredentialService _credentialService = null;

        [Import]
        protected IOrganizationService _organizationService = null;

        [Import]
        protected AccessProfileManager _accessProfileManager = null;

        /// <summary>
        /// Used for user lookup, portraits, searches, saves and removals in the user-management
        /// handlers and the credential-info handlers.
        /// </summary>
        [Import]
        private UserManager _userManager = null;

        [Import]
        protected ILockInfoCacheManager _lockInfoCacheManager = null;

        [Import]
        protected DoorUpdateInfoCacheManager _doorUpdateInfoCacheManager = null;

        [Import]
        protected IDoorUpdateInfoCacheRepository _doorUpdateInfoCacheRepository = null;

        [Import]
        protected ILockResetTrackingManager _lockResetTrackingManager = null;

        [Import]
        protected IOperatorService _operatorService = null;

        [Import]
        protected IStandardControllerCommandManager _standardControllerCommandManager = null;

        [Import]
        protected IBeaconCommunicationManager _beaconCommunicationManager = null;

        /// <summary>
        /// Handed to ControllerConfigService when the ControllerConfigService property first
        /// creates it. Nothing else in this class reads it.
        /// </summary>
        [Import]
        private IDataRepositoryFactory _dataRepositoryFactory = null;
     
        [Import]
        private OperatorUserStore _operatorUserStore = null;
      
        [Import]
        private IPreviewFeatureConfiguration _previewFeatureConfiguration = null;

        /// <summary>
        /// Backing field for OperatorMPDManager. It stays null until first read, when the property
        /// resolves it from the container.
        /// </summary>
        private OperatorMPDManager _operatorMPDManager = null;

        /// <summary>
        /// Backing field for CardManager. It is resolved lazily on first use by ProcessCardUpdates.
        /// </summary>
        private ICardService _cardService = null;

        /// <summary>
        /// Backing field for DoorRepository. The property fills it from a new
        /// RemovableDataRepositoryFactory on first read.
        /// </summary>
        private IDoorRepository _doorRepository = null;

        /// <summary>
        /// Backing field for LocationRepository. It is filled lazily the same way as the door
        /// repository.
        /// </summary>
        private ILocationRepository _locationRepository = null;
        /// <summary>
        /// UUID ByteString form of _systemId. The SystemId setter recomputes it on each assignment.
        /// </summary>
        private ByteString _systemIdBytes;

        /// <summary>
        /// Imported by contract name. Each assignment also re-encodes the value through GuidHelper,
        /// so both forms always describe the same system id.
        /// </summary>
        [Import("SytaroConfigurationLoader.SystemId")]
        public Guid SystemId
        {
            get
            {
                return _systemId;
            }
            set
            {
                _systemId = value;
                _systemIdBytes = GuidHelper.GetUuidByteStringFromGuid(_systemId);
            }
        }

        /// <summary>
        /// Runs one action against a freshly built operator user manager and then disposes the
        /// manager, the store and the identity DbContext in reverse order. Anything read through
        /// the manager must be materialized inside the action (GetOperator calls FirstOrDefault
        /// there), because the context is gone once the action returns. Each call opens its own
        /// context, so GetOperatorAccess, which calls this once itself and again through
        /// GetOperator, opens two.
        /// </summary>
        private void WithOperatorUserManager(Action<OperatorUserManager> action)
        {
            using (SytaroIdentityDbContext db = SytaroIdentityDbContext.Create())
            {
                using (OperatorUserStore operatorUserStore = new OperatorUserStore(db))
                {
                    using (OperatorUserManager operatorUserManager = CreateConfiguredOperatorUserManager(operatorUserStore))
                    {
                        action(operatorUserManager);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an OperatorUserManager over the given store. User names may contain
        /// non-alphanumeric characters, e-mails need not be unique, and the manager gets the custom
        /// password validator and the Argon2 password hasher. The caller owns disposal of the
        /// returned manager; WithOperatorUserManager handles that with a using block.
        /// </summary>
        private OperatorUserManager CreateConfiguredOperatorUserManager(OperatorUserStore store)
        {
            OperatorUserManager operatorUserManager = new OperatorUserManager(store);
            operatorUserManager.UserValidator = new UserValidator<OperatorUser, int>(operatorUserManager)
            {
                AllowOnlyAlphanumericUserNames = false,
                RequireUniqueEmail = false
            };
            operatorUserManager.PasswordValidator = new SytaroPasswordValidator();
            operatorUserManager.PasswordHasher = new SytaroArgon2PasswordHasher();
            return operatorUserManager;
        }

        /// <summary>
        /// Resolves OperatorMPDManager from ObjectBase.Container on first read and keeps it. A
        /// value assigned through the setter is returned instead, and resolution happens again only
        /// if null is assigned.
        /// </summary>
        public OperatorMPDManager OperatorMPDManager
        {
            get
            {
                if (_operatorMPDManager == null)
                {
                    _operatorMPDManager = ObjectBase.Container.GetExportedValue<OperatorMPDManager>();
                }
                return _operatorMPDManager;
            }
            set
            {
                _operatorMPDManager = value;
            }
        }


        /// <summary>
        /// Lazily resolved card service behind the name CardManager. It is resolved from the
        /// container on the first read that finds the field null, and a setter assignment replaces
        /// it.
        /// </summary>
        public ICardService CardManager
        {
            get
            {
                if (_cardService == null)
                {
                    _cardService = ObjectBase.Container.GetExportedValue<ICardService>();

                }
                return _cardService;
            }
            set
            {
                _cardService = value;
            }
        }



        /// <summary>
        /// Repository for doors, created on first read from a new RemovableDataRepositoryFactory
        /// and reused after that. GetDoorQuery reads doors through it, bound to the caller's
        /// context.
        /// </summary>
        public IDoorRepository DoorRepository
        {
            get
            {
                if (_doorRepository == null)
                {
                    IRemovableDataRepositoryFactory removableDataRepoFactory = new RemovableDataRepositoryFactory();
                    _doorRepository = removableDataRepoFactory.GetRepository<IDoorRepository>();
                }

                return _doorRepository;
            }
            set
            {
                _doorRepository = value;
            }
        }

        /// <summary>
        /// Repository for locations, created lazily like DoorRepository. GetLocationQuery reads
        /// through it to page locations for GetOperatorSettingsCommand.
        /// </summary>
        public ILocationRepository LocationRepository
        {
            get
            {
                if (_locationRepository == null)
                {
                    IRemovableDataRepositoryFactory removableDataRepoFactory = new RemovableDataRepositoryFactory();
                    _locationRepository = removableDataRepoFactory.GetRepository<ILocationRepository>();
                }

                return _locationRepository;
            }
            set
            {
                _locationRepository = value;
            }
        }

        /// <summary>
        /// Set only in the parameterless constructor, so it reflects the license as read at
        /// construction time. GetSupportAndClaimsCommand and GetRemoteDoorCommandClaims use it to
        /// gate user management and remote door command support reported to the device.
        /// </summary>
        public bool HasRemoteManagementLicense { get; private set; }

        /// <summary>
        /// Default constructor used by the MEF export. It creates the DoorManager and reads the
        /// server license once. The license service is pulled directly from ObjectBase.Container,
        /// because [Import] fields are not yet filled at this point.
        /// </summary>
        public MPDCommandManager()
        {
            _doorManager = new DoorManager();

            HasRemoteManagementLicense = false;
            var licenseService = ObjectBase.Container.GetExportedValue<ILicenseService>();

            var licInfo = licenseService.GetServerLicense();
            // A missing license or a missing feature list leaves HasRemoteManagementLicense false,
            // and so does an invalid license (next check).
            if (licInfo != null && licInfo.LicensedFeatures != null)
            {
                if (licInfo.IsValid)
                {
                    // Only the first feature entry whose key matches exactly is looked at. Any
                    // later entry with the same key is ignored.
                    var remoteManagement = licInfo.LicensedFeatures.Where(x => x.Key == "RemoteManagement").FirstOrDefault();
                    if (remoteManagement != null)
                    {
                        // The value is compared case-insensitively, so "True" or "TRUE" enable the
                        // feature, while values such as "1" or "yes" do not.
                        if (remoteManagement.Value.ToLower() == "true")
                        {
                            HasRemoteManagementLicense = true;
                        }
                    }
                }
            }

            // Both outcomes are logged at Warning level, so the license state shows up in the log
            // at startup whichever way it went.
            if (HasRemoteManagementLicense)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("QuaviVia is licensed with RemoteManagement support")));
            }
            else
            {
                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("The QuaviVia license does not include RemoteManagement support. Contact your Sytaro representative about enabling this feature. ")));
            }
        }

        /// <summary>
        /// Takes the two cache managers directly instead of through MEF. It creates no DoorManager
        /// and reads no license, so HasRemoteManagementLicense stays false on instances built this
        /// way.
        /// </summary>
        public MPDCommandManager(ILockInfoCacheManager lockInfoCacheManager, DoorUpdateInfoCacheManager doorUpdateInfoCacheManager)
        {
            _lockInfoCacheManager = lockInfoCacheManager;
            _doorUpdateInfoCacheManager = doorUpdateInfoCacheManager;
        }

        /// <summary>
        /// Returns null for a null comCode. Otherwise it looks up the device by comCode and derives
        /// its key with DBKey. A lookup failure is not caught here, so it reaches the caller.
        /// </summary>
        protected override string GetComKey(string comCode)
        {
            string comKey = null;
            if (comCode != null)
            {
                DataRepositoryFactory repositoryFactory = new DataRepositoryFactory();
                OperatorMPD mpd = OperatorMPDManager.GetOperatorMPDByComCode(comCode);
                comKey = mpd.GetKeyCode(DBKey);
            }
            
            return comKey;
        }

        /// <summary>
        /// Accepts a device only when its id bytes parse, a device record exists for the comCode
        /// and is enabled, and the id either matches the stored MPDId or no MPDId is stored yet. On
        /// first contact the presented id is stored, and every later call must present that same
        /// id. Each accepted call stamps LastSyncedDateTime in UTC and saves the record.
        /// </summary>
        protected override bool VerifyMPDId(byte[] mpdIdBytes, string comCode)
        {
            Guid? mpdId = null;
            try
            {
                // Any exception from the byte-to-Guid conversion, for example from a byte array of
                // the wrong length, counts as an invalid id and is rejected without a lookup.
                mpdId = GuidHelper.GetGuidFromUuidByteArray(mpdIdBytes);
            }
            catch (Exception)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "An MPD tried to communicate with an invalid mpdId"));
                return false;
            }

            OperatorMPD mpd;
            try
            {
                // The lookup and the Enabled check share one try block. If either throws,
                // including when the lookup yields no record and Enabled is read, the error is
                // logged and false is returned.
                mpd = OperatorMPDManager.GetOperatorMPDByComCode(comCode);
                

                if (!mpd.Enabled)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, "Disabled MPD Device (" + mpd.Name + ") tried to communicate"));
                    return false;
                }
            }
            catch (Exception er)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Error getting MPD - " + er.Message));
                return false;
            }

            // If the conversion produced no value, neither branch runs and the method falls
            // through to false.
            if (mpdId.HasValue)
            {
                // First contact: the device id is bound to this record. An example trace: stored
                // MPDId null, presented id X, so MPDId becomes X and true is returned; a later
                // call presenting Y then fails the equality check below.
                if (!mpd.MPDId.HasValue)
                {
                    mpd.MPDId = mpdId;
                    mpd.LastSyncedDateTime = DateTime.UtcNow;
                    OperatorMPDManager.UpdateOperatorMPD(mpd);
                    return true;
                }
                else if (mpd.MPDId == mpdId)
                {
                    mpd.LastSyncedDateTime = DateTime.UtcNow;
                    OperatorMPDManager.UpdateOperatorMPD(mpd);
                    return true;
                }
                else
                {
                    // On a mismatch the stored MPDId is left unchanged, so a different device or
                    // app install keeps being refused for as long as that id is stored.
                    this.Log(new LogEntry(LoggingEventType.Error, "An MPD tried to communicate but the MPDId is invalid. This could be a different device or different app install." ));
                }
            }
            return false;
        }

        /// <summary>
        /// Converts the device's epoch-millisecond watermark to a DateTime and asks the door update
        /// info repository whether anything changed since then. No operator claim is checked for
        /// this command.
        /// </summary>
        protected override Models.AcsMpd.GetHasChangesResponse GetHasChangesCommand(string comCode, Models.AcsMpd.GetHasChangesCommand ghcc)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetHasChanges called - ComCode {0}", comCode)));
            Models.AcsMpd.GetHasChangesResponse ghcr = new Models.AcsMpd.GetHasChangesResponse();
            DateTime date = DateHelper.GetDateTimeFromMillis(ghcc.ChangesSinceTime);
            ghcr.HasChanges = _doorUpdateInfoCacheRepository.CheckIfChangesSince(date);
            return ghcr;
        }

        /// <summary>
        /// Finds the operator account linked to the comCode's device by matching OperatorUserGuid
        /// in the identity store. It returns null when no operator has that guid. A missing device
        /// record makes the first property access throw.
        /// </summary>
        private OperatorUser GetOperator(string comCode)
        {
            OperatorUser operatorUser = null;
            OperatorMPD mpd = OperatorMPDManager.GetOperatorMPDByComCode(comCode);
            Guid mpdOpUserGuid = mpd.OperatorUserGuid;

            WithOperatorUserManager(operatorUserManager =>
            {
                operatorUser = operatorUserManager.Users.Where(u => u.OperatorUserGuid.Equals(mpd.OperatorUserGuid)).FirstOrDefault();
            });

            return operatorUser;
        }

        /// <summary>
        /// Builds the operator's OperatorAccess from three things: the operator user, the distinct
        /// organizations assigned to that user, and claim type strings gathered from the user's
        /// roles. It expects GetOperator to find a user, because operatorUser.Id is read without a
        /// null check. Nothing is cached, so every AssertClaims call repeats these identity and
        /// organization queries.
        /// </summary>
        private OperatorAccess GetOperatorAccess(string comCode)
        {
            OperatorAccess ret = new OperatorAccess();

            OperatorUser operatorUser = GetOperator(comCode);

            // Compares organizations by OrganizationGuid alone, so an organization returned more
            // than once by GetAssignedOrganizations appears only once in ret.Organizations.
            var distinctComparer = ProjectionEqualityComparer<Organization>.Create(x => x.OrganizationGuid);
            IEnumerable<Organization> orgs = _organizationService.GetAssignedOrganizations(operatorUser.Id).Distinct(distinctComparer);
           
            ret.OperatorUser = operatorUser;
            ret.Organizations.AddRange(orgs);

            // Roles are read in a second identity context, separate from the one GetOperator used.
            WithOperatorUserManager(operatorUserManager =>
            {
                IList<string> roles = operatorUserManager.GetRoles(operatorUser.Id);

                // The administrator role gets every MPD claim and every command action claim,
                // whatever the role table says. The role name must match exactly, because
                // IList.Contains uses ordinal string equality.
                if (roles.Contains("SytaroAdministrator"))
                {
                    // admin users have all claims implicitly
                    ret.ClaimTypes.AddRange(SytaroClaimTypes.MpdClaims.AllMpdClaims.Select(x => x.Type));
                    ret.ClaimTypes.AddRange(SytaroClaimTypes.CommandActionClaims.AllCommandActionClaims.Select(x => x.Type));
                } 
                else
                {
                    // For other operators the claim types of all roles are concatenated. A type
                    // granted by two roles appears twice in ClaimTypes, which does not matter
                    // because callers only test Contains.
                    foreach (string role  in roles)
                    { 
                        IEnumerable<Claim> claims = _operatorService.GetClaimsForRole(role);
                        ret.ClaimTypes.AddRange(claims.Select(x => x.Type));
                    }
                }
            });

            return ret;
        }

        /// <summary>
        /// Loads the operator's access and checks every requested claim type against it, in
        /// argument order. It throws UnauthorizedAccessException naming the first missing type. On
        /// success it returns the loaded access so the caller can go on to organization checks
        /// without querying again.
        /// </summary>
        private OperatorAccess AssertClaims(string comCode, params Claim[] claims)
        {
            OperatorAccess ret = GetOperatorAccess(comCode);
            foreach (Claim claim in claims)
            {
                if (!ret.ClaimTypes.Contains(claim.Type))
                {
                    throw new UnauthorizedAccessException("Operator does not have the required claim: " + claim.Type);
                }
            }

            return ret;
        }

        /// <summary>
        /// A null user passes without a check. Otherwise the user's OrganizationGuid must equal one
        /// of the operator's organizations. For example, an operator assigned organizations A and B
        /// may act on a user in B, but a user in C throws UnauthorizedAccessException.
        /// </summary>
        private void AssertOrganization(OperatorAccess operatorAccess, User user)
        {
            if (user != null && !operatorAccess.Organizations.Any(x => x.OrganizationGuid == user.OrganizationGuid))
            {
                throw new UnauthorizedAccessException("Operator is not assigned the user's organization: " + user.OrganizationGuid);
            }
        }

        /// <summary>
        /// Builds the device's settings snapshot: operator name, system id, a page of offline locks
        /// changed since ChangesSinceTime, a page of non-deleted locations, and a page of online
        /// locks. Each part is filled only when its flag or paging fields ask for it. When the
        /// comCode's device has no linked operator, only the lock cache warm-up and the RDC query
        /// happen, and the response goes back empty.
        /// </summary>
        protected override Models.AcsMpd.GetOperatorSettingsResponse GetOperatorSettingsCommand(string comCode, Models.AcsMpd.GetOperatorSettingsCommand gosc)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetOperatorSettings called - ComCode {0}", comCode)));

            Models.AcsMpd.GetOperatorSettingsResponse gosr = new Models.AcsMpd.GetOperatorSettingsResponse();
            // The shared lock cache is filled on first demand. The handler blocks on the async
            // initialization because it has to return synchronously.
            if (_lockInfoCacheManager.Items.Count == 0)
            {
                _lockInfoCacheManager.InitializeAsync().Wait();
            }

            List<int> rdcDoorIds = new List<int>();

            // RDC-capable online door ids are needed only to set CanRunRdcs on lock entries, so
            // the controller query is skipped when the request asks for neither locks nor online
            // locks.
            if (gosc.LockCount > 0 || gosc.OnlineLockCount > 0)
            {
                rdcDoorIds = _doorManager.GetConnectedOnlineDoorIds().ToList();
            }
           
            // An example of the lock filter below: with ChangesSinceTime 1000, a lock with
            // LastUpdatedMillis 999 is left out, while 1000, 1500 and 0 are included. A zero
            // timestamp is always included, and a ChangesSinceTime of 0 returns every offline
            // lock. The DateTime form of the same watermark is used later for the online door
            // count and page.
            DateTime date = DateHelper.GetDateTimeFromMillis(gosc.ChangesSinceTime);

            // we only want lock doors
            IEnumerable<Models.AcsMpd.Lock> queried = _lockInfoCacheManager.Items.Where(x => x.DoorType == Models.AcsMpd.DoorType.Offline
                && (x.LastUpdatedMillis == 0 || !(x.LastUpdatedMillis < gosc.ChangesSinceTime)));

            this.Log(new LogEntry(LoggingEventType.Debug, string.Format(string.Format("MPD - Getting changes since {0}",gosc.ChangesSinceTime))));
            // queried is a deferred LINQ query over the live cache, so each Count() here and the
            // OrderBy below enumerate the cache again.
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format(string.Format("MPD -    returning {0} of {1} doors  ", queried.Count(), _lockInfoCacheManager.Items.Count))));


            // Everything below depends on the device having a linked operator. Without one, all
            // response fields keep their defaults.
            OperatorUser operatorUser = GetOperator(comCode);
            if (operatorUser != null)
            {
                // Each boolean on the command asks for one field. Fields that were not asked for
                // keep their protobuf defaults.
                if (gosc.Name)
                {
                    gosr.Name = operatorUser.UserName;
                }

               
                if (gosc.SystemId)
                {
                    // The system id is sent in its Guid string form, not as _systemIdBytes.
                    gosr.SystemId = _systemId.ToString();
                }

                int doorCount = queried.Count();
               
                // Lock paging below tests gosr.LockTotal > 0, which is only set here, so the
                // device has to set LockTotal for any locks to be returned.
                if (gosc.LockTotal)
                {
                    gosr.LockTotal = doorCount;
                }

                // The page start is clamped to the last index and the end to doorCount. Example:
                // 10 locks, LockFirst 8, LockCount 5 gives start 8 and end min(13, 10) = 10, so
                // two locks come back. LockFirst 15 clamps to start 9, so only the last lock comes
                // back.
                if (gosc.LockFirst >= 0 && gosc.LockCount > 0 && gosr.LockTotal > 0)
                {
                    int start = gosc.LockFirst < doorCount ? gosc.LockFirst : doorCount - 1;
                    int end = start + gosc.LockCount <= doorCount ? start + gosc.LockCount : doorCount;
                    this.Log(new LogEntry(LoggingEventType.Information, string.Format("Getting Locks - start:{0} - end: {1}", start, end - 1)));

                    // get the doors ordered by id
                    List<Models.AcsMpd.Lock> doors = queried.OrderBy(d => d.LockId).Skip(start).Take(end - start).Select(
                        x => { x = x.Clone(); x.CanRunRdcs = rdcDoorIds.Contains((int)x.LockId); return x; }).ToList();
                    // The Select clones each cached lock before setting CanRunRdcs, so per-request
                    // flags never change the shared cache entries. Locks are ordered by LockId so
                    // pages stay stable across calls.
                    gosr.Locks.Add(doors);
                }

                // The location query is bound to this context, so counting, paging and
                // materializing the list all have to happen before the using block disposes it.
                using (CommonModelContext entityContext = new CommonModelContext())
                {
                    // Only locations whose DeleteFlag is not set are counted or returned.
                    IQueryable<Location> locQry = GetLocationQuery(entityContext);
                    int locationCount = locQry.Count();

                    if (gosc.LocationTotal)
                    {
                        gosr.LocationTotal = locationCount;
                    }

                    // As with locks, location paging requires LocationTotal to have been
                    // requested, because gosr.LocationTotal is only set in that case.
                    if (gosc.LocationFirst >= 0 && gosc.LocationCount > 0 && gosr.LocationTotal > 0)
                    {
                        // Same clamping as for locks. Example: 3 locations, LocationFirst 1,
                        // LocationCount 10 gives start 1 and end 3, so locations 2 and 3 by
                        // LocationId are returned.
                        int start = gosc.LocationFirst < locationCount ? gosc.LocationFirst : locationCount - 1;
                        int end = start + gosc.LocationCount <= locationCount ? start + gosc.LocationCount : locationCount;
                        this.Log(new LogEntry(LoggingEventType.Information, string.Format("Getting Locations - start:{0} - end: {1}", start, end - 1)));

                        // get the locations ordered by id
                        List<Location> locations = locQry.OrderBy(d => d.LocationId).Skip(start).Take(end - start).ToList();
                        // Each entity is converted with GetLocation, which replaces null address
                        // fields with empty strings.
                        for (int i = 0, l = locations.Count; i < l; i++)
                        {
                            Location location = locations[i];
                            gosr.Locations.Add(GetLocation(location));
                        }
                    }
                }

                // Set whenever an operator exists, so the device knows online lock fields are
                // meaningful.
                gosr.SupportsOnlineLocks = true;
                // The online door total uses the ChangesSinceTime date and is computed even when
                // OnlineLockTotal was not requested, because it also bounds the page below.
                int onlineDoorTotal = _doorManager.GetControllerOnlineDoorsCount(date);
                if (gosc.OnlineLockTotal)
                {
                    gosr.OnlineLockTotal = onlineDoorTotal;
                }

                // Unlike locks and locations, online lock paging does not depend on the total
                // flag. Example: 3 online doors, OnlineLockFirst 1, OnlineLockCount 10 gives start
                // 1 and end 3, so two doors are requested from DoorManager.
                if (gosc.OnlineLockFirst >= 0 && gosc.OnlineLockCount > 0)
                {
                    int start = gosc.OnlineLockFirst < onlineDoorTotal ? gosc.OnlineLockFirst : onlineDoorTotal - 1;
                    int end = start + gosc.OnlineLockCount <= onlineDoorTotal ? start + gosc.OnlineLockCount : onlineDoorTotal;
                    this.Log(new LogEntry(LoggingEventType.Information, string.Format("Getting Online Locks - start:{0} - end: {1}", start, end - 1)));

                    // Each door becomes an OnlineLock. LockModel falls back to "" because
                    // generated protobuf string setters throw on null, and LockMode takes the
                    // enum's computed value cast to int. CanRunRdcs uses the same RDC door id list
                    // as the offline locks.
                    List<Models.AcsMpd.OnlineLock> onlineDoors = _doorManager.GetControllerOnlineDoors(date, start, end - start).Select(x =>
                            new Models.AcsMpd.OnlineLock
                            {
                                LockId = x.DoorId,
                                Name = x.Name,
                                LocationId = x.LocationId,
                                LockModel = x.LockModel ?? "",
                                LockMode = (int)x.LockMode.ComputedValue,
                                CanRunRdcs = rdcDoorIds.Contains(x.DoorId)
                            }
                        ).ToList();
                    gosr.OnlineLocks.Add(onlineDoors);
                }
            }
            return gosr;
        }

        /// <summary>
        /// Returns the ids of every lock in the shared lock cache, with no door-type or timestamp
        /// filter, together with online door ids read fresh from DoorManager. No operator claim is
        /// checked.
        /// </summary>
        protected override Models.AcsMpd.GetAllLockIdsResponse GetAllLockIdsCommand(string comCode, Models.AcsMpd.GetAllLockIdsCommand galic)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetAllLockIds called - ComCode {0}", comCode)));

            Models.AcsMpd.GetAllLockIdsResponse lockIdsResp = new Models.AcsMpd.GetAllLockIdsResponse();
            if (_lockInfoCacheManager.Items.Count == 0)
            {
                _lockInfoCacheManager.InitializeAsync().Wait();
            }

            // Unlike GetOperatorSettingsCommand, this takes the whole cache, so entries of any
            // DoorType are listed. Each LockId is cast from uint to int.
            IReadOnlyCollection<Models.AcsMpd.Lock> queried = _lockInfoCacheManager.Items;
            lockIdsResp.LockIds.Add(queried.Select(x => (int)x.LockId).ToList());

            //for online locks, we do not use the lock cache manager because it is too aggressive and the set is too small to matter
            //not using the cache manager allows us to always provide the latest contents from the database
            IEnumerable<int> onlineList = _doorManager.GetControllerOnlineDoorsIds();
            lockIdsResp.OnlineLockIds.Add(onlineList);
          
            return lockIdsResp;
        }

        /// <summary>
        /// Returns a page of offline door update info caches that have updates, each parsed into a
        /// LockUpdateInfo protobuf. SetIncrementVersionNextCache is called on every request, after
        /// the list is read and before paging, whether or not any page is asked for.
        /// </summary>
        protected override Models.AcsMpd.GetLockUpdateInfoResponse GetLockUpdateInfoCommand(string comCode, Models.AcsMpd.GetLockUpdateInfoCommand gluic)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetLockUpdateInfo called - ComCode {0}", comCode)));

            Models.AcsMpd.GetLockUpdateInfoResponse gluir = new Models.AcsMpd.GetLockUpdateInfoResponse();

            IEnumerable<DoorUpdateInfoCache> offlineCaches = _doorUpdateInfoCacheRepository.GetOfflineDoorCachesWithUpdates();
            _doorUpdateInfoCacheRepository.SetIncrementVersionNextCache();

            int totalCount = offlineCaches.Count();
            if (gluic.UpdateInfosTotal)
            {
                gluir.UpdateInfosTotal = totalCount;
            }

            // Paging here depends on the real count, not on the UpdateInfosTotal flag. Example: 7
            // caches, First 5, Count 5 gives start 5 and end 7, so the caches at positions 5 and 6
            // by DoorUpdateInfoCacheId are returned.
            if (totalCount > 0 && gluic.UpdateInfosFirst >= 0 && gluic.UpdateInfosCount > 0)
            {
                int start = gluic.UpdateInfosFirst < totalCount ? gluic.UpdateInfosFirst : totalCount - 1;
                int end = start + gluic.UpdateInfosCount <= totalCount ? start + gluic.UpdateInfosCount : totalCount;
                this.Log(new LogEntry(LoggingEventType.Information, string.Format("Getting Update Infos - start:{0} - end: {1}", start, end - 1)));

                // get the update info caches ordered by id
                List<DoorUpdateInfoCache> caches = offlineCaches.OrderBy(d => d.DoorUpdateInfoCacheId).Skip(start).Take(end - start).ToList();
                for (int i = 0, l = caches.Count; i < l; i++)
                {
                    DoorUpdateInfoCache cache = caches[i];
                    // GetLockUpdateInfo stamps the cache's LockUpdateInfoVersion onto the parsed
                    // message, so the version the device sees comes from the cache row, not from
                    // the stored bytes.
                    Models.AcsMpd.LockUpdateInfo updateInfo = GetLockUpdateInfo(cache);
                    gluir.UpdateInfos.Add(updateInfo);
                }
            }
            return gluir;
        }

        /// <summary>
        /// Stores every uploaded audit bundle as its own buffer row, keyed by the comCode, the
        /// lock's door id, and the bundle's position and count. It then starts
        /// ProcessAuditLogBuffer without waiting for it. Success means the bundles were buffered,
        /// not that they were decrypted or saved. Any exception while buffering is logged and
        /// reported as Success false.
        /// </summary>
        protected override Models.AcsMpd.PushAuditInfoResponse PushAuditInfoCommand(string comCode, Models.AcsMpd.PushAuditInfoCommand pushAuditInfoCommand)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("PushAuditInfoCommand called - ComCode {0}", comCode)));

            IDataRepositoryFactory repositoryFactory = new DataRepositoryFactory();
            IAuditLogBufferRepository bundleBuffer = repositoryFactory.GetRepository<IAuditLogBufferRepository>();

            Models.AcsMpd.PushAuditInfoResponse pushAuditInfoResponse = new Models.AcsMpd.PushAuditInfoResponse();
            pushAuditInfoResponse.Success = false;
            try
            {
                if (pushAuditInfoCommand.AuditInfos != null)
                {
                    foreach (Models.AcsMpd.AuditInfo auditInfo in pushAuditInfoCommand.AuditInfos)
                    {
                        // BundleCount is the number of bundles for this lock in this push.
                        // Together with BundleNumber it lets later processing tell whether a
                        // lock's set is complete.
                        int bundleCount = auditInfo.AuditLogBundles.Count();
                        // Convert.ToInt32 throws OverflowException for a lock id above
                        // int.MaxValue. The outer catch then turns the whole push into Success
                        // false.
                        int doorId = Convert.ToInt32(auditInfo.LockId);

                        // Bundle Number is Critically Important. More than likely the bundles will be received in order on the front end
                        // but we absolutely need to be sure that the bundles are processed in order. It"s impossible to know if the last bundle is still being
                        // transmitted otherwise.
                        int bundleNumber = 1;
                        // Bundles are numbered from 1 in the order received. For example, three
                        // bundles for one lock are stored as 1/3, 2/3 and 3/3.
                        foreach (var bundle in auditInfo.AuditLogBundles)
                        {
                            // AuditBundleHashCode comes from ByteString.GetHashCode, which
                            // protobuf computes from the content, so identical bundle bytes get
                            // identical hash codes.
                            AuditLogBuffer log = new AuditLogBuffer
                            {
                                AuditBundle = bundle.ToArray(),
                                BundleCount = bundleCount,
                                BundleNumber = bundleNumber,
                                SourceIdentifier = comCode,
                                DoorId = doorId,
                                AuditBundleHashCode = bundle.GetHashCode()
                            };
                            bundleNumber++;
                            bundleBuffer.Add(log);
                        }
                    }
                }
                pushAuditInfoResponse.Success = true;
                // The returned Task is not awaited. The response goes back at once while the
                // buffer is processed on the thread pool, and errors there are only logged.
                ProcessAuditLogBuffer();
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, "MPD: Push Audit Info failure", ex));
                pushAuditInfoResponse.Success = false;
                return pushAuditInfoResponse;
            }
            return pushAuditInfoResponse;
        }

        /// <summary>
        /// Async entry point that runs the synchronous handler on a thread pool thread and returns
        /// its response unchanged.
        /// </summary>
        protected override async Task<Models.AcsMpd.PushAuditInfoResponse> PushAuditInfoCommandAync(string comCode, Models.AcsMpd.PushAuditInfoCommand pushAuditInfoCommand)
        {
            return await Task.Run(() => PushAuditInfoCommand(comCode, pushAuditInfoCommand));
        }

        /// <summary>
        /// Reports lock factory reset as supported for every device, without looking at the comCode
        /// or the operator.
        /// </summary>
        protected override Models.AcsMpd.GetHasSupportForLockFactoryResetResponse GetHasSupportForLockFactoryResetCommand(string comCode, Models.AcsMpd.GetHasSupportForLockFactoryResetCommand command)
        {
            var ret = new Models.AcsMpd.GetHasSupportForLockFactoryResetResponse();
            ret.IsSupported = true;

            return ret;
        }

        /// <summary>
        /// Factory-resets the lock with the given Bluetooth address and returns its new lock info
        /// and update info. Requests are made idempotent by MessageUuid: a uuid already tracked
        /// gets the stored result back without another reset. A new request finds the door by
        /// address, calls RemoteDoorReset, polls the door update info cache until a hash appears,
        /// then records the outcome in the reset tracker. Every exception is caught and reported as
        /// FailedSystem.
        /// </summary>
        protected override Models.AcsMpd.PushLockFactoryResetResponse PushLockFactoryResetCommand(string comCode, Models.AcsMpd.PushLockFactoryResetCommand resetCommand)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("PushLockFactoryResetCommand called - ComCode {0}", comCode)));

            Models.AcsMpd.PushLockFactoryResetResponse response = new Models.AcsMpd.PushLockFactoryResetResponse();

            try
            {
                LockResetTracker lockResetTracker = new LockResetTracker();

                Guid messageGuid;
                // new Guid(byte[]) accepts exactly 16 bytes, so a MessageUuid longer than one byte
                // but not 16 bytes throws here and ends in the outer catch as FailedSystem.
                if (resetCommand.MessageUuid.Length > 1)
                {
                    messageGuid = new Guid(resetCommand.MessageUuid.ToByteArray());
                    this.Log(new LogEntry(LoggingEventType.Error, string.Format("Lock Factory Reset called by {0} ", comCode)));
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Fatal, "Reset Lock: Invalid MessageUuid"));

                    messageGuid = new Guid();
                }

                // A replayed request returns the stored LockInfo and LockUpdateInfo with status
                // SuccessAlreadyProcessed and echoes the uuid. The door is not reset a second
                // time.
                if (_lockResetTrackingManager.MessageAlreadyTracked(messageGuid))
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, String.Format("Reset Lock: MessageUuid {0} already tracked. Resending...", messageGuid.ToString())));

                    lockResetTracker = _lockResetTrackingManager.GetTrackedLockReset(messageGuid);
                    response.LockFactoryResetStatus = Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.SuccessAlreadyProcessed;
                    response.LockInfo = lockResetTracker.LockInfo;
                    response.LockUpdateInfo = lockResetTracker.LockUpdateInfo;
                    response.MessageUuid = ByteString.CopyFrom(messageGuid.ToByteArray());
                    return response;
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Information, String.Format("Reset Lock: new MessageUuid {0} initiated ", messageGuid.ToString())));
                }

                string lockBLEAddress = resetCommand.BluetoothAddress;

                if (_lockInfoCacheManager == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Fatal, $"LockInfoCacheManager has not been initialized "));
                }
                // The lock cache is filled on demand, as in the other handlers, so the pre-reset
                // snapshot below can be looked up.
                if (_lockInfoCacheManager.Items == null || _lockInfoCacheManager.Items.Count == 0)
                {
                    this.Log(new LogEntry(LoggingEventType.Information, $"LockInfoCacheManager is empty. Initializing LockInfoCacheManager"));

                    _lockInfoCacheManager.InitializeAsync().Wait();
                }


                // Snapshot of the lock before the reset. Its LastUpdatedMillis is compared later
                // to see whether the cache entry has changed since the reset.
                var oldLock = _lockInfoCacheManager.Items.Where(x => x.BluetoothAddress == lockBLEAddress).FirstOrDefault();
                if (oldLock == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"Lock to reset was not found in the lock info cache"));
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Information, string.Format("Pre-Reset lock.  Last update timestamp: {0}, Lock Id: {1}",
                       oldLock.LastUpdatedMillis, oldLock.LockId)));
                }

                this.Log(string.Format("Factory reset - Initiated by comCode: {0}. Lock Address: {1})", comCode, lockBLEAddress));

                // An empty address goes straight to FailedSystem in the else branch without
                // touching any door.
                if (!string.IsNullOrEmpty(lockBLEAddress))
                {
                    int idToReset = 0;
                    // The address is resolved through DoorManager, not through the cache, so a
                    // door missing from the cache can still be reset. An unknown address returns
                    // FailedSystem.
                    DoorExtendedProperties door = _doorManager.GetDoorExtendedProperties(lockBLEAddress);
                    if (door == null)
                    {
                        this.Log(new LogEntry(LoggingEventType.Fatal, $"Factory reset failed. Lock not found with ble address {lockBLEAddress} "));
                        response.LockFactoryResetStatus = Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.FailedSystem;
                        return response;
                    }

                    idToReset = door.DoorId;

                    // The reset is issued before polling, so the polling loop below waits for the
                    // cache rebuilt after the reset.
                    _doorManager.RemoteDoorReset(idToReset);
                    this.Log($"Factory reset - RemoteDoorReset (door id:{idToReset})");

                    DoorUpdateInfoCache cache = null;
                    int attempt = 1;
                    const int attempts = 5;
                    // Polls for the door's full update info cache until it exists with a non-blank
                    // LockUpdateInfoHash, for at most five attempts. A missing cache triggers a
                    // forced rebuild and waits 100 ms times the attempt number, 100 to 500 ms, so
                    // about 1.5 s at worst. An exception waits 100 ms. attempt is incremented in
                    // finally, so a throwing attempt still counts toward the five.
                    do
                    {
                        try
                        {
                            cache = _doorUpdateInfoCacheRepository.GetFullDoorUpdateInfoCache(idToReset);

                            if (cache == null || String.IsNullOrWhiteSpace(cache.LockUpdateInfoHash))
                            {
                                this.Log(new LogEntry(LoggingEventType.Error, $"Remote Reset - Waiting for cache update... Try {attempt} of {attempts} "));
                                // force door update cache manager to update caches
                                _doorUpdateInfoCacheManager.ForceDoorUpdateInfoCacheUpdate(idToReset, false);
                                // The backoff grows with each attempt, giving the forced cache
                                // rebuild more time on every retry.
                                Thread.Sleep(100 * attempt);
                            }
                        }
                        catch (Exception)
                        {
                            this.Log(new LogEntry(LoggingEventType.Fatal, $"Remote Reset - Failed to get door info cache. Try {attempt} of {attempts} "));
                            Thread.Sleep(100);
                        }
                        finally
                        {
                            attempt++;
                        }
                    } while ((cache == null || String.IsNullOrWhiteSpace(cache.LockUpdateInfoHash)) && attempt <= attempts);

                    // sanity check
                    if (cache != null)
                    {
                        // Only version and payload length are logged, which confirms a cache
                        // exists without dumping its contents.
                        this.Log("Factory reset - door after reset \n" +
                           $"  LockUpdateInfoVersion:{cache.LockUpdateInfoVersion} \n" +
                           $"  LockUpdateInfo.Length:{cache.LockUpdateInfo.Length}\n");

                    }
                    else
                    {
                        this.Log("Factory reset ERROR, cannot get lock from cache..");
                    }
                    // When no cache was obtained, GetLockUpdateInfo returns null and the
                    // LockUpdateInfo field is left unset in the response.
                    response.LockUpdateInfo = GetLockUpdateInfo(cache);

                    // The post-reset lock info comes from the shared lock cache by door id. This
                    // lookup does not refill the cache.
                    Models.AcsMpd.Lock lockInfo = _lockInfoCacheManager.Items.Where(x => x.LockId == (uint)idToReset).FirstOrDefault();
                    if (lockInfo == null)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error, $"Reset lock was not found in the lock info cache"));
                    }
                    else if (oldLock != null && lockInfo.LastUpdatedMillis == oldLock.LastUpdatedMillis)
                    {
                        this.Log(new LogEntry(LoggingEventType.Error, String.Format("Lock info hasn't updated yet. Adding delay.  Last update timestamp: {0}, Lock Id: {1}",
                               lockInfo.LastUpdatedMillis, lockInfo.LockId)));
                        // If the cache still shows the pre-reset timestamp, a single 100 ms delay
                        // is added. There is no further retry.
                        Task.Delay(100).Wait();
                    }
                    this.Log(new LogEntry(LoggingEventType.Information, string.Format("Post-Reset lock.  Last update timestamp: {0}, Lock Id: {1}",
                       lockInfo?.LastUpdatedMillis, lockInfo?.LockId)));
                    response.LockInfo = lockInfo;
                    response.LockFactoryResetStatus = Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.Success;

                    // The result is stored under the message uuid, so a repeat of this request is
                    // answered by the already-tracked branch above.
                    lockResetTracker.LockUpdateInfo = response.LockUpdateInfo;
                    lockResetTracker.LockInfo = response.LockInfo;
                    lockResetTracker.TimeLastCalled = DateTime.UtcNow;
                    lockResetTracker.MessageGuid = messageGuid;
                    lockResetTracker.BleAddress = lockBLEAddress;
                    _lockResetTrackingManager.AddOrUpdate(lockResetTracker);

                    // Called once after each successful new reset, in addition to the
                    // repository-level call made by GetLockUpdateInfoCommand.
                    _doorUpdateInfoCacheManager.SetIncrementVersionNextCache();
                    this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Factory Reset: Successfully reset door {0} (door id: {1}) by ComCode {2}", lockInfo?.Name, idToReset, comCode)));
                }
                else
                {
                    response.LockFactoryResetStatus = Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.FailedSystem;
                    this.Log(new LogEntry(LoggingEventType.Fatal, string.Format("Factory reset failed (door address: {0})", lockBLEAddress)));
                    return response;
                }
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, $"Exception attempting factory reset", ex));
                response.LockFactoryResetStatus = Models.AcsMpd.PushLockFactoryResetResponse.Types.LockFactoryResetStatus.FailedSystem;
            }
            return response;
        }

        /// <summary>
        /// Reports credential handling as supported for every device, with no operator check.
        /// </summary>
        protected override Models.AcsMpd.GetHasSupportForCredentialsResponse GetHasSupportForCredentialsCommand(string comCode, Models.AcsMpd.GetHasSupportForCredentialsCommand ghsfcc)
        {
            var ret = new Models.AcsMpd.GetHasSupportForCredentialsResponse();
            ret.IsSupported = true;

            return ret;
        }

        /// <summary>
        /// Lists pending credentials for this device, optionally filtered by user name text, with
        /// the total counted before paging. A credential with MPDId -1 is never listed, 0 is listed
        /// to every device, and any other value only to the device whose OperatorMPDId matches. For
        /// example, device 4 sees MPDIds 0 and 4 but not 3 or -1.
        /// </summary>
        protected override Models.AcsMpd.GetPendingCredentialsResponse GetPendingCredentialsCommand(string comCode, Models.AcsMpd.GetPendingCredentialsCommand gpcc)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetPendingCredentialsCommand called - ComCode {0}", comCode)));

            var ret = new Models.AcsMpd.GetPendingCredentialsResponse();
            OperatorMPD mpd = OperatorMPDManager.GetOperatorMPDByComCode(comCode);
            // Protobuf string fields default to "", so an unset filter is empty and the name
            // filter below is skipped.
            string userFilter = gpcc.UserFilter.ToLower() ?? "";

            var creds = _credentialService.GetPendingCredentials().Where((Credential cred) => cred.MPDId != -1 && (cred.MPDId == 0 || cred.MPDId == mpd.OperatorMPDId));

            if (!string.IsNullOrEmpty(userFilter))
            {
                // Case-insensitive substring match against first, middle, last or user name. A
                // null name part compares as not-matching through ?. and == true.
                creds = creds.Where((Credential cred) => 
                    cred.User.FirstName?.ToLower().Contains(userFilter) == true ||
                    cred.User.MiddleName?.ToLower().Contains(userFilter) == true ||
                    cred.User.LastName?.ToLower().Contains(userFilter) == true ||
                    cred.User.UserName?.ToLower().Contains(userFilter) == true
                );
            }

            // ret.Total is the full filtered count. Example: 25 matches with First 20 and Count 10
            // gives Total 25 and five entries.
            List<Credential> pagedCreds = creds.ToList();

            ret.Total = pagedCreds.Count;

            pagedCreds = pagedCreds.Skip(gpcc.First).Take(gpcc.Count).ToList();

            if (pagedCreds != null)
            {
                foreach (Credential cred in pagedCreds)
                {
                    // Each credential is converted in its own try, so a failing user lookup or
                    // conversion drops only that entry. Total still counts it.
                    try
                    {
                        User user = _userManager.GetUser(cred.UserId);
                        // dont need lite credentials here
                        var curInfo = new Models.AcsMpd.CredentialUserInfo
                        {
                            User = GetMpdUserFromUser(user),
                            Credential = GetMpdCredentialFromCredential(cred)
                        };
                        ret.CredentialUserInfo.Add(curInfo);
                    }
                    catch (Exception e)
                    {
                        this.Log(new LogEntry(LoggingEventType.Fatal, "Could not add pending credential info", e));
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Converts a User into the device model. Null strings become "" through CleanString and a
        /// null PortraitId becomes 0. LiteCredentialsLoaded is set only when a list is passed, so
        /// the device can tell "not loaded" from "loaded but empty".
        /// </summary>
        private Models.AcsMpd.MPDUser GetMpdUserFromUser(User user, IList<Models.AcsMpd.LiteCredential> liteCredentials = null)
        {
            var ret = new Models.AcsMpd.MPDUser
            {
                UserId = user.UserId,
                ExternalId = CleanString(user.ExternalId),
                FirstName = CleanString(user.FirstName),
                MiddleName = CleanString(user.MiddleName),
                LastName = CleanString(user.LastName),
                UserName = CleanString(user.UserName),
                Email = CleanString(user.Email),
                Blocked = user.Blocked,
                Blacklist = user.Blacklist,
                ExtendedOpening = user.ExtendedOpening,
                ControlledAP = user.ControlledAP,
                Notes = CleanString(user.Notes),
                PortraitId = user.PortraitId.GetValueOrDefault(),
                OrganizationGuid = user.OrganizationGuid.ToString(),
                MobilePhone = CleanString(user.MobilePhone),
                KeyPadCode = CleanString(user.KeyPadCode)     
            };

            if (liteCredentials != null)
            {
                ret.LiteCredentialsLoaded = true;
                ret.LiteCredentials.AddRange(liteCredentials);
            }

            return ret;
        }

        /// <summary>
        /// Reduces a credential DTO to the id, owner, name and mobile flag the device shows in a
        /// user's credential list.
        /// </summary>
        private Models.AcsMpd.LiteCredential GetLiteCredentialFromCredentialDTO(CredentialDTO cred)
        {
            var ret = new Models.AcsMpd.LiteCredential
            {
                CredentialId = cred.CredentialId,
                UserId = cred.UserId,
                Name = CleanString(cred.Name),
                EnableMobileCredential = cred.EnableMobileCredential
            };

            return ret;
        }

        /// <summary>
        /// Converts an assigned access profile, with ParentId set to the owning credential's id. A
        /// null OrganizationId becomes 0.
        /// </summary>
        private Models.AcsMpd.MPDAssignedAccessProfile GetMpdAccessProfileFromAccessProfile(AccessProfile ap, int credentialId)
        {
            var mpdAP = new Models.AcsMpd.MPDAssignedAccessProfile
            {
                AccessProfileId = ap.AccessProfileId,
                ParentId = credentialId,
                Name = CleanString(ap.Name),
                OrgId = ap.OrganizationId ?? 0,
                OrgGuid = ap.OrganizationGuid.ToString()
            };

            return mpdAP;
        }

        /// <summary>
        /// Converts a privilege item for the device. Item and privilege types are cast by numeric
        /// value, so the server and protobuf enums must keep matching numbers.
        /// </summary>
        private Models.AcsMpd.MPDPrivilegeItem GetMpdPrivilegeItemFromIPrivilegeItem(IPrivilegeItem privilegeItem)
        {
            var ret = new Models.AcsMpd.MPDPrivilegeItem
            {
                PrivilegeId = privilegeItem.PrivilegeId,
                ItemName = CleanString(privilegeItem.ItemName),
                ItemId = privilegeItem.ItemId,
                ItemExternalId = CleanString(privilegeItem.ItemExternalId),
                ParentId = privilegeItem.ParentId,
                TimeScheduleId = privilegeItem.TimeScheduleId,
                TimeScheduleName = CleanString(privilegeItem.TimeScheduleName),
                PrivilegeItemType = (Models.AcsMpd.PrivilegeItemType)privilegeItem.ItemType,
                PrivilegeType = (Models.AcsMpd.PrivilegeType)privilegeItem.PrivilegeType,
                FirstPersonIn = privilegeItem.FirstPersonIn,
                Toggle = privilegeItem.Toggle,
                PassThrough = privilegeItem.PassThrough,
                Lockdown = privilegeItem.Lockdown,
                ExternalId = CleanString(privilegeItem.ExternalId)
            };

            return ret;
        }

        /// <summary>
        /// Reverse of the conversion above, used when a device saves a privilege. The same numeric
        /// enum casts apply in this direction.
        /// </summary>
        private IPrivilegeItem GetPrivilegeItemFromMpdPrivilegeItem(Models.AcsMpd.MPDPrivilegeItem mpi)
        {
            var ret = new PrivilegeItem
            {
                PrivilegeId = mpi.PrivilegeId,
                ItemName = CleanString(mpi.ItemName),
                ItemId = mpi.ItemId,
                ItemExternalId = CleanString(mpi.ItemExternalId),
                ParentId = mpi.ParentId,
                TimeScheduleId = mpi.TimeScheduleId,
                TimeScheduleName = CleanString(mpi.TimeScheduleName),
                ItemType = (PrivilegeItemType)mpi.PrivilegeItemType,
                PrivilegeType = (PrivilegeType)mpi.PrivilegeType,
                FirstPersonIn = mpi.FirstPersonIn,
                Toggle = mpi.Toggle,
                PassThrough = mpi.PassThrough,
                Lockdown = mpi.Lockdown,
                ExternalId = CleanString(mpi.ExternalId)
            };

            return ret;
        }

        /// <summary>
        /// Converts a credential for the device. Null crypto byte arrays become empty ByteStrings,
        /// and each date becomes epoch milliseconds through DateHelper.
        /// AssignedAccessProfilesLoaded is set whenever a profile list is passed, even an empty
        /// one. PrivilegeItemsLoaded is set inside the loop, so an empty privilege list leaves it
        /// false.
        /// </summary>
        private Models.AcsMpd.MPDCredential GetMpdCredentialFromCredential(Credential credential, IList<AccessProfile> accessProfiles = null, IList<IPrivilegeItem> privilegeItems = null)
        {
            Models.AcsMpd.MPDCredential mpc = new Models.AcsMpd.MPDCredential
            {
                CredentialId = credential.CredentialId,
                CryptoCredentialId = ByteString.CopyFrom(credential.CryptoCredentialId ?? new byte[] { }),
                CryptoExternallyPrintedNumber = 
                    ByteString.CopyFrom(credential.CryptoExternallyPrintedNumber ?? new byte[] { }),
                StampedId = CleanString(credential.StampedId),
                ExternalId = CleanString(credential.ExternalId),
                Name = CleanString(credential.Name),
                Notes = CleanString(credential.Notes),
                Blacklist = credential.Blacklist,
                ExpirationDateMillis = DateHelper.GetMillisFromEpochUlong(credential.ExpirationDate),
                ActivationDateMillis = DateHelper.GetMillisFromEpochUlong(credential.ActivationDate),
                RevalidationDateMillis = DateHelper.GetMillisFromEpochUlong(credential.RevalidationDate),
                CreatedDateMillis = DateHelper.GetMillisFromEpochUlong(credential.CreatedDateTime),
                ModifiedDateMillis = DateHelper.GetMillisFromEpochUlong(credential.ModifiedDateTime),
                HasChanges = credential.HasChanges,
                CredentialStatus = GetPBCredentialStatus(credential.CredentialStatus),
                UserId = credential.UserId,
                EnableMobileCredential = credential.EnableMobileCredential,
                CardLastWrittenDateMillis = DateHelper.GetMillisFromEpochUlong(credential.CardLastWrittenDate)
            };

            if (accessProfiles != null)
            {
                mpc.AssignedAccessProfilesLoaded = true;
                foreach (AccessProfile ap in accessProfiles)
                {
                    mpc.AssignedAccessProfiles.Add(GetMpdAccessProfileFromAccessProfile(ap, mpc.CredentialId));
                }
            }

            if (privilegeItems != null)
            {
                foreach (IPrivilegeItem ip in privilegeItems)
                {
                    mpc.PrivilegeItemsLoaded = true;
                    mpc.PrivilegeItems.Add(GetMpdPrivilegeItemFromIPrivilegeItem(ip));
                }
            }

            return mpc;
        }

        /// <summary>
        /// Looks up one credential, by crypto id or by numeric id as the command chooses, and
        /// returns it with its user. The response starts as CryptoCredentialIdNotAssigned with an
        /// empty CredentialUserInfo parsed from zero bytes. It becomes Success only when a
        /// credential is found, and any exception leaves those defaults in place.
        /// </summary>
        protected override Models.AcsMpd.GetCredentialUserInfoResponse GetCredentialUserInfoCommand(string comCode, Models.AcsMpd.GetCredentialUserInfoCommand gcic)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetCredentialUserInfoCommand called - ComCode {0}", comCode)));

            Models.AcsMpd.GetCredentialUserInfoResponse ret = new Models.AcsMpd.GetCredentialUserInfoResponse
            {
                CardResponseStatus = Models.AcsMpd.CardResponseStatus.CryptoCredentialIdNotAssigned,
                CredentialUserInfo = Models.AcsMpd.CredentialUserInfo.Parser.ParseFrom(new byte[] { })
            };

            try
            {
                Credential cred;
                if (gcic.UseCryptoCredentialId)
                {
                    byte[] cryptoCredId = gcic.CryptoCredentialId.ToByteArray();
                    cred = _credentialService.GetCredentialByCryptoCredentialId(cryptoCredId);
                }
                else
                {
                    cred = _credentialService.GetCredential(gcic.CredentialId);
                }

                if (cred != null)
                {
                    User user = _userManager.GetUser(cred.UserId);
                    var cui = new Models.AcsMpd.CredentialUserInfo
                    {
                        User = GetMpdUserFromUser(user),
                        Credential = GetMpdCredentialFromCredential(cred)
                    };

                    ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.Success;
                    ret.CredentialUserInfo = cui;
                }
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, "Could not build GetCredentialUserInfoResponse", ex));
            }
            

            return ret;
        }

        /// <summary>
        /// Generated protobuf string setters throw on null, so every nullable string is passed
        /// through here before being copied into a device model.
        /// </summary>
        private string CleanString(string str)
        {
            return str ?? "";
        }

        /// <summary>
        /// Converts server credential statuses to the protobuf enum by name. Any status not listed
        /// maps to Other. SaveMpdCredentialCommand goes the other way with a plain numeric cast
        /// instead.
        /// </summary>
        private Models.AcsMpd.CredentialStatus GetPBCredentialStatus(CredentialStatus cs)
        {
            switch (cs)
            {
                case CredentialStatus.Active:
                    return Models.AcsMpd.CredentialStatus.Active;
                case CredentialStatus.Returned:
                    return Models.AcsMpd.CredentialStatus.Returned;
                case CredentialStatus.Damaged:
                    return Models.AcsMpd.CredentialStatus.Damaged;
                case CredentialStatus.Lost:
                    return Models.AcsMpd.CredentialStatus.Lost;
                case CredentialStatus.Deactivated:
                    return Models.AcsMpd.CredentialStatus.Deactivated;
                default:
                    return Models.AcsMpd.CredentialStatus.Other;

            }
        }

        /// <summary>
        /// Builds the files to write onto a presented card. The card is identified by crypto
        /// credential id, the card's audit file is saved, then ProcessCardUpdates produces the user
        /// and privilege files. An unknown card returns CryptoCredentialIdNotAssigned. An exception
        /// is logged and leaves the status at the enum default with empty CardUpdates.
        /// </summary>
        protected override Models.AcsMpd.GetCardUpdatesResponse GetCardUpdatesCommand(string comCode, Models.AcsMpd.GetCardUpdatesCommand gcuc)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetCardUpdatesCommand called - ComCode {0}", comCode)));

            Models.AcsMpd.GetCardUpdatesResponse ret = new Models.AcsMpd.GetCardUpdatesResponse()
            {
                CardUpdates = new Models.AcsMpd.MPDCardUpdates()
            };

            try
            {
                byte[] cryptoCredId = gcuc.CryptoCredentialId.ToByteArray();

                // get credential
                Credential cred = _credentialService.GetCredentialByCryptoCredentialId(cryptoCredId);

                // BitConverter.ToString gives dash-separated hex pairs, such as "0A-FF" for bytes
                // 0x0A and 0xFF. It is used only in log messages.
                string crdHex = BitConverter.ToString(cryptoCredId);
                if (cred == null)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, string.Format("Requested credential not found for {0} - ComCode {1}", crdHex, comCode)));
                    ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.CryptoCredentialIdNotAssigned;
                    return ret;
                }

                this.Log(new LogEntry(LoggingEventType.Warning, string.Format("Remote Credential Update for {0} ({1})- ComCode {2}", cred.Name, crdHex, comCode)));

                // The audit file is saved before the updates are built, so it stays saved even
                // when ProcessCardUpdates throws afterwards.
                _auditLogManager.SaveAuditLogCardFile(gcuc.AuditFile.ToByteArray(), null, cryptoCredId);

                // get card updates
                ret.CardUpdates = ProcessCardUpdates(cred.CredentialId);
                ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.Success;
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, "Could not build GetCardUpdatesResponse", ex));
            }

            return ret;
        }


        /// <summary>
        /// Builds the card update files for a credential and then records that they were issued. It
        /// updates the credential's revalidation date, clears the card's change flag, and stores
        /// the written privileges. The response object is built before those writes, so an
        /// exception from any of them reaches the caller's catch and the status is not set to
        /// Success. ClearAudits is always true.
        /// </summary>
        private Models.AcsMpd.MPDCardUpdates ProcessCardUpdates(int credentialId)
        {
            ICardService cardService = CardManager;
            // The time schedule cache is built once per call and passed to BuildCardUpdates, so
            // every schedule referenced by the credential's privileges is looked up in it.
            Dictionary<int, TimeSchedule> timeScheduleCache = cardService.BuildTimeScheduleCache();

            CardUpdates cardUpdates = cardService.BuildCardUpdates(credentialId, timeScheduleCache);
            
            Models.AcsMpd.MPDCardUpdates mpdCardUpdates = new Models.AcsMpd.MPDCardUpdates()
            {
                CredentialId = cardUpdates.CredentialId,
                CryptoIdCredentialId = ByteString.CopyFrom(cardUpdates.CryptoIdCredentialId),
                UserFile = ByteString.CopyFrom(cardUpdates.UserFile),
                PrivilegeFile = ByteString.CopyFrom(cardUpdates.PrivilegeFile),
                ClearAudits = true
            };

            CredentialManager credManager = new CredentialManager();
            credManager.UpdateCredentialRevalidationDate(cardUpdates.CredentialId, cardUpdates.RevalidationDate);
            // Called with the crypto id from the built updates, not the credential id, so the flag
            // is cleared on the card record bound to that crypto id.
            cardService.SetCredentialCardHasChanges(cardUpdates.CryptoIdCredentialId, false, true);

            WrittenPrivilegeManager _writtenPrivilegeManager = new WrittenPrivilegeManager();
            _writtenPrivilegeManager.AddWrittenPrivilegesForCredential(cardUpdates.CredentialId);

            return mpdCardUpdates;

        }




        /// <summary>
        /// Records that a card was wiped. The card's audit file is saved, its crypto id and printed
        /// number are removed from the credential, the credential is saved, and
        /// CredentialWipedFromCard is notified. An unknown card returns
        /// CryptoCredentialIdNotAssigned. Exceptions are logged and leave the status at its
        /// default.
        /// </summary>
        protected override Models.AcsMpd.GetWipedCardResponse GetWipedCardCommand(string comCode, Models.AcsMpd.GetWipedCardCommand gwcc)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetWipedCardCommand called - ComCode {0}", comCode)));

            Models.AcsMpd.GetWipedCardResponse ret = new Models.AcsMpd.GetWipedCardResponse();

            try
            {
                byte[] cryptoCredId = gwcc.CryptoCredentialId.ToByteArray();

                // get credential
                Credential cred = _credentialService.GetCredentialByCryptoCredentialId(cryptoCredId);

                string crdHex = BitConverter.ToString(cryptoCredId);
                if (cred != null)
                { 
                    this.Log(new LogEntry(LoggingEventType.Error, string.Format("Remote Credential Wipe performed on {0} ({1})- ComCode {2}", cred.Name, crdHex, comCode)));
                    
                    _auditLogManager.SaveAuditLogCardFile(gwcc.AuditFile.ToByteArray(), null, cryptoCredId);
                    // Clearing both crypto fields unbinds the physical card, so the same card can
                    // later be assigned to a pending credential.
                    cred.CryptoCredentialId = null;
                    cred.CryptoExternallyPrintedNumber = null;
                    _credentialService.UpdateCredential(cred);
                    _credentialService.CredentialWipedFromCard(cred.CredentialId);
                }
                else
                {
                    ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.CryptoCredentialIdNotAssigned;
                    return ret;
                }

                // don't need to update any privilege enforcement because after a wipe there are no more privileges written
                
                ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.Success;
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, "Could not build GetCardUpdatesResponse", ex));
            }

            return ret;
        }


        /// <summary>
        /// Binds a presented card to a pending credential and returns its first card updates. If
        /// the credential already holds a different crypto id, the result is
        /// CredentialAlreadyAssigned. If the card's crypto id belongs to another credential, the
        /// result is CardAlreadyAssigned. The same card presented again for the same credential
        /// passes both checks and is processed again.
        /// </summary>
        protected override Models.AcsMpd.GetCardUpdatesForPendingCredentialResponse GetCardUpdatesForPendingCredentialCommand(string comCode, Models.AcsMpd.GetCardUpdatesForPendingCredentialCommand gcufpcc)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("GetCardUpdatesForPendingCredentialCommand called - ComCode {0}", comCode)));

           


            Models.AcsMpd.GetCardUpdatesForPendingCredentialResponse ret = new Models.AcsMpd.GetCardUpdatesForPendingCredentialResponse()
            {
                CardUpdates = new Models.AcsMpd.MPDCardUpdates()
            };

            try
            {
                byte[] cryptoCredId = gcufpcc.CryptoCredentialId.ToByteArray();
                byte[] cryptoCredExtPrintNum = gcufpcc.CryptoExternallyPrintedNumber.ToByteArray();
                int credentialId = gcufpcc.CredentialId;

                // get credential
                // findby using credentialId
                Credential cred = _credentialService.GetCredential(credentialId);

                // if this.cred has a cryptoCredId, make sure they are the same
                if (cred.CryptoCredentialId != null)
                {
                    // SequenceEqual compares the bytes in order, so arrays of different length or
                    // content count as a different card.
                    if (!cryptoCredId.SequenceEqual(cred.CryptoCredentialId))
                    {
                        ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.CredentialAlreadyAssigned;
                        return ret;
                    }
                }


                // if this.cryptoCredentialId exists on a different credential, return Not Available
                Credential existingCred = _credentialService.GetCredentialByCryptoCredentialId(cryptoCredId);
                // Same-credential matches are allowed, so a repeated request for a binding that
                // already exists gets through.
                if (existingCred != null)
                {
                    if (existingCred.CredentialId != cred.CredentialId)
                    {
                        ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.CardAlreadyAssigned;
                        return ret;
                    }
                }

                cred.CryptoCredentialId = cryptoCredId;
                cred.CryptoExternallyPrintedNumber = cryptoCredExtPrintNum;
                // The saved credential returned by the service replaces the local one, and its
                // CredentialId is what ProcessCardUpdates uses.
                cred = _credentialService.UpdateCredential(cred);

                ret.CardUpdates = ProcessCardUpdates(cred.CredentialId);
                ret.CardResponseStatus = Models.AcsMpd.CardResponseStatus.Success;
            }
            catch (Exception ex)
            {
                this.Log(new LogEntry(LoggingEventType.Fatal, "Could not build GetCardUpdatesForPendingCredentialResponse", ex));
            }

            return ret;
        }

        /// <summary>
        /// Returns a credential owner's portrait resized to the requested width. The credential is
        /// found by crypto id or by numeric id. When no credential or portrait is found, the image
        /// is an empty ByteString and the type keeps its default. No operator claim is checked.
        /// </summary>
        protected override Models.AcsMpd.GetUserImageResponse GetUserImageCommand(string comCode, Models.AcsMpd.GetUserImageCommand guic)
        {

            Models.AcsMpd.GetUserImageResponse ret = new Models.AcsMpd.GetUserImageResponse();
            ret.UserImage = ByteString.CopyFrom(new byte[] { });

            Credential cred = null;
            if (guic.UseCryptoCredentialId)
            {
                byte[] cryptoCredId = guic.CryptoCredentialId.ToByteArray();

                // get credential
                cred = _credentialService.GetCredentialByCryptoCredentialId(cryptoCredId);
            }
            else
            {
                cred = _credentialService.GetCredential(guic.CredentialId);
            }

            if (cred == null)
            {
                return ret;
            }

            Media icon = _userManager.GetUserPortraitResized(cred.UserId, guic.Width);
            if (icon != null)
            {
                // Any file type other than JPG is reported to the device as Png.
                ret.MediaFileType = icon.FileType == FileType.JPG ? Models.AcsMpd.MediaFileType.Jpg : Models.AcsMpd.MediaFileType.Png;
                ret.UserImage = ByteString.CopyFrom(icon.Content);
            }

            return ret;
        }



        /// <summary>
        /// Drains the whole audit log buffer on a thread pool task, including rows left by earlier
        /// pushes. Each row is decrypted with its door's latest bundle key, deserialized, saved
        /// against the door, and then deleted. Door and key are looked up again only when the door
        /// id changes between consecutive rows. A failing row is logged and stays in the buffer for
        /// a later run.
        /// </summary>
        private Task ProcessAuditLogBuffer()
        {
            return Task.Run(async () =>
            {
                try
                {
                    IDataRepositoryFactory repositoryFactory = new DataRepositoryFactory();
                    IRemovableDataRepositoryFactory remRepositoryFactory = new RemovableDataRepositoryFactory();
                    IAuditLogBufferRepository _auditLogBufferRepository = repositoryFactory.GetRepository<IAuditLogBufferRepository>();

                    this.Log(new LogEntry(LoggingEventType.Information, "Processing Audit Log Buffer"));

                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    this.Log(new LogEntry(LoggingEventType.Debug, string.Format("  Current Processing Time: {0}ms", sw.ElapsedMilliseconds)));

                    // currentDoor, lastDoorId and bundleKey persist across loop iterations and
                    // form a one-door cache of the last lookup.
                    Door currentDoor = null;
                    int lastDoorId = 0;
                    byte[] bundleKey = null;

                    // get all lock audit logs from buffer
                    var bufferBundleList = _auditLogBufferRepository.Get();
                    foreach (AuditLogBuffer auditBundleBuffer in bufferBundleList)
                    {
                        try
                        {
                            // get door if this.door doesnt match
                            if (lastDoorId != auditBundleBuffer.DoorId || currentDoor == null)
                            {
                                this.Log(new LogEntry(LoggingEventType.Debug, string.Format("Processing logs for door id : {0}",
                                    auditBundleBuffer.DoorId)));

                                IDoorRepository doorRepository = remRepositoryFactory.GetRepository<IDoorRepository>();
                                currentDoor = doorRepository.Get(auditBundleBuffer.DoorId);
                                // The newest Bundle key for the door is used for every row of that
                                // door.
                                bundleKey = _doorKeyManager.GetLatestDoorKeyBytes(auditBundleBuffer.DoorId, DoorKeyType.Bundle);
                                lastDoorId = auditBundleBuffer.DoorId;
                            }
                            Models.OfflineLock.AuditBundle auditBundle;
                            byte[] auditBundleBytes;
                            // If decrypting or deserializing throws, the raw stored bytes are
                            // deserialized as plaintext. If that also throws, the row's outer
                            // catch logs it and the row is kept.
                            try
                            {
                                auditBundleBytes = Cryptography.Decrypt(auditBundleBuffer.AuditBundle, bundleKey);
                                auditBundle = new AuditBundleSerializer().Deserialize(auditBundleBytes);
                            }
                            catch (Exception decryptionError)
                            {
                                this.Log(new LogEntry(LoggingEventType.Information, $"Couldn't decrypt audit bundle. Assuming it's not encrypted. This is expected.", null));
                                auditBundleBytes = auditBundleBuffer.AuditBundle;
                                auditBundle = new AuditBundleSerializer().Deserialize(auditBundleBytes);
                            }

                            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("Saving audit bundle : {0}", auditBundleBuffer.DoorId)));
                            var startTime = sw.ElapsedMilliseconds;
                            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("  Current Elapsed Processing Time: {0}ms", startTime)));
                            // When the door no longer exists, nothing is saved, but the row still
                            // reaches the Delete call below and is removed from the buffer.
                            if (currentDoor == null)
                            {
                                this.Log(new LogEntry(LoggingEventType.Error, string.Format($"  DoorID {auditBundleBuffer.DoorId} assigned to audit doesn't exist in system")));
                            }
                            else
                            {
                                // Rows are awaited one at a time, so they are saved in the order
                                // the repository returned them.
                                await _auditLogManager.SaveLockAuditLogsAsync(auditBundle, currentDoor);
                            }
                            var finishedTime = sw.ElapsedMilliseconds;
                            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("Saved audit bundle : {0}", auditBundleBuffer.DoorId)));

                            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("  Save Processing Time: {0}ms", finishedTime - startTime)));

                            // delete this.bundle now that it's been processed
                            _auditLogBufferRepository.Delete(auditBundleBuffer);
                            this.Log(new LogEntry(LoggingEventType.Debug, string.Format("Removed audit bundle from buffer")));


                        }
                        catch (Exception bundleError)
                        {
                            this.Log(new LogEntry(LoggingEventType.Fatal, "Error processing audit bundle", bundleError));
                        }

                    }

                    this.Log(new LogEntry(LoggingEventType.Information, string.Format("  Done Processing Audit Log Buffer from MPD. Processing Time: {0}ms", sw.ElapsedMilliseconds)));
                    sw.Stop();
                }
                catch (Exception ex)
                {
                    // Catches failures outside the per-row handling, such as creating repositories
                    // or enumerating the buffer. Because the task is not awaited by
                    // PushAuditInfoCommand, these are only logged.
                    this.Log(ex);
                }

            });
        }

        /// <summary>
        /// Applies each pushed lock status through DoorManager one at a time. A failing status is
        /// logged and the rest still run. Generated repeated fields are not null, so Success is set
        /// to true once the loop finishes.
        /// </summary>
        protected override Models.AcsMpd.PushLockStatusResponse PushLockStatusCommand(string comCode, Models.AcsMpd.PushLockStatusCommand plsc)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, "PushLockStatus"));
            Models.AcsMpd.PushLockStatusResponse pushLockStatusResponse = new Models.AcsMpd.PushLockStatusResponse();
            pushLockStatusResponse.Success = false;
            if (plsc.LockStatuses != null)
            {
                foreach (Models.AcsMpd.LockStatus lockStatus in plsc.LockStatuses)
                {
                    try
                    {
                        _doorManager.UpdateLockStatus(lockStatus);
                    }
                    catch (Exception ex)
                    {
                        this.Log(new LogEntry(LoggingEventType.Fatal, "Error while updating lock with changes.", ex));
                    }
                }
                pushLockStatusResponse.Success = true;
            }
            return pushLockStatusResponse;
        }

        /// <summary>
        /// Parses the cached protobuf bytes into a LockUpdateInfo and overwrites its Version with
        /// the cache row's LockUpdateInfoVersion. A null cache, null bytes or a parse failure gives
        /// null.
        /// </summary>
        private Models.AcsMpd.LockUpdateInfo GetLockUpdateInfo(DoorUpdateInfoCache ui)
        {
            if (ui != null && ui.LockUpdateInfo != null)
            {
                try
                {
                    Models.AcsMpd.LockUpdateInfo luInfo = Models.AcsMpd.LockUpdateInfo.Parser.ParseFrom(ui.LockUpdateInfo);
                    luInfo.Version = ui.LockUpdateInfoVersion;
                    return luInfo;
                }
                catch (Exception ex)
                {
                    this.Log(new LogEntry(LoggingEventType.Fatal, "Error parsing lock info from cache", ex));
                }
            }
            return null;
        }

        /// <summary>
        /// Converts a location entity for the device. LocationId is cast to uint and every text
        /// field is passed through GetStringOrDefault, because protobuf string setters refuse null.
        /// </summary>
        private Models.AcsMpd.Location GetLocation(Location location)
        {
            var deviceLoc =  new Models.AcsMpd.Location{
                LocationId = (uint)location.LocationId,
                LocationName = GetStringOrDefault(location.LocationName),
                AddressLine1 = GetStringOrDefault(location.AddressLine1),
                AddressLine2 = GetStringOrDefault(location.AddressLine2),
                City = GetStringOrDefault(location.City),
                State = GetStringOrDefault(location.State),
                Country = GetStringOrDefault(location.Country),
                PostalCode = GetStringOrDefault(location.PostalCode)
            };
            return deviceLoc;
        }

        /// <summary>
        /// Same null-to-empty rule as CleanString.
        /// </summary>
        private string GetStringOrDefault(string str)
        {
            return str ?? "";
        }

        /// <summary>
        /// Query for offline doors whose DeleteFlag is not set, bound to the caller's context. The
        /// caller must finish with the query before disposing that context.
        /// </summary>
        private IQueryable<Door> GetDoorQuery(CommonModelContext entityContext)
        {
            return DoorRepository.GetIQueryable(entityContext).Where(d => d.DoorType == DoorType.Offline && !d.DeleteFlag);
        }

        /// <summary>
        /// Query for non-deleted locations bound to the caller's context.
        /// GetOperatorSettingsCommand counts, orders and pages it inside its using block.
        /// </summary>
        private IQueryable<Location> GetLocationQuery(CommonModelContext entityContext)
        {
            return LocationRepository.GetAsQueryable(entityContext).Where(l => !l.DeleteFlag);
        }

        /// <summary>
        /// Tells the device what the server supports and what its operator may do. User management
        /// requires both the license and the ManageUsers claim. Controller management needs only
        /// the claim. Lock and audit management are always reported false. Remote door command
        /// support follows the license alone, while the per-action permissions also need claims.
        /// </summary>
        protected override Models.AcsMpd.GetSupportAndClaimsResponse GetSupportAndClaimsCommand(string comCode, Models.AcsMpd.GetSupportAndClaimsCommand gsc)
        {
            Models.AcsMpd.GetSupportAndClaimsResponse ret = new Models.AcsMpd.GetSupportAndClaimsResponse();

            var remoteDoorCommandsSupportStatus = HasRemoteManagementLicense
                ? Models.AcsMpd.AcsSupport.Types.SupportStatus.Supported
                : Models.AcsMpd.AcsSupport.Types.SupportStatus.UnsupportedRequireslicense;

            ret.AcsSupport = new Models.AcsMpd.AcsSupport
            {
                CanManageUsers = HasRemoteManagementLicense,
                CanManageLocks = false,
                CanManageAudits = false,
                CanManageControllers = true,
                RemoteDoorCommandsSupportStatus = remoteDoorCommandsSupportStatus
            };

            // The operator's organizations are sent as guid and name only. The integer ids stay on
            // the server.
            OperatorAccess operatorAccess = GetOperatorAccess(comCode);
            // mobile device only uses the guid and name so exclude the id
            ret.OperatorOrganizations.AddRange(operatorAccess.Organizations.Select(x =>
                new Models.AcsMpd.OperatorOrganization { Guid = x.OrganizationGuid.ToString(), Name = x.Name }));

            var claimTypes = operatorAccess.ClaimTypes;

            ret.OperatorClaims = new Models.AcsMpd.OperatorClaims
            {
                CanManageUsers = HasRemoteManagementLicense && claimTypes.Contains(SytaroClaimTypes.MpdClaims.ManageUsers.Type),
                CanManageLocks = false,
                CanManageAudits = false,
                CanManageControllers = claimTypes.Contains(SytaroClaimTypes.MpdClaims.ManageControllers.Type),
                RemoteDoorCommandClaims = GetRemoteDoorCommandClaims(claimTypes)
            };

            return ret;
        }

        /// <summary>
        /// Returns an all-false claims object unless the server holds the remote management license
        /// and the operator has the ClientMobileEnable claim. Otherwise each action flag mirrors
        /// one command action claim, the same claims GetRequiredClaimForRdc demands when a command
        /// is actually sent.
        /// </summary>
        private Models.AcsMpd.RemoteDoorCommandClaims GetRemoteDoorCommandClaims(List<string> claimTypes)
        {
            var hasClientMobileEnableClaim = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.ClientMobileEnable.Type);

            if (!HasRemoteManagementLicense || !hasClientMobileEnableClaim)
            {
                return new Models.AcsMpd.RemoteDoorCommandClaims();
            }

            return new Models.AcsMpd.RemoteDoorCommandClaims
            {
                HasRdcMobileClaim = true,
                CanQuickUnlock = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.QuickUnlockAllow.Type),
                CanToggle = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.ToggleAllow.Type),
                CanLockdown = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.LockdownAllow.Type),
                CanCancelLockdown = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.CancelLockdownAllow.Type),
                CanGetLockInfo = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.DoorRemoteLockInfoAllow.Type),
                CanRemoteLockConfigure = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.DoorRemoteLockConfigureAllow.Type),
                CanResetReaderCommunications = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.ResetReaderCommsAllow.Type),
                CanBatchRemoteCommands = claimTypes.Contains(SytaroClaimTypes.CommandActionClaims.BatchRemoteCommandsAllow.Type)
            };
        }

        /// <summary>
        /// Searches users in the operator's organizations by name for the device, after checking
        /// the ManageUsers claim. The filtered total and the requested page run as two parallel
        /// tasks that write different fields of the same response. Both must finish before it is
        /// returned.
        /// </summary>
        protected override Models.AcsMpd.GetAllLiteUsersResponse GetAllLiteUsersCommand(string comCode, Models.AcsMpd.GetAllLiteUsersCommand galuc)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.GetAllLiteUsersResponse resp = new Models.AcsMpd.GetAllLiteUsersResponse();
            resp.Command = galuc;

            List<Guid> orgGuids = operatorAccess.Organizations.Select(x => x.OrganizationGuid).ToList();

            Task getTotalTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Users Total"));

                // Projecting each user to 1 keeps the count query light. It runs with skip 0 and
                // take -1, the same arguments the other total queries in this class use.
                int total = _userManager.GetAllUsersSearchTransform(user => 1,
                    orgGuids, galuc.NameFilter, false, 0, -1).Count;
                resp.FilteredTotal = total;

                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered Users Total: {total} in {(DateTime.Now- start).TotalMilliseconds} ms"));
            });

            Task getUsersTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Users"));
                var users = _userManager.GetAllUsersSearchTransform(user => new { user.UserId, Name = $"{user.LastName}, {user.FirstName} {user.MiddleName}", user.Email },
                    orgGuids, galuc.NameFilter, false, galuc.Skip, galuc.Take);

                foreach (var user in users)
                {
                    try
                    {
                        // Name is built as "Last, First Middle", and one pass of replacing double
                        // spaces tidies a missing first name. Example: LastName "Doe", FirstName
                        // "", MiddleName "M" gives "Doe,  M", which becomes "Doe, M". A null Email
                        // makes the protobuf setter throw, so that user is logged and skipped.
                        resp.LiteUsers.Add(new Models.AcsMpd.LiteUser
                        {
                            UserId = user.UserId,
                            Name = user.Name.Replace("  ", " "),
                            Email = user.Email,
                        });
                    }
                    catch (Exception e)
                    {
                        this.Log(new LogEntry(LoggingEventType.Fatal, "Failed to get user for mobile device", e));
                    }
                }
                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered Users: {resp.LiteUsers.Count} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task.WaitAll(getTotalTask, getUsersTask);

            return resp;
        }

        /// <summary>
        /// Returns one user with a lite list of their credentials, after the ManageUsers claim
        /// check and a check that the user belongs to one of the operator's organizations.
        /// </summary>
        protected override Models.AcsMpd.GetMpdUserResponse GetMpdUserCommand(string comCode, Models.AcsMpd.GetMpdUserCommand gmuc)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.GetMpdUserResponse ret = new Models.AcsMpd.GetMpdUserResponse();

            User user = _userManager.GetUser(gmuc.UserId);
            AssertOrganization(operatorAccess, user);
            IList<Models.AcsMpd.LiteCredential> mobileCredentials = _credentialService.GetUserCredentials(gmuc.UserId).Select(x => GetLiteCredentialFromCredentialDTO(x)).ToList();
            ret.User = GetMpdUserFromUser(user, mobileCredentials);

            return ret;
        }

        /// <summary>
        /// Returns a user's resized portrait after the ManageUsers and organization checks. When no
        /// portrait exists, the image stays an empty ByteString.
        /// </summary>
        protected override Models.AcsMpd.GetMpdUserImageResponse GetMpdUserImageCommand(string comCode, Models.AcsMpd.GetMpdUserImageCommand gmuic)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.GetMpdUserImageResponse ret = new Models.AcsMpd.GetMpdUserImageResponse();

            ret.UserImage = ByteString.CopyFrom(new byte[] { });

            AssertOrganization(operatorAccess, _userManager.GetUser(gmuic.UserId));
            Media icon = _userManager.GetUserPortraitResized(gmuic.UserId, gmuic.Width);
            if (icon != null)
            {
                ret.MediaFileType = icon.FileType == FileType.JPG ? Models.AcsMpd.MediaFileType.Jpg : Models.AcsMpd.MediaFileType.Png;
                ret.UserImage = ByteString.CopyFrom(icon.Content);
            }

            return ret;
        }

        /// <summary>
        /// Creates a user when UserId is 0, otherwise loads the user and checks that it belongs to
        /// the operator's organizations. Every listed field is then overwritten from the request,
        /// so a field the device leaves unset is saved as its protobuf default. An OrganizationGuid
        /// that does not parse is stored as Guid.Empty.
        /// </summary>
        protected override Models.AcsMpd.SaveMpdUserResponse SaveMpdUserCommand(string comCode, Models.AcsMpd.SaveMpdUserCommand smuc)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.SaveMpdUserResponse ret = new Models.AcsMpd.SaveMpdUserResponse();

            User user;
            if (smuc.User.UserId == 0)
            {
                user = new User();
            }
            else
            {
                user = _userManager.GetUser(smuc.User.UserId);
                AssertOrganization(operatorAccess, user);
            }

            Guid orgGuid;
            if (!Guid.TryParse(smuc.User.OrganizationGuid, out orgGuid))
            {
                orgGuid = Guid.Empty;
            }

            user.ExternalId = smuc.User.ExternalId;
            user.FirstName = smuc.User.FirstName;
            user.MiddleName = smuc.User.MiddleName;
            user.LastName = smuc.User.LastName;
            user.UserName = smuc.User.UserName;
            user.Email = smuc.User.Email;
            user.Blocked = smuc.User.Blocked;
            user.Blacklist = smuc.User.Blacklist;
            user.ExtendedOpening = smuc.User.ExtendedOpening;
            user.ControlledAP = smuc.User.ControlledAP;
            user.Notes = smuc.User.Notes;
            user.OrganizationGuid = orgGuid;
            user.MobilePhone = smuc.User.MobilePhone;
            user.KeyPadCode = smuc.User.KeyPadCode;

            User savedUser = _userManager.UpdateUser(user);
            ret.SavedUser = GetMpdUserFromUser(savedUser);

            return ret;
        }

        /// <summary>
        /// After the claim and organization checks the user is removed. Success is true whenever
        /// RemoveUser returns without throwing.
        /// </summary>
        protected override Models.AcsMpd.RemoveMpdUserResponse RemoveMpdUserCommand(string comCode, Models.AcsMpd.RemoveMpdUserCommand dmuc)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.RemoveMpdUserResponse ret = new Models.AcsMpd.RemoveMpdUserResponse();

            AssertOrganization(operatorAccess, _userManager.GetUser(dmuc.UserId));
            _userManager.RemoveUser(dmuc.UserId);
            ret.Success = true;
            return ret;
        }

        /// <summary>
        /// Returns one credential with its assigned access profiles and privilege items, so both
        /// loaded flags can be set in the conversion. Only the ManageUsers claim is checked here.
        /// </summary>
        protected override Models.AcsMpd.GetMpdCredentialResponse GetMpdCredentialCommand(string comCode, Models.AcsMpd.GetMpdCredentialCommand gmcc)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.GetMpdCredentialResponse ret = new Models.AcsMpd.GetMpdCredentialResponse();

            Credential cred = _credentialService.GetCredential(gmcc.CredentialId);
            IList<AccessProfile> accessProfiles = _credentialService.GetAssignedAccessProfiles(gmcc.CredentialId).ToList();
            IList<IPrivilegeItem> privilegeItems = _credentialService.GetAllPrivileges(gmcc.CredentialId).ToList();

            ret.Credential = GetMpdCredentialFromCredential(cred, accessProfiles, privilegeItems);

            return ret;
        }

        /// <summary>
        /// Creates a credential when CredentialId is 0, otherwise loads and updates it. Dates
        /// arrive as epoch milliseconds and the status is cast by number. UserId is set only for a
        /// new credential, so an existing credential cannot be moved to another user through this
        /// command.
        /// </summary>
        protected override Models.AcsMpd.SaveMpdCredentialResponse SaveMpdCredentialCommand(string comCode, Models.AcsMpd.SaveMpdCredentialCommand smcc)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.SaveMpdCredentialResponse ret = new Models.AcsMpd.SaveMpdCredentialResponse();

            Credential cred;
            if (smcc.Credential.CredentialId == 0)
            {
                cred = new Credential();
            }
            else
            {
                cred = _credentialService.GetCredential(smcc.Credential.CredentialId);
            }

            cred.ExternalId = smcc.Credential.ExternalId;
            cred.Name = smcc.Credential.Name;
            cred.Notes = smcc.Credential.Notes;
            cred.Blacklist = smcc.Credential.Blacklist;
            cred.ExpirationDate = DateHelper.GetDateTimeFromMillis(smcc.Credential.ExpirationDateMillis);
            cred.ActivationDate = DateHelper.GetDateTimeFromMillis(smcc.Credential.ActivationDateMillis);
            cred.CredentialStatus = (CredentialStatus)smcc.Credential.CredentialStatus;
            cred.EnableMobileCredential = smcc.Credential.EnableMobileCredential;

            if (cred.CredentialId == 0)
            {
                cred.UserId = smcc.Credential.UserId;
            }

            cred = _credentialService.UpdateCredential(cred);
            ret.SavedCredential = GetMpdCredentialFromCredential(cred);

            return ret;
        }

        /// <summary>
        /// Removes a credential by id after the ManageUsers claim check. Success is true whenever
        /// the service call returns.
        /// </summary>
        protected override Models.AcsMpd.RemoveMpdCredentialResponse RemoveMpdCredentialCommand(string comCode, Models.AcsMpd.RemoveMpdCredentialCommand dmcc)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.RemoveMpdCredentialResponse ret = new Models.AcsMpd.RemoveMpdCredentialResponse();

            _credentialService.RemoveCredential(dmcc.CredentialId);
            ret.Success = true;
            return ret;
        }

        /// <summary>
        /// Converts the device's privilege item, saves it, and echoes the saved item back, with
        /// whatever ids the service assigned.
        /// </summary>
        protected override Models.AcsMpd.SaveMpdPrivilegeItemResponse SaveMpdPrivilegeItemCommand(string comCode, Models.AcsMpd.SaveMpdPrivilegeItemCommand smpic)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.SaveMpdPrivilegeItemResponse ret = new Models.AcsMpd.SaveMpdPrivilegeItemResponse();

            IPrivilegeItem pi = GetPrivilegeItemFromMpdPrivilegeItem(smpic.PrivilegeItem);
            pi = _credentialService.SavePrivilege(pi);

            ret.SavedPrivilegeItem = GetMpdPrivilegeItemFromIPrivilegeItem(pi);

            return ret;
        }

        /// <summary>
        /// A PrivilegeId of 0 or less removes nothing and still reports success. Only privileges of
        /// type Credential may be removed; any other type returns false. Door group privileges and
        /// all other item types go to different removal calls.
        /// </summary>
        protected override Models.AcsMpd.RemoveMpdPrivilegeItemResponse RemoveMpdPrivilegeItemCommand(string comCode, Models.AcsMpd.RemoveMpdPrivilegeItemCommand dmpic)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.RemoveMpdPrivilegeItemResponse ret = new Models.AcsMpd.RemoveMpdPrivilegeItemResponse();

            if (dmpic.PrivilegeId > 0)
            {
                if (dmpic.PrivilegeType != Models.AcsMpd.PrivilegeType.Credential)
                {
                    ret.Success = false;
                    return ret;
                }

                if (dmpic.PrivilegeItemType == Models.AcsMpd.PrivilegeItemType.DoorGroup)
                {
                    _credentialService.RemoveDoorGroupPrivilege(dmpic.PrivilegeId);
                }
                else
                {
                    _credentialService.RemoveDoorPrivilege(dmpic.PrivilegeId);
                }
            }

            ret.Success = true;
            return ret;
        }

        /// <summary>
        /// Assigns the profile only when both ids are positive. It then reads the credential's
        /// assignments back, and SavedAssignedAccessProfile is filled only when the profile is
        /// found among them.
        /// </summary>
        protected override Models.AcsMpd.SaveAssignedAccessProfileItemResponse SaveAssignedAccessProfileItemCommand(string comCode, Models.AcsMpd.SaveAssignedAccessProfileItemCommand saapic)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.SaveAssignedAccessProfileItemResponse ret = new Models.AcsMpd.SaveAssignedAccessProfileItemResponse();

            if (saapic.AccessProfileId > 0 && saapic.CredentialId > 0)
            {
                _credentialService.AssignAccessProfile(saapic.CredentialId, saapic.AccessProfileId);
            }

            AccessProfile ap = _credentialService.GetAssignedAccessProfiles(saapic.CredentialId).Where(x => x.AccessProfileId == saapic.AccessProfileId).FirstOrDefault();
            if (ap != null)
            {
                ret.SavedAssignedAccessProfile = GetMpdAccessProfileFromAccessProfile(ap, saapic.CredentialId);
            }

            return ret;
        }

        /// <summary>
        /// Removes the assignment only when both ids are positive, and reports success in every
        /// case that returns.
        /// </summary>
        protected override Models.AcsMpd.RemoveAssignedAccessProfileItemResponse RemoveAssignedAccessProfileItemCommand(string comCode, Models.AcsMpd.RemoveAssignedAccessProfileItemCommand raapic)
        {
            OperatorAccess operatorAccess = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            Models.AcsMpd.RemoveAssignedAccessProfileItemResponse ret = new Models.AcsMpd.RemoveAssignedAccessProfileItemResponse();

            if (raapic.AccessProfileId > 0 && raapic.CredentialId > 0)
            {
                _credentialService.RemoveAccessProfile(raapic.CredentialId, raapic.AccessProfileId);
            }

            ret.Success = true;
            return ret;
        }

        /// <summary>
        /// Dispatches a lite search to doors, door groups, time schedules or access profiles, each
        /// limited to the operator's organization guids. Any other item type throws a plain
        /// Exception.
        /// </summary>
        protected override Models.AcsMpd.GetAllLiteGenericItemsResponse GetAllLiteGenericItemsCommand(string comCode, Models.AcsMpd.GetAllLiteGenericItemsCommand galgic)
        {
            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageUsers);

            // dont give out operator ids, just names and guids
            List<Guid> orgGuids = activeOA.Organizations.Select(x => x.OrganizationGuid).ToList();

            switch (galgic.GenericItemType)
            {
                case Models.AcsMpd.GenericItemType.GiDoor:
                    return GetDoorsSearch(galgic, orgGuids);
                case Models.AcsMpd.GenericItemType.GiDoorGroup:
                    return GetDoorGroupsSearch(galgic, orgGuids);
                case Models.AcsMpd.GenericItemType.GiTimeSchedule:
                    return GetTimeSchedulesSearch(galgic, orgGuids);
                case Models.AcsMpd.GenericItemType.GiAccessProfile:
                    return GetAccessProfilesSearch(galgic, orgGuids);
                default:
                    throw new Exception("Unsupported GenericItemType");
            }
        }

        /// <summary>
        /// Door search with the same two-task pattern as the user search: a count of all matches
        /// and the requested page run in parallel and fill separate fields of one response.
        /// </summary>
        private Models.AcsMpd.GetAllLiteGenericItemsResponse GetDoorsSearch(Models.AcsMpd.GetAllLiteGenericItemsCommand galgic, List<Guid> orgGuids)
        {
            Models.AcsMpd.GetAllLiteGenericItemsResponse resp = new Models.AcsMpd.GetAllLiteGenericItemsResponse();
            resp.Command = galgic;

            Task getTotalTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Doors Total"));

                int total = _doorManager.GetAllDoorsSearchTransform(door => 1, orgGuids,  galgic.NameFilter, false, 0, -1).Count;
                resp.FilteredTotal = total;

                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered Doors Total: {total} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task getGenericItemsTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Doors"));

                // The anonymous projection carries only the id and name, so the device gets a
                // LiteGenericItem and no other door data.
                var genericItems = _doorManager.GetAllDoorsSearchTransform(
                    door => new { DoorId = door.DoorId, Name = door.Name }, orgGuids, galgic.NameFilter, false, galgic.Skip, galgic.Take);

                foreach (var ngi in genericItems)
                {
                    resp.LiteGenericItems.Add(new Models.AcsMpd.LiteGenericItem
                    {
                        Id = ngi.DoorId,
                        Name = ngi.Name
                    });
                }
                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered Doors: {resp.LiteGenericItems.Count} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task.WaitAll(getTotalTask, getGenericItemsTask);

            return resp;
        }

        /// <summary>
        /// Door group search using the same parallel total-and-page pattern. The anonymous property
        /// named DoorId carries the door group id.
        /// </summary>
        private Models.AcsMpd.GetAllLiteGenericItemsResponse GetDoorGroupsSearch(Models.AcsMpd.GetAllLiteGenericItemsCommand galgic, List<Guid> orgGuids)
        {
            Models.AcsMpd.GetAllLiteGenericItemsResponse resp = new Models.AcsMpd.GetAllLiteGenericItemsResponse();
            resp.Command = galgic;

            Task getTotalTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered DoorGroups Total"));

                int total = _doorGroupService.GetAllDoorGroupsSearchTransform(door => 1, orgGuids, galgic.NameFilter, false, 0, -1).Count;
                resp.FilteredTotal = total;

                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered DoorGroups Total: {total} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task getGenericItemsTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered DoorGroups"));

                var genericItems = _doorGroupService.GetAllDoorGroupsSearchTransform(
                    door => new { DoorId = door.DoorGroupId, Name = door.DoorGroupName }, orgGuids, galgic.NameFilter, false, galgic.Skip, galgic.Take);

                foreach (var ngi in genericItems)
                {
                    resp.LiteGenericItems.Add(new Models.AcsMpd.LiteGenericItem
                    {
                        Id = ngi.DoorId,
                        Name = ngi.Name
                    });
                }
                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered DoorGroups: {resp.LiteGenericItems.Count} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task.WaitAll(getTotalTask, getGenericItemsTask);

            return resp;
        }

        /// <summary>
        /// Time schedule search using the same parallel total-and-page pattern. The DoorId property
        /// of the projection holds the time schedule id.
        /// </summary>
        private Models.AcsMpd.GetAllLiteGenericItemsResponse GetTimeSchedulesSearch(Models.AcsMpd.GetAllLiteGenericItemsCommand galgic, List<Guid> orgGuids)
        {
            Models.AcsMpd.GetAllLiteGenericItemsResponse resp = new Models.AcsMpd.GetAllLiteGenericItemsResponse();
            resp.Command = galgic;

            Task getTotalTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered TimeSchedules Total"));

                int total = _timeScheduleService.GetAllTimeSchedulesSearchTransform(door => 1, orgGuids, galgic.NameFilter, false, 0, -1).Count;
                resp.FilteredTotal = total;

                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered TimeSchedules Total: {total} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task getGenericItemsTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered TimeSchedules"));

                var genericItems = _timeScheduleService.GetAllTimeSchedulesSearchTransform(
                    ts => new { DoorId = ts.TimeScheduleId, Name = ts.Name }, orgGuids, galgic.NameFilter, false, galgic.Skip, galgic.Take);

                foreach (var ngi in genericItems)
                {
                    resp.LiteGenericItems.Add(new Models.AcsMpd.LiteGenericItem
                    {
                        Id = ngi.DoorId,
                        Name = ngi.Name
                    });
                }
                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered TimeSchedules: {resp.LiteGenericItems.Count} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task.WaitAll(getTotalTask, getGenericItemsTask);

            return resp;
        }

        /// <summary>
        /// Access profile search using the same parallel total-and-page pattern. The DoorId
        /// property of the projection holds the access profile id.
        /// </summary>
        private Models.AcsMpd.GetAllLiteGenericItemsResponse GetAccessProfilesSearch(Models.AcsMpd.GetAllLiteGenericItemsCommand galgic, List<Guid> orgGuids)
        {
            Models.AcsMpd.GetAllLiteGenericItemsResponse resp = new Models.AcsMpd.GetAllLiteGenericItemsResponse();
            resp.Command = galgic;

            Task getTotalTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered AccessProfiles Total"));

                int total = _accessProfileManager.GetAllAccessProfilesSearchTransform(user => 1, orgGuids, galgic.NameFilter, false, 0, -1).Count;
                resp.FilteredTotal = total;

                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered AccessProfiles Total: {total} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task getGenericItemsTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered AccessProfiles"));

                var genericItems = _accessProfileManager.GetAllAccessProfilesSearchTransform(
                    ap => new { DoorId = ap.AccessProfileId, Name = ap.Name }, orgGuids, galgic.NameFilter, false, galgic.Skip, galgic.Take);

                foreach (var ngi in genericItems)
                {
                    resp.LiteGenericItems.Add(new Models.AcsMpd.LiteGenericItem
                    {
                        Id = ngi.DoorId,
                        Name = ngi.Name
                    });
                }
                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered AccessProfiles: {resp.LiteGenericItems.Count} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task.WaitAll(getTotalTask, getGenericItemsTask);

            return resp;
        }

        private IControllerConfigService _controllerConfigService;
        /// <summary>
        /// Created on first use, after MEF has filled the beacon manager and repository factory it
        /// is built from, and reused for the life of this handler.
        /// </summary>
        private IControllerConfigService ControllerConfigService
        {
            get
            {
                if (_controllerConfigService == null)
                {
                    _controllerConfigService = new ControllerConfigService(_beaconCommunicationManager, _dataRepositoryFactory);
                }

                return _controllerConfigService;
            }
        }

        /// <summary>
        /// Lists controllers waiting to be set up, merging ones found by beacon with ones already
        /// recorded as pending. The merged list is sorted by host and paged in memory. Beacon
        /// entries have IsBeaconing set and carry no ControllerGuid, while recorded entries carry
        /// their guid. The total is the size of the whole merged list.
        /// </summary>
        protected override Models.AcsMpd.GetAllLitePendingControllersResponse GetAllLitePendingControllersCommand(string comCode, Models.AcsMpd.GetAllLitePendingControllersCommand galpcc)
        {
            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageControllers);

            var resp = new Models.AcsMpd.GetAllLitePendingControllersResponse();
            resp.Command = galpcc;

            var beaconList = ControllerConfigService.GetPendingBeaconInfos().Select(x => new Models.AcsMpd.PendingController
                {
                    Host = x.Address,
                    Port = x.Port,
                    MacAddress = x.MACAddress ?? "",
                    IsBeaconing = true
                }).ToList();
            
            var pendingList = ControllerConfigService.GetPendingControllers().Select(x => new Models.AcsMpd.PendingController
                {
                    Host = x.Host,
                    Port = x.Port,
                    MacAddress = x.MACAddress ?? "",
                    IsBeaconing = false,
                    ControllerGuid = x.ControllerGuid.ToString()
                }).ToList();

            // Both sources are materialized and sorted before the tasks start, so the count and
            // the page come from the same snapshot.
            var allControllers = beaconList.Concat(pendingList).OrderBy(x => x.Host).ToList();

            List<Guid> orgGuids = activeOA.Organizations.Select(x => x.OrganizationGuid).ToList();

            Task getTotalTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Pending Controllers Total"));

                int total = allControllers.Count();
                resp.FilteredTotal = total;

                this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered Users Total: {total} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task getControllersTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Controllers"));

                var controllers = allControllers.Skip(galpcc.Skip).Take(galpcc.Take).ToList();

                foreach (var cont in controllers)
                {
                    try
                    {
                        resp.PendingControllers.Add(cont);
                    }
                    catch (Exception e)
                    {
                        this.Log(new LogEntry(LoggingEventType.Fatal, "Failed to get pending controllers for mobile device", e));
                    }
                }

                this.Log(new LogEntry(LoggingEventType.Debug, $"Pending Controllers: {resp.PendingControllers.Count} in {(DateTime.Now - start).TotalMilliseconds} ms"));
            });

            Task.WaitAll(getTotalTask, getControllersTask);

            return resp;
        }

        /// <summary>
        /// Orders controllers by name and, when a name filter is given, keeps only names that
        /// contain it, ignoring case. Example: filter "Door" keeps "Front door" and "DOOR 2". Both
        /// tasks in GetAllLiteControllersCommand apply this, so total and page use the same
        /// criteria.
        /// </summary>
        private IQueryable<Controller> ModifyQueryWithCommand(IQueryable<Controller> queryable, Models.AcsMpd.GetAllLiteControllersCommand galcc)
        {
            if (!string.IsNullOrEmpty(galcc.NameFilter))
            {
                queryable = queryable.OrderBy(x => x.Name).Where(x => x.Name.ToLower().Contains(galcc.NameFilter.ToLower()));
            }
            else
            {
                queryable = queryable.OrderBy(x => x.Name);
            }

            return queryable;
        }

        /// <summary>
        /// Lists bound controllers with their live state, after the ManageControllers claim check.
        /// The total and the page run in parallel, and each task opens and disposes its own
        /// queryable, so the two concurrent queries do not share one.
        /// </summary>
        protected override Models.AcsMpd.GetAllLiteControllersResponse GetAllLiteControllersCommand(string comCode, Models.AcsMpd.GetAllLiteControllersCommand galcc)
        {
            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageControllers);

            Models.AcsMpd.GetAllLiteControllersResponse resp = new Models.AcsMpd.GetAllLiteControllersResponse();
            resp.Command = galcc;

            List<Guid> orgGuids = activeOA.Organizations.Select(x => x.OrganizationGuid).ToList();

            Task getTotalTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Controllers Total"));

                using (var dq = ControllerConfigService.GetControllersDisposableQueryable())
                {
                    var queryable = this.ModifyQueryWithCommand(dq.Queryable, galcc);

                    int total = queryable.Count();
                    resp.FilteredTotal = total;

                    this.Log(new LogEntry(LoggingEventType.Debug, $"Filtered Controllers Total: {total} in {(DateTime.Now - start).TotalMilliseconds} ms"));
                }
            });

            Task getControllersTask = Task.Run(() =>
            {
                DateTime start = DateTime.Now;
                this.Log(new LogEntry(LoggingEventType.Debug, "Getting Filtered Controllers"));

                using (var dq = ControllerConfigService.GetControllersDisposableQueryable())
                {
                    var controllers = this.ModifyQueryWithCommand(dq.Queryable, galcc)
                        .Skip(galcc.Skip).Take(galcc.Take).ToList();

                    foreach (var cont in controllers)
                    {
                        try
                        {

                            // State is fetched per controller from ControllerConfigService. A
                            // failure drops only that controller from the page. The certificate
                            // fingerprint is sent as a hex string.
                            resp.LiteControllers.Add(new Models.AcsMpd.LiteController
                            {
                                ControllerGuid = cont.ControllerGuid.ToString(),
                                ControllerState = ControllerConfigService.GetControllerState(cont.ControllerGuid),
                                Name = cont.Name,
                                Fingerprint = SerializationHelper.ToHexString(cont.Fingerprint)
                            });
                        }
                        catch (Exception e)
                        {
                            this.Log(new LogEntry(LoggingEventType.Fatal, "Failed to get controllers for mobile device", e));
                        }
                    }

                    this.Log(new LogEntry(LoggingEventType.Debug, $"Controllers: {resp.LiteControllers.Count} in {(DateTime.Now - start).TotalMilliseconds} ms"));
                }
            });

            Task.WaitAll(getTotalTask, getControllersTask);

            return resp;
        }

        /// <summary>
        /// After the ManageControllers claim check, passes the address to
        /// ControllerConfigService.IdentifyController and returns its result as Success.
        /// </summary>
        protected override Models.AcsMpd.IdentifyControllerResponse IdentifyControllerCommand(string comCode, Models.AcsMpd.IdentifyControllerCommand icc)
        {
            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageControllers);

            Models.AcsMpd.IdentifyControllerResponse resp = new Models.AcsMpd.IdentifyControllerResponse();
            resp.Command = icc;

            resp.Success = ControllerConfigService.IdentifyController(icc.Address);

            return resp;
        }

        /// <summary>
        /// After the ManageControllers claim check, passes the address to
        /// ControllerConfigService.AllowControllerResponse and returns its result as Success.
        /// </summary>
        protected override Models.AcsMpd.AllowControllerRespResponse AllowControllerRespCommand(string comCode, Models.AcsMpd.AllowControllerRespCommand acrc)
        {
            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageControllers);

            Models.AcsMpd.AllowControllerRespResponse resp = new Models.AcsMpd.AllowControllerRespResponse();
            resp.Command = acrc;

            resp.Success = ControllerConfigService.AllowControllerResponse(acrc.Address);

            return resp;
        }

        /// <summary>
        /// Binds a pending controller under the given name. Guid.Parse throws FormatException for a
        /// malformed guid, and that is not caught here.
        /// </summary>
        protected override Models.AcsMpd.BindControllerResponse BindControllerCommand(string comCode, Models.AcsMpd.BindControllerCommand bcc)
        {
            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageControllers);

            Models.AcsMpd.BindControllerResponse resp = new Models.AcsMpd.BindControllerResponse();
            resp.Command = bcc;

            resp.Success = ControllerConfigService.BindController(Guid.Parse(bcc.ControllerGuid), bcc.Name);

            return resp;
        }

        /// <summary>
        /// Replaces an existing controller with a new one. Both guids go through Guid.Parse, so
        /// either being malformed throws before the service is called.
        /// </summary>
        protected override Models.AcsMpd.ReassignControllerResponse ReassignControllerCommand(string comCode, Models.AcsMpd.ReassignControllerCommand rcc)
        {
            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageControllers);

            Models.AcsMpd.ReassignControllerResponse resp = new Models.AcsMpd.ReassignControllerResponse();
            resp.Command = rcc;

            resp.Success = ControllerConfigService.ReassignController(Guid.Parse(rcc.NewControllerGuid), Guid.Parse(rcc.ExistingControllerGuid));

            return resp;
        }

        /// <summary>
        /// Produces a server-signed time and nonce that a device can hand to a controller. Current
        /// UTC Unix seconds as a uint are followed by the device's nonce bytes, for example 4 bytes
        /// of time plus a 16-byte nonce give 20 bytes. These are signed with the private key of the
        /// controller certificate using Cryptography.CreateSignature256. The claim check runs after
        /// the response object is created but before any signing.
        /// </summary>
        protected override Models.AcsMpd.GetControllerAcsAuthInfoResponse GetControllerAcsAuthInfoCommand(string comCode, Models.AcsMpd.GetControllerAcsAuthInfoCommand gcaaic)
        {
            Models.AcsMpd.GetControllerAcsAuthInfoResponse resp = new Models.AcsMpd.GetControllerAcsAuthInfoResponse();

            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.MpdClaims.ManageControllers);

            var timeTag = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            ByteString nonce = gcaaic.Nonce;

            var toSignBytes = PrimConverters.UInt32Type.GetBytes(timeTag)
                .Concat(nonce)
                .ToArray();

            var cert = CertificateManager.GetServerCertificate(ServerCommuncationManager.CONTROLLER_CERTIFICATE_NAME);
            // The cast requires the certificate's key to be RSACryptoServiceProvider-backed, and
            // ExportParameters(true) requires it to be exportable; otherwise these lines throw.
            var privateKey = (System.Security.Cryptography.RSACryptoServiceProvider) cert.PrivateKey;
            System.Security.Cryptography.RSAParameters privateKeyParams = privateKey.ExportParameters(true);
            
            var signature = Cryptography.CreateSignature256(toSignBytes, privateKeyParams);

            resp.Command = gcaaic;
            resp.ControllerAcsAuthInfo = new Models.AcsMpd.ControllerAcsAuthInfo();
            // The exact signed bytes are returned next to the signature, so the receiver can check
            // the signature against them and read the time tag.
            resp.ControllerAcsAuthInfo.AuthTimeAndNonce = ByteString.CopyFrom(toSignBytes);
            resp.ControllerAcsAuthInfo.AuthTimeSignature = ByteString.CopyFrom(signature);

            this.Log("Signature: " + SerializationHelper.ToHexString(signature));

            return resp;
        }


        /// <summary>
        /// Maps each remote door action to the claim it requires. An unknown action gives null,
        /// which makes RemoteDoorCommand refuse before any claim check.
        /// </summary>
        private System.Security.Claims.Claim GetRequiredClaimForRdc(Models.AcsMpd.RemoteDoorCommand rdc)
        {
            switch (rdc.Action)
            {
                 case Models.AcsMpd.RemoteDoorCommandAction.QuickUnlock:
                    return SytaroClaimTypes.CommandActionClaims.QuickUnlockAllow;

                 case Models.AcsMpd.RemoteDoorCommandAction.Toggle:
                    return SytaroClaimTypes.CommandActionClaims.ToggleAllow;

                 case Models.AcsMpd.RemoteDoorCommandAction.Lockdown:
                    return SytaroClaimTypes.CommandActionClaims.LockdownAllow;

                 case Models.AcsMpd.RemoteDoorCommandAction.CancelLockdown:
                    return SytaroClaimTypes.CommandActionClaims.CancelLockdownAllow;

                 case Models.AcsMpd.RemoteDoorCommandAction.GetLockInfo:
                    return SytaroClaimTypes.CommandActionClaims.DoorRemoteLockInfoAllow;

                 case Models.AcsMpd.RemoteDoorCommandAction.RemoteLockConfigure:
                    return SytaroClaimTypes.CommandActionClaims.DoorRemoteLockConfigureAllow;

                 case Models.AcsMpd.RemoteDoorCommandAction.ResetReaderCommunications:
                    return SytaroClaimTypes.CommandActionClaims.ResetReaderCommsAllow;

                 case Models.AcsMpd.RemoteDoorCommandAction.BatchRemoteCommands:
                    return SytaroClaimTypes.CommandActionClaims.BatchRemoteCommandsAllow;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Sends the door message matching the action, tagged with the request's MessageUuid so its
        /// progress can be polled. Here the uuid is parsed from a string, and Guid.Parse throws on
        /// a malformed value. Reader communication reset and batch commands match a case but send
        /// no message here.
        /// </summary>
        private void SendRemoteDoorCommand(ISourceContext sourceContext, Models.AcsMpd.RemoteDoorCommand rdc)
        {
            Guid messageGuid = Guid.Parse(rdc.MessageUuid);

            switch (rdc.Action)
            {
                case Models.AcsMpd.RemoteDoorCommandAction.QuickUnlock:
                    _doorManager.SendUnlockDoorMessage(sourceContext, rdc.DoorId, messageGuid);
                    break;

                case Models.AcsMpd.RemoteDoorCommandAction.Toggle:
                    _doorManager.SendToggleDoorMessage(sourceContext, rdc.DoorId, messageGuid);
                    break;

                case Models.AcsMpd.RemoteDoorCommandAction.Lockdown:
                    _doorManager.SendLockdownDoorMessage(sourceContext, rdc.DoorId, messageGuid);
                    break;

                case Models.AcsMpd.RemoteDoorCommandAction.CancelLockdown:
                    _doorManager.SendCancelLockdownDoorMessage(sourceContext, rdc.DoorId, messageGuid);
                    break;

                case Models.AcsMpd.RemoteDoorCommandAction.GetLockInfo:
                    _doorManager.SendRequestLockInfoUpdateMessage(sourceContext, rdc.DoorId, messageGuid);
                    break;

                case Models.AcsMpd.RemoteDoorCommandAction.RemoteLockConfigure:
                    _doorManager.SendRemoteUpdateDoorMessage(sourceContext, rdc.DoorId, messageGuid);
                    break;

                case Models.AcsMpd.RemoteDoorCommandAction.ResetReaderCommunications:
                    break;

                case Models.AcsMpd.RemoteDoorCommandAction.BatchRemoteCommands:
                    break;
            }
        }

        /// <summary>
        /// Requires both the ClientMobileEnable claim and the action's own claim. It then sends the
        /// command with the operator as the sending SystemOperator context. Success means the
        /// message was handed to DoorManager; the device polls GetRemoteDoorCommandStatusCommand
        /// with the same MessageUuid for the outcome.
        /// </summary>
        protected override Models.AcsMpd.RemoteDoorResponse RemoteDoorCommand(string comCode, Models.AcsMpd.RemoteDoorCommand rdc)
        {
            Claim requiredClaimForRdc = GetRequiredClaimForRdc(rdc);
            if (requiredClaimForRdc == null)
            {
                return new Models.AcsMpd.RemoteDoorResponse { Success = false };
            }

            OperatorAccess activeOA = AssertClaims(comCode, SytaroClaimTypes.CommandActionClaims.ClientMobileEnable, requiredClaimForRdc);

            ISourceContext sourceContext = new SourceContext
            {
                Id = activeOA.OperatorUser.Id,
                Name = activeOA.OperatorUser.UserName,
                ContextType = Core.Context.ContextType.SystemOperator
            };

            SendRemoteDoorCommand(sourceContext, rdc);

            return new Models.AcsMpd.RemoteDoorResponse { Success = true };
        }

        /// <summary>
        /// Returns the latest tracked status for a remote command's uuid, or LmsUnknown when none
        /// is tracked. The server status is cast by number to the protobuf enum, so the two must
        /// keep matching values.
        /// </summary>
        protected override Models.AcsMpd.GetRemoteDoorCommandStatusResponse GetRemoteDoorCommandStatusCommand(string comCode, Models.AcsMpd.GetRemoteDoorCommandStatusCommand rdcsc)
        {
            AssertClaims(comCode, SytaroClaimTypes.CommandActionClaims.ClientMobileEnable);

            Guid messageGuid = Guid.Parse(rdcsc.MessageUuid);

            Models.AcsMpd.LockMessageStatusEnum mpdLockMessageStatusEnum = Models.AcsMpd.LockMessageStatusEnum.LmsUnknown;

            LockMessageTrackerItem lockMessageTrackerItem = _doorStateService.GetLatestLockMessageTrackerItemsForUuid(messageGuid);
            if (lockMessageTrackerItem != null)
            {
                mpdLockMessageStatusEnum = (Models.AcsMpd.LockMessageStatusEnum)lockMessageTrackerItem.LockMessageStatus;
            }

            return new Models.AcsMpd.GetRemoteDoorCommandStatusResponse
            {
                RemoteDoorCommandStatus = new Models.AcsMpd.RemoteDoorCommandStatus
                {
                    MessageUuid = rdcsc.MessageUuid,
                    LockMessageStatus = mpdLockMessageStatusEnum
                }
            };
        }

        /// <summary>
        /// Returns the lock state and Mues of the first state notification for the door, both cast
        /// by number. When the door has no notification, both stay LsUnknown.
        /// </summary>
        protected override Models.AcsMpd.GetDoorStateResponse GetDoorStateCommand(string comCode, Models.AcsMpd.GetDoorStateCommand gdsc)
        {
            AssertClaims(comCode, SytaroClaimTypes.CommandActionClaims.ClientMobileEnable);

            DoorStateNotification doorState = _doorStateService.GetDoorStateNotifications().Where(x => x.DoorId == gdsc.DoorId).FirstOrDefault();

            Models.AcsMpd.MpdLockState mpdLockState = Models.AcsMpd.MpdLockState.LsUnknown;
            Models.AcsMpd.MpdLockState mpdMues = Models.AcsMpd.MpdLockState.LsUnknown;
            if (doorState != null)
            {
                mpdLockState = (Models.AcsMpd.MpdLockState)doorState.LockState;
                mpdMues = (Models.AcsMpd.MpdLockState)doorState.Mues;
            }

            return new Models.AcsMpd.GetDoorStateResponse
            {
                DoorStateNotification = new Models.AcsMpd.MpdDoorStateNotification
                {
                    DoorId = gdsc.DoorId,
                    LockState = mpdLockState,
                    Mues = mpdMues
                }
            };
        }

        /// <summary>
        /// Reports whether the door is currently in DoorManager's set of connectable online doors.
        /// Only the ClientMobileEnable claim is checked.
        /// </summary>
        protected override Models.AcsMpd.GetDoorIsConnectableResponse GetDoorIsConnectableCommand(string comCode, Models.AcsMpd.GetDoorIsConnectableCommand gdicc)
        {
            AssertClaims(comCode, SytaroClaimTypes.CommandActionClaims.ClientMobileEnable);

            return new Models.AcsMpd.GetDoorIsConnectableResponse
            {
                IsCurrentlyConnectable = _doorManager.GetConnectableOnlineDoorIds().Contains(gdicc.DoorId)
            };
        }
    }
}

/*
 * Serves credential operations over WCF. It reads, creates and updates credentials, assigns access
 * profiles and door or door-group privileges, and builds privilege lists and access audits for
 * credentials, users, doors and door groups. Most operations fetch a repository from the
 * MEF-imported factories on each call and run inside ExecuteFaultHandledOperation, with claim
 * checks declared as attributes or, for a credential save, chosen in code between create and
 * update. Most credential saves go through UpdateCredentialInternal, which normalises fields and
 * raises blocklist events by comparing the stored and new Blacklist flags; access profile changes
 * and card wipes are announced through the same CredentialEventManager. Privilege reads for a
 * credential can return a single emergency exit privilege instead of the real set, and they are
 * retried on deadlock with exponential backoff.
 */
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Entities.Util;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.Security.Permissions;
using System.ServiceModel;
using System.Threading;
using System.Transactions;
using Sytaro.Core.Helpers;
using Sytaro.Business.Events;
using Sytaro.Business.Managers.Util;
using LinqKit;
using LinqKit.Core;
using Sytaro.Communication.MibeVik;
using IPrivilegeItem = Sytaro.Business.Entities.IPrivilegeItem;
using AccessProfile = Sytaro.Business.Entities.AccessProfile;
using PrivilegeItem = Sytaro.Business.Entities.PrivilegeItem;
using DoorGroup = Sytaro.Business.Entities.DoorGroup;
using EntityConverter = Sytaro.Business.Entities.Util.EntityConverter;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Per-call instancing means a fresh CredentialManager, with fresh field initialisers and a
    /// fresh throttler subscription, for every service operation.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    [Export(typeof(ICredentialService))]
    public class CredentialManager : ManagerBase, ICredentialService
    {
        /// <summary>
        /// Holds the process-wide CredentialEventThrottler singleton. Both constructors subscribe
        /// this instance's handler to its CredentialEventsBatch event and Dispose removes it, so an
        /// instance that is never disposed stays referenced by the singleton through that delegate.
        /// </summary>
        private readonly Sytaro.Business.Managers.Util.CredentialEventThrottler _eventThrottler;
        /// <summary>
        /// Fetched from the DataEventManagerController registry for Credential and cast to the
        /// concrete CredentialEventManager, because the blocklist, access-profile and wipe
        /// notifications below are called on that type; if the registry returned another type, the
        /// cast would throw while the instance is being constructed.
        /// </summary>
        Sytaro.Business.Events.CredentialEventManager credentialEventManager = (Sytaro.Business.Events.CredentialEventManager)Sytaro.Core.Events.DataEventManagerController.GetDataEventManager<Sytaro.Business.Entities.Credential>();

        /// <summary>
        /// Used by MEF composition: the repository factories, organization service, external info
        /// manager and emergency flag arrive through the [Import] fields rather than through this
        /// constructor.
        /// </summary>
        public CredentialManager() : base()
        {
            _eventThrottler = CredentialEventThrottler.Instance;
            _eventThrottler.CredentialEventsBatch += OnCredentialEventsBatch;
        }

        private void OnCredentialEventsBatch(List<int> credentialIds)
        {
        }

        /// <summary>
        /// Takes the two repository factories directly instead of through MEF; the organization
        /// service, external info manager and emergency flag are not set here, so methods that use
        /// them rely on those members being filled some other way.
        /// </summary>
        public CredentialManager(IRemovableDataRepositoryFactory repositoryFactory, IDataRepositoryFactory dataRepositoryFactory)
        {
            _removableDataRepositoryFactory = repositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
            _eventThrottler = CredentialEventThrottler.Instance;
            _eventThrottler.CredentialEventsBatch += OnCredentialEventsBatch;
        }

        [Import]
        IRemovableDataRepositoryFactory _removableDataRepositoryFactory;

        [Import]
        IDataRepositoryFactory _dataRepositoryFactory;

        [Import]
        private IOrganizationService _organizationManager;

        /// <summary>
        /// Imported by contract name from the configuration loader; when true, GetAllPrivilegesCore
        /// checks the credential for an emergency responder access profile before reading its real
        /// privileges.
        /// </summary>
        [Import("SytaroConfigurationLoader.EnableEmergencyResponseMacro")]
        public bool EnableEmergencyResponseMacro;

        [Import]
        private ExternalInfoManager _externalInfoManager;

        /// <summary>
        /// Unsubscribes from the shared throttler; without this call the instance's handler stays
        /// attached to the singleton's CredentialEventsBatch event.
        /// </summary>
        public void Dispose()
        {
            _eventThrottler.CredentialEventsBatch -= OnCredentialEventsBatch;
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<CredentialDTO> GetUserCredentials(int userId)
        {
            // Maps each stored credential to a CredentialDTO through ConvertCredential, which also
            // clamps dates later than 2099 on the entity itself before copying them.
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                IEnumerable<Credential> userCredentials = (credentialRepo).GetUserCredentials(userId);

                var retValue = new List<CredentialDTO>();
                foreach (var c in userCredentials)
                {
                    retValue.Add(ConvertCredential(c));
                }

                return retValue;
            });
        }

        /// <summary>
        /// Same lookup and mapping as GetUserCredentials, but this method carries no
        /// ClaimPermission attribute.
        /// </summary>
        public IEnumerable<CredentialDTO> GetUserCredentialsInternal(int userId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                IEnumerable<Credential> userCredentials = (credentialRepo).GetUserCredentials(userId);

                var retValue = new List<CredentialDTO>();
                foreach (var c in userCredentials)
                {
                    retValue.Add(ConvertCredential(c));
                }

                return retValue;
            });
        }

        /// <summary>
        /// Returns the repository's entities as they are, with no DTO conversion or date clamping.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<Credential> GetUserCredentialByName(int userId, string name)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                return (credentialRepo).GetUserCredentialByName(userId, name);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public Credential GetCredential(int credentialId)
        {
            // Reads the whole external credential list first and filters it by id in memory; a
            // match is attached to the stored credential, otherwise the ExternalCredential value
            // loaded by the repository is kept.
            return ExecuteFaultHandledOperation(() =>
            {
                //try to get first external credential
                var externalCredential = _externalInfoManager.GetExternalCredentials().Where(x => x.CredentialId == credentialId).ToList().FirstOrDefault();
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                var credential = (credentialRepo).Get(credentialId);
                if (externalCredential != null)
                    credential.ExternalCredential = externalCredential;
                return credential;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public Credential GetCredentialByExternalId(string externalId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                // Returns null straight away when no credential has this external id, so the
                // external credential list is only read for a credential that was found.
                var cred = (credentialRepo).GetCredentialByExternalId(externalId);
                if (cred == null)
                    return null;

                var externalCredential = _externalInfoManager.GetExternalCredentials().Where(x => x.CredentialId == cred.CredentialId).ToList().FirstOrDefault();
                if (externalCredential != null)
                    cred.ExternalCredential = externalCredential;

                return cred;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                // Lookup by the card's crypto id bytes; AssignCryptoCredentialId uses the same
                // call to refuse a card already held by another credential.
                return (credentialRepo).GetCredentialByCryptoCredentialId(cryptoCredentialId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                return credentialRepo.GetCredentialByCryptoExternallyPrintedNumber(cryptoExternallyPrintedNumber);
            });
        }

        /// <summary>
        /// Runs in a transaction scope with no claim check of its own. UpdateCredential adds the
        /// create or update check, and batch operations such as SetBlacklistOnUserCredentials reach
        /// this method through UpdateCredential.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        public Credential UpdateCredentialInternal(Sytaro.Business.Entities.Credential credential)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                Sytaro.Business.Entities.Credential newOrUpdatedCredential = null;

                // An unset card-written date (DateTime.MinValue) is replaced with the Unix epoch
                // in UTC before saving, so the stored value is 1970-01-01 rather than year 1.
                if (credential.CardLastWrittenDate == DateTime.MinValue)
                {
                    credential.CardLastWrittenDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                }

                //If the external id is not set, assign it
                if (String.IsNullOrWhiteSpace(credential.ExternalId))
                {
                    credential.ExternalId = System.Guid.NewGuid().ToString();
                }

                //Make sure new external id is unique.
                var existingCredentialWithSameExternalId = (credentialRepo).GetCredentialByExternalId(credential.ExternalId);
                // A clash only counts when the credential found is a different one, so re-saving a
                // credential with its own external id keeps that id; on a clash an underscore and
                // a random hex string from HexGenerator are appended to the existing value.
                if (existingCredentialWithSameExternalId != null && existingCredentialWithSameExternalId.CredentialId != credential.CredentialId)
                {
                    credential.ExternalId = credential.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
                }

                // Defaults to false so that a new credential saved with Blacklist set counts as a
                // change from false to true and raises the blocklisted event.
                bool oldBlocklistStatus = false;
                // CredentialId 0 marks a new credential: it is added, and the configured default
                // access profile, when nonzero, is assigned to it.
                if (credential.CredentialId == 0)
                {
                    credential.HasChanges = true;
                    //new credential
                    newOrUpdatedCredential = (credentialRepo).Add(credential);

                    // Assign default access profile to new credential
                    if (Entities.App.Configuration.DefaultAccessProfile != 0)
                    {
                        // AssignAccessProfile needs the id produced by Add, so it has to run after
                        // the insert; it opens its own fault-handled operation and raises
                        // CredentialAssignedAccessProfileAsync for the new credential.
                        AssignAccessProfile(newOrUpdatedCredential.CredentialId, Entities.App.Configuration.DefaultAccessProfile);
                    }
                }
                else
                {
                    // The stored row is read before Update to capture its previous Blacklist flag;
                    // if no row is found, the previous flag stays false.
                    var oldCredential = (credentialRepo).Get(credential.CredentialId);
                    if (oldCredential != null)
                    {
                        oldBlocklistStatus = oldCredential.Blacklist;
                    }
                    credential.HasChanges = true;
                    // EF mapping exception workaround: if we leave the user a clean run - A new user is created with each save.
                    credential.User = null;
                    //existing credential
                    newOrUpdatedCredential = (credentialRepo).Update(credential);
                }

                // Fires only when the flag changes: false to true raises the blocklisted event,
                // true to false raises the unblocklisted one, and an unchanged flag raises
                // nothing. For example, an existing credential stored with Blacklist true and
                // saved again with true sends no event.
                if (oldBlocklistStatus == false && newOrUpdatedCredential.Blacklist || oldBlocklistStatus == true && newOrUpdatedCredential.Blacklist == false)
                {
                    if (newOrUpdatedCredential.Blacklist)
                    {
                        credentialEventManager.CredentialBlocklistedAsync(newOrUpdatedCredential.CredentialId);

                    }
                    else
                    {
                        credentialEventManager.CredentialUnblocklistedAsync(newOrUpdatedCredential.CredentialId);
                    }
                }


                this.Log("Updated Credential");

                return newOrUpdatedCredential;
            });
        }

        [OperationBehavior(TransactionScopeRequired = true)]
        public Credential UpdateCredential(Sytaro.Business.Entities.Credential credential)
        {
            // The claim checked depends on whether the credential is new: id 0 needs "create" and
            // any other id needs "update". The check runs before anything is saved.
            if (credential.CredentialId == 0)
            {
                ClaimPermission.CheckAccess("credentials", "create");
            }
            else
            {
                ClaimPermission.CheckAccess("credentials", "update");
            }

            return UpdateCredentialInternal(credential);
            
        }

        /// <summary>
        /// Changes only the revalidation date, through SilentUpdate rather than Update, and raises
        /// none of the blocklist events that UpdateCredentialInternal raises.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        public void UpdateCredentialRevalidationDate(int credentialId, DateTime newRevalidationDate)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var credential = (credentialRepo).Get(credentialId);
                credential.RevalidationDate = newRevalidationDate;
                (credentialRepo).SilentUpdate(credential);
            });
        }

        /// <summary>
        /// Marks a credential as changed or unchanged and lets the caller choose between
        /// SilentUpdate and Update; a missing credential is logged as an error instead of being
        /// thrown.
        /// </summary>
        public void SetCredentialHasChanges(int credentialId, bool hasChanges, bool useSilentUpdate)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var credential = (credentialRepo).Get(credentialId);
                if (credential != null)
                {
                    credential.HasChanges = hasChanges;
                    if (useSilentUpdate)
                        (credentialRepo).SilentUpdate(credential);
                    else
                        (credentialRepo).Update(credential);
                }
                else
                {
                    this.Log(new LogEntry(LoggingEventType.Error, String.Format("Cannot set 'has changes' field on credential. Credential id {0} is null", credentialId)));
                }
            });


        }


        /// <summary>
        /// Sets every credential of the user to the given flag, skipping those already at it. Each
        /// change goes through UpdateCredential, so it needs the update claim again and raises one
        /// blocklist event per changed credential. For example, three credentials flagged true,
        /// false and false with blacklist true give two saves and two blocklisted events.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void SetBlacklistOnUserCredentials(int userId, bool blacklist)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                var existingCredentials = (credentialRepo).GetUserCredentials(userId);


                foreach (var credential in existingCredentials)
                {
                    if (credential.Blacklist != blacklist)
                    {
                        credential.Blacklist = blacklist;
                        UpdateCredential(credential);
                    }
                }
            });
        }

        /// <summary>
        /// Hands deletion to the removable repository's Remove by id and raises no credential
        /// event.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "delete")]
        public void RemoveCredential(int credentialId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                (credentialRepo).Remove(credentialId);
            });
        }

        /// <summary>
        /// Fills OrganizationName from the organization name cache. An unmatched guid gives a
        /// default KeyValuePair whose Value is null, so that profile keeps whatever name it already
        /// had.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "read")]
        public IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var oganizationNameCache = _organizationManager.GetOrgNameCache();

                var retVal = credentialRepo.GetAssignedAccessProfiles(credentialId);

                foreach (var accessProfile  in retVal)
                {
                    KeyValuePair<Guid, string> name = oganizationNameCache.Where(x => x.Key == accessProfile.OrganizationGuid).FirstOrDefault();
                    if (name.Value != null)
                        accessProfile.OrganizationName = name.Value;
                }
                return retVal;
            });

        }

        /// <summary>
        /// The repository change and the access-profile event happen in the same call;
        /// UpdateCredentialInternal uses this method for the default profile of a new credential.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void AssignAccessProfile(int credentialId, int accessProfileId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                credentialRepo.AssignAccessProfile(credentialId, accessProfileId);
                credentialEventManager.CredentialAssignedAccessProfileAsync(credentialId);
            });
        }

        /// <summary>
        /// Mirrors AssignAccessProfile and raises the deleted-access-profile event for the
        /// credential after the repository removes the link.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void RemoveAccessProfile(int credentialId, int accessProfileId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                credentialRepo.RemoveAccessProfile(credentialId, accessProfileId);
                credentialEventManager.CredentialDeletedAccessProfileAsync(credentialId);
            });

        }

        /// <summary>
        /// The includeChildren flag is passed to the repository unchanged.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivileges(int credentialId, bool includeChildren)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                return credentialRepo.GetAssignedCredentialDoorPrivileges(credentialId, includeChildren);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivileges(int credentialId, bool includeChildren)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                return credentialRepo.GetAssignedCredentialDoorGroupPrivileges(credentialId, includeChildren);
            });
        }

        /// <summary>
        /// Collects the credential's own door and door-group privileges, door items first, each
        /// converted to IPrivilegeItem; access profile privileges are not included.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<IPrivilegeItem> GetDirectPrivileges(int credentialId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var privilegeItems = new List<Sytaro.Business.Entities.IPrivilegeItem>();

                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var doorPrivileges = credentialRepo.GetAssignedCredentialDoorPrivileges(credentialId, true);
                var doorGroupPrivileges = credentialRepo.GetAssignedCredentialDoorGroupPrivileges(credentialId, true);

                privilegeItems.AddRange(doorPrivileges.Select(x => x.ConvertToPrivilegeItem()));
                privilegeItems.AddRange(doorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem()));

                return privilegeItems;
            });
        }

        /// <summary>
        /// Flattens direct privileges to door ids. It takes door privileges whose door is not
        /// deleted, plus every non-deleted door inside each privileged door group, and then removes
        /// duplicates. For example, a door privilege on door 4 and a group holding doors 4 and 9
        /// give 4 and 9.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<int> GetDirectPrivilegeDoorIds(int credentialId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var privilegeDoorIds = new List<int>();
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var doorPrivileges = credentialRepo.GetAssignedCredentialDoorPrivileges(credentialId, true);
                var doorGroupPrivileges = credentialRepo.GetAssignedCredentialDoorGroupPrivileges(credentialId, true);

                privilegeDoorIds.AddRange(doorPrivileges.Where(x => x.Door.DeleteFlag == false).Select(x => x.DoorId));
                privilegeDoorIds.AddRange(doorGroupPrivileges.SelectMany(x => x.DoorGroup.AssignedDoors.Where(y => y.DeleteFlag == false).Select(y => y.DoorId)));
                privilegeDoorIds = privilegeDoorIds.Distinct().ToList();
                return privilegeDoorIds;
            });
        }

        /// <summary>
        /// Not an external service
        /// </summary>
        public IEnumerable<Credential> GetAllInferredCredentialsForDoor(int doorId)
        {
            // Builds a union of the credentials that reach the door directly, through access
            // profiles, and through any door group holding the door. List.Contains decides
            // duplicates, so the result depends on the entity's equality.
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

            var retVal = new List<Credential>();
            var creds = credentialRepo.GetCredentialsForDoor(doorId);
            retVal.AddRange(creds);
            var credsWithDoorFromGroupViaAccessProfiles = credentialRepo.GetCredentialsForDoorFromAccessProfiles(doorId);
            foreach (var c in credsWithDoorFromGroupViaAccessProfiles)
            {
                if (!retVal.Contains(c))
                    retVal.Add(c);
            }

            var doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();

            var doorGroups = doorRepo.GetAssignedDoorGroups(doorId);
            var doorGroupIds = doorGroups.Select(x => x.DoorGroupId).ToList();
            // The group query is skipped when the door belongs to no group.
            if (doorGroupIds.Any())
            {
                var credsWithDoorGroup = credentialRepo.GetCredentialsForDoorGroups(doorGroupIds);
                foreach (var c in credsWithDoorGroup)
                {
                    if (!retVal.Contains(c))
                        retVal.Add(c);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns privilege items, not credentials: the door's own direct privileges followed by
        /// the direct privileges on every group that contains the door, with one repository query
        /// per group.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<IPrivilegeItem> GetDirectPrivilegesForDoor(int doorId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var privilegeItems = new List<Sytaro.Business.Entities.IPrivilegeItem>();

                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var doorPrivileges = credentialRepo.GetAssignedCredentialDoorPrivilegesByDoor(doorId);
                privilegeItems.AddRange(doorPrivileges.Select(x => x.ConvertToPrivilegeItem()));

                var doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
                var doorGroups = doorRepo.GetAssignedDoorGroups(doorId);
                foreach (var doorGroup in doorGroups)
                {
                    var doorGroupPrivileges = credentialRepo.GetAssignedCredentialDoorGroupPrivilegesByDoorGroup(doorGroup.DoorGroupId);
                    privilegeItems.AddRange(doorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem()));
                }

                return privilegeItems;
            });
        }

        /// <summary>
        /// Combines fault handling with deadlock retry. Each retry reruns GetAllPrivilegesCore from
        /// the start with a new context, so partial results of a failed attempt are discarded.
        /// </summary>
        public IEnumerable<IPrivilegeItem> GetAllPrivilegesInternal(int credentialId)
        {
            return ExecuteFaultHandledOperation(() =>
                RetryWithBackoff(() => GetAllPrivilegesCore(credentialId), maxRetries: 3)
            );
        }
        /// <summary>
        /// The read claim sits on this public entry point; GetAllPrivilegesInternal does the same
        /// work without it.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<IPrivilegeItem> GetAllPrivileges(int credentialId)
        {
            return GetAllPrivilegesInternal(credentialId);
        }
        /// <summary>
        /// Builds the full privilege list of a credential using one CommonModelContext shared by
        /// all repository calls. The order is direct door, direct door group, access profile door
        /// and access profile door group privileges, and duplicates are not removed.
        /// </summary>
        private IEnumerable<IPrivilegeItem> GetAllPrivilegesCore(int credentialId)
        {
                var privilegeItems = new List<Sytaro.Business.Entities.IPrivilegeItem>();
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

            // The context is disposed when the method returns, so every repository result is
            // converted into privilege items inside this block.
            using (var context = new CommonModelContext())
            {
                // With the emergency macro enabled, an emergency responder credential gets only
                // the single item built below, and the rest of the method is skipped.
                if (EnableEmergencyResponseMacro)
                {
                    var havePersmittedCredential = credentialRepo.CheckForEmergencyResponderAccessProfile(context, credentialId);
                    if (havePersmittedCredential)
                    {
                        // only privilege they need is to exit the building, default to a schedule that has pass through so the event above the door qualifies
                        privilegeItems.Add(new Business.Entities.PrivilegeItem { PrivilegeId = 0, ItemType = PrivilegeItemType.DoorGroup, TimeScheduleId = 1, PassThrough = true });
                        return privilegeItems;
                    }
                }

                var credDoorPrivileges = new List<IPrivilegeItem>();
                var doorPrivileges = credentialRepo.GetAssignedCredentialDoorPrivileges(context, credentialId, true);
                var doorGroupPrivileges = credentialRepo.GetAssignedCredentialDoorGroupPrivileges(context, credentialId, true);

                credDoorPrivileges.AddRange(doorPrivileges.Select(x => x.ConvertToPrivilegeItem()));
                credDoorPrivileges.AddRange(doorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem()));

                privilegeItems.AddRange(credDoorPrivileges);

                var profileDoorPrivileges = credentialRepo.GetDoorPrivilegesForAllAssignedAccessProfiles(context, credentialId);
                var profileDoorGroupPrivileges = credentialRepo.GetDoorGroupPrivilegesForAllAssignedAccessProfiles(context, credentialId);

                privilegeItems.AddRange(profileDoorPrivileges.Select(x => x.ConvertToPrivilegeItem()));
                privilegeItems.AddRange(profileDoorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem()));

                return privilegeItems;

            }

        }
        /// <summary>
        /// Retry operation with exponential backoff for deadlocks
        /// </summary>
        private T RetryWithBackoff<T>(Func<T> operation, int maxRetries = 3)
        {
            // Starts at attempt 0 and catches only deadlock errors while attempts remain; any
            // other exception reaches the caller at once. With maxRetries 3, waits of about 100,
            // 200 and 400 ms follow the first three deadlocks, and a deadlock on the fourth
            // attempt is not caught.
            var random = new Random();
            int attempt = 0;

            while (attempt <= maxRetries)
            {
                try
                {
                    return operation();
                }
                catch (Exception ex) when (IsDeadlockException(ex) && attempt < maxRetries)
                {
                    // For example, attempt 2 gives 2^2 × 100 = 400 plus Random.Next(0, 50), so the
                    // wait is 400 to 449 ms.
                    var waitTime = (int)(Math.Pow(2, attempt) * 100) + random.Next(0, 50);

                    this.Log(new LogEntry(LoggingEventType.Warning,
                        $"Deadlock detected on attempt {attempt + 1}/{maxRetries + 1}, retrying in {waitTime}ms", ex));

                    // Thread.Sleep blocks the service thread for the whole wait.
                    Thread.Sleep(waitTime);
                    attempt++;
                }
            }

            return operation();
        }
        /// <summary>
        /// Matches on the message text of the exception and its direct inner exception only, and
        /// String.Contains is case-sensitive, so a message worded "Deadlock" or a deadlock nested
        /// two levels deep is not retried.
        /// </summary>
        private bool IsDeadlockException(Exception ex)
        {
            return ex.Message.Contains("deadlock") || 
                   ex.Message.Contains("was deadlocked on lock resources") ||
                   ex.InnerException?.Message?.Contains("deadlock") == true ||
                   ex.InnerException?.Message?.Contains("was deadlocked on lock resources") == true;
        }

        /// <summary>
        /// Gathers every privilege item that reaches a door: the direct ones from
        /// GetDirectPrivilegesForDoor, then access profile door-group privileges, then access
        /// profile door privileges. Duplicates are kept.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<IPrivilegeItem> GetAllPrivilegesForDoor(int doorId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var privilegeItems = new List<Sytaro.Business.Entities.IPrivilegeItem>();

                var directPrivilegeItems = GetDirectPrivilegesForDoor(doorId);

                privilegeItems.AddRange(directPrivilegeItems);

                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var profileDoorGroupPrivileges = credentialRepo.GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoor(doorId);
                privilegeItems.AddRange(profileDoorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem()));

                var profileDoorPrivileges = credentialRepo.GetDoorPrivilegesForAllAssignedAccessProfilesByDoor(doorId);
                privilegeItems.AddRange(profileDoorPrivileges.Select(x => x.ConvertToPrivilegeItem()));

                return privilegeItems;
            });
        }

        /// <summary>
        /// Demands both the credentials and doors read claims. For example, direct ids 3 and 5, a
        /// profile door privilege on 5 and a profile group with doors 5 and 7 give 3, 5 and 7 after
        /// Distinct.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        [ClaimPermission(SecurityAction.Demand, Resource = "doors", Operation = "read")]
        public IEnumerable<int> GetAllPrivilegeDoorIds(int credentialId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var privilegeDoorIds = new List<int>();

                var directPrivilegeDoorIds = GetDirectPrivilegeDoorIds(credentialId);
                privilegeDoorIds.AddRange(directPrivilegeDoorIds);

                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var profileDoorPrivileges = credentialRepo.GetDoorPrivilegesForAllAssignedAccessProfiles(credentialId);
                var profileDoorGroupPrivileges = credentialRepo.GetDoorGroupPrivilegesForAllAssignedAccessProfiles(credentialId);

                privilegeDoorIds.AddRange(profileDoorPrivileges.Where(x => x.Door.DeleteFlag == false).Select(x => x.DoorId));
                // The profiles' door group privileges come without the groups' doors; those are
                // read per group.
                var doorGroupRepo = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                privilegeDoorIds.AddRange(profileDoorGroupPrivileges.SelectMany(x => doorGroupRepo.GetAssignedDoors(x.DoorGroupId).Where(y => y.DeleteFlag == false).Select(y => y.DoorId)));

                privilegeDoorIds = privilegeDoorIds.Distinct().ToList();
                return privilegeDoorIds;
            });
        }

        /// <summary>
        /// Moves only Active credentials to Deactivated, leaving other states untouched, and saves
        /// each one through UpdateCredential.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void DeactivateAllUserCredentials(int userId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                var credentials = credentialRepo.GetUserCredentials(userId);


                foreach (var credential in credentials)
                {
                    if (credential.CredentialStatus == CredentialStatus.Active)
                    {
                        credential.CredentialStatus = CredentialStatus.Deactivated;
                        UpdateCredential(credential);
                    }
                }
            });
        }

        /// <summary>
        /// The reverse of DeactivateAllUserCredentials: only Deactivated credentials go back to
        /// Active, and other states are left untouched.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void ReactivateAllUserCredentials(int userId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                var credentials = credentialRepo.GetUserCredentials(userId);


                foreach (var credential in credentials)
                {
                    if (credential.CredentialStatus == CredentialStatus.Deactivated)
                    {
                        credential.CredentialStatus = CredentialStatus.Active;
                        UpdateCredential(credential);
                    }
                }
            });
        }

        /// <summary>
        /// Id 0 means insert and any other id updates the existing privilege; it uses the plain
        /// data repository factory rather than the removable one.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public CredentialDoorPrivilege UpdateCredentialDoorPrivilege(CredentialDoorPrivilege doorPrivilage)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var cdp = _dataRepositoryFactory.GetRepository<ICredentialDoorPrivilegeRepository>();
                Sytaro.Business.Entities.CredentialDoorPrivilege retVal = null;

                if (doorPrivilage.CredentialDoorPrivilegeId == 0)
                {
                    retVal = cdp.Add(doorPrivilage);
                }
                else
                {

                    retVal = cdp.Update(doorPrivilage);

                }


                return retVal;
            });
        }

        /// <summary>
        /// Uses the same add-or-update rule as UpdateCredentialDoorPrivilege, for door-group
        /// privileges.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public CredentialDoorGroupPrivilege UpdateCredentialDoorGroupPrivilege(CredentialDoorGroupPrivilege doorGroupPrivilage)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var cgr = _dataRepositoryFactory.GetRepository<ICredentialDoorGroupPrivilegeRepository>();
                Sytaro.Business.Entities.CredentialDoorGroupPrivilege retVal = null;

                if (doorGroupPrivilage.CredentialDoorGroupPrivilegeId == 0)
                {
                    retVal = cgr.Add(doorGroupPrivilage);
                }
                else
                {
                    retVal = cgr.Update(doorGroupPrivilage);

                }

                return retVal;
            });
        }

        /// <summary>
        /// Loads the privilege by id and passes it to Delete; it runs outside
        /// ExecuteFaultHandledOperation, so repository exceptions reach the caller as thrown.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void RemoveDoorGroupPrivilege(int privilegeId)
        {
            var cgr = _dataRepositoryFactory.GetRepository<ICredentialDoorGroupPrivilegeRepository>();
            var privilage = cgr.Get(privilegeId);
            cgr.Delete(privilage);
        }

        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void RemoveDoorPrivilege(int privilegeId)
        {
            var cdp = _dataRepositoryFactory.GetRepository<ICredentialDoorPrivilegeRepository>();
            var privilage = cdp.Get(privilegeId);
            cdp.Delete(privilage);
        }


        /// <summary>
        /// Produces one audit row per credential per source: direct door, direct group, profile
        /// door and profile group. A credential that reaches the door in several ways appears once
        /// for each, tagged with how.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<CredentialAccessAuditDTO> GetAllCredentialsForDoor(int doorId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

            var retVal = new List<CredentialAccessAuditDTO>();

            // doorGroupIds is a deferred Select and is enumerated again by each group query that
            // uses it.
            var doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
            var doorGroups = doorRepo.GetAssignedDoorGroups(doorId);
            var doorGroupIds = doorGroups.Select(x => x.DoorGroupId);

            retVal.AddRange(credentialRepo.GetCredentialsForDoor(doorId).Select(x => ConvertCredential(x, PrivilegeItemType.Door, PrivilegeType.Direct)));
            retVal.AddRange(credentialRepo.GetCredentialsForDoorGroups(doorGroupIds).Select(x => ConvertCredential(x, PrivilegeItemType.DoorGroup, PrivilegeType.Direct)));
            retVal.AddRange(credentialRepo.GetCredentialsForDoorFromAccessProfiles(doorId).Select(x => ConvertCredential(x, PrivilegeItemType.Door, PrivilegeType.AccessProfile)));
            retVal.AddRange(credentialRepo.GetCredentialsForDoorGroupsFromAccessProfiles(doorGroupIds).Select(x => ConvertCredential(x, PrivilegeItemType.DoorGroup, PrivilegeType.AccessProfile)));

            return retVal;
        }

        /// <summary>
        /// Keeps only credentials that are not deleted, are blacklisted, have revalidation and
        /// expiration dates still after the current UTC time and have a crypto credential id, then
        /// returns the distinct ids across the four sources.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<Int32> GetAllActiveBlacklistedCredentialIdsForDoor(int doorId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

            var retVal = new List<int>();
             
            var doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
            var doorGroups = doorRepo.GetAssignedDoorGroups(doorId);
            var doorGroupIds = doorGroups.Select(x => x.DoorGroupId);

            var creds = credentialRepo.GetCredentialsForDoor(doorId).Where(x => !x.DeleteFlag && x.Blacklist && x.RevalidationDate > DateTime.UtcNow && x.ExpirationDate > DateTime.UtcNow && x.CryptoCredentialId != null).Select(x => x.CredentialId);            
            retVal.AddRange(creds);

            var credsForGroup = credentialRepo.GetCredentialsForDoorGroups(doorGroupIds).Where(x => !x.DeleteFlag && x.Blacklist && x.RevalidationDate > DateTime.UtcNow && x.ExpirationDate > DateTime.UtcNow && x.CryptoCredentialId != null).Select(x => x.CredentialId);
            retVal.AddRange(credsForGroup);

            var credsFromAccessProfiles = credentialRepo.GetCredentialsForDoorFromAccessProfiles(doorId).Where(x => !x.DeleteFlag && x.Blacklist && x.RevalidationDate > DateTime.UtcNow && x.ExpirationDate > DateTime.UtcNow && x.CryptoCredentialId != null).Select(x => x.CredentialId);
            retVal.AddRange(credsFromAccessProfiles);

            var credGroupsFromAccessProfile = credentialRepo.GetCredentialsForDoorGroupsFromAccessProfiles(doorGroupIds).Where(x => !x.DeleteFlag && x.Blacklist && x.RevalidationDate > DateTime.UtcNow && x.ExpirationDate > DateTime.UtcNow && x.CryptoCredentialId != null).Select(x => x.CredentialId);
            retVal.AddRange(credGroupsFromAccessProfile);

            return retVal.Distinct();
        }


        /// <summary>
        /// For a single group only the direct and access profile door-group sources apply;
        /// door-level privileges are not looked at.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<CredentialAccessAuditDTO> GetAllCredentialsForDoorGroup(int doorGroupId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

            var retVal = new List<CredentialAccessAuditDTO>();

            var doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
            var doorGroups = new List<int>{ doorGroupId };

            retVal.AddRange(credentialRepo.GetCredentialsForDoorGroups(doorGroups).Select(x => ConvertCredential(x, PrivilegeItemType.DoorGroup, PrivilegeType.Direct)));
            retVal.AddRange(credentialRepo.GetCredentialsForDoorGroupsFromAccessProfiles(doorGroups).Select(x => ConvertCredential(x, PrivilegeItemType.DoorGroup, PrivilegeType.AccessProfile)));

            return retVal;
        }

        /// <summary>
        /// Expands every credential of the user into one row per reachable door. It loads each
        /// credential's graph and then the doors or groups one at a time, so the number of queries
        /// grows with the number of privileges.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<DoorAccessAuditDTO> GetAllDoorAccessForUser(int userId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

            var doorRepo = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
            var doorGroupRepo = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();

            var retVal = new List<DoorAccessAuditDTO>();
            var userCredentials = credentialRepo.GetUserCredentials(userId);
            
            foreach (var c in userCredentials)
            {
                var credWithPrivileges = credentialRepo.GetCredentialGraph(c.CredentialId);

                foreach (var cdp in credWithPrivileges.AssignedCredentialDoorPrivileges)
                {
                    // Lazy loading additional levels
                    var door = cdp.Door ?? doorRepo.Get(cdp.DoorId);

                    var doorAccessAudit = BuildDoorAccessAuditDTO(credWithPrivileges, door, null, null, PrivilegeItemType.Door, PrivilegeType.Direct);
                    retVal.Add(doorAccessAudit);
                }

                foreach (var cdgp in credWithPrivileges.AssignedCredentialDoorGroupPrivileges)
                {
                    // Lazy loading additional levels
                    var doorGroup = doorGroupRepo.GetDoorGroupIncludingDoors(cdgp.DoorGroupId);

                    // A group privilege yields a row for every door in the group as loaded by
                    // GetDoorGroupIncludingDoors.
                    foreach (var door in doorGroup.AssignedDoors)
                    {
                        var doorAccessAudit = BuildDoorAccessAuditDTO(credWithPrivileges, door, doorGroup, null, PrivilegeItemType.DoorGroup, PrivilegeType.Direct);
                        retVal.Add(doorAccessAudit);
                    }
                }

                // Profile privileges carry their profile so that each row can show the profile's
                // id and name.
                foreach (var accessProfile in credWithPrivileges.AssignedAccessProfiles)
                {
                    foreach (var accessProfileDoorPriv in accessProfile.DoorsPrivileges)
                    {
                        // Lazy loading additional levels
                        var door = doorRepo.Get(accessProfileDoorPriv.DoorId);

                        var doorAccessAudit = BuildDoorAccessAuditDTO(credWithPrivileges, door, null, accessProfile, PrivilegeItemType.Door, PrivilegeType.AccessProfile);
                        retVal.Add(doorAccessAudit);
                    }

                    foreach (var accessProfileDoorGroupPriv in accessProfile.DoorGroupPrivileges)
                    {
                        // Lazy loading additional levels
                        var doorGroup = doorGroupRepo.GetDoorGroupIncludingDoors(accessProfileDoorGroupPriv.DoorGroupId);

                        foreach (var door in doorGroup.AssignedDoors)
                        {
                            var doorAccessAudit = BuildDoorAccessAuditDTO(credWithPrivileges, door, doorGroup, accessProfile, PrivilegeItemType.DoorGroup, PrivilegeType.AccessProfile);
                            retVal.Add(doorAccessAudit);
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// A null group gives id 0 and an empty name, and a null profile gives id 0 and a null
        /// name; door is dereferenced, so it must not be null.
        /// </summary>
        private DoorAccessAuditDTO BuildDoorAccessAuditDTO(Credential credential, Door door, DoorGroup doorGroup, AccessProfile accessProfile, PrivilegeItemType privilegeItemType, PrivilegeType privilegeType)
        {
            DoorAccessAuditDTO retVal = new DoorAccessAuditDTO
            {
                CredentialId = credential.CredentialId,
                CredentialName = credential.Name,
                CredentialEncodedId = credential.EncodedId,
                UserId = credential.UserId,

                DoorGroupId = doorGroup?.DoorGroupId ?? 0,
                DoorGroupName = doorGroup?.DoorGroupName ?? "",

                DoorId = door.DoorId,
                DoorName = door.Name,

                PrivilegeItemType = privilegeItemType,
                PrivilegeType = privilegeType,

                AccessProfileId = accessProfile?.AccessProfileId ?? 0,
                AccessProfileName = accessProfile?.Name,
            };

            return retVal;
        }

        /// <summary>
        /// Same as GetCredential, without the claim demand.
        /// </summary>
        public Credential GetCredentialInternal(int credentialId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                //try to get first external credential
                var externalCredential = _externalInfoManager.GetExternalCredentials().Where(x => x.CredentialId == credentialId).ToList().FirstOrDefault();
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                var credential = (credentialRepo).Get(credentialId);
                if (externalCredential != null)
                    credential.ExternalCredential = externalCredential;
                return credential;
            });
        }
        /// <summary>
        /// Loads the credential graph and gives each assigned access profile a CombinedPrivileges
        /// list with its door-group privileges first and then its door privileges. A profile with
        /// neither gets an empty list, so none of these profiles is left with null there.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public Credential GetCredentialGraph(int credentialId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            var retVal = credentialRepo.GetCredentialGraph(credentialId);
            foreach (var accessProfile in retVal.AssignedAccessProfiles)
            {
                var combinedPrivileges = new List<Sytaro.Business.Entities.IPrivilegeItem>();
                var activeGroupPrivileges = accessProfile.DoorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem());
                var activeDoorPrivileges = accessProfile.DoorsPrivileges.Select(x => x.ConvertToPrivilegeItem());

                if (activeGroupPrivileges.Any())
                {
                    foreach (var g in activeGroupPrivileges)
                        combinedPrivileges.Add(g);
                }
                if (activeDoorPrivileges.Any())
                {
                    foreach (var d in activeDoorPrivileges)
                        combinedPrivileges.Add(d);
                }

                if (combinedPrivileges.Any())
                    accessProfile.CombinedPrivileges = new List<IPrivilegeItem>(combinedPrivileges);
                else
                    accessProfile.CombinedPrivileges = new List<IPrivilegeItem>();
            }
            return retVal;
        }

        /// <summary>
        /// Builds an audit row for a credential; the user name fields fall back to empty strings
        /// when User is not loaded.
        /// </summary>
        private CredentialAccessAuditDTO ConvertCredential(Credential credential, PrivilegeItemType privilegeItemType, PrivilegeType privilegeType)
        {
            var credentialAccessAudit = new CredentialAccessAuditDTO
            {
                CredentialId = credential.CredentialId,
                CredentialName = credential.Name,
                CredentialEncodedId = credential.EncodedId,
                UserId = credential.UserId,
                UserFirstName = credential.User != null ? credential.User.FirstName : string.Empty,
                UserLastName = credential.User != null ? credential.User.LastName : string.Empty,
                UserName = credential.User != null ? credential.User.UserName : string.Empty,
                PrivilegeItemType = privilegeItemType,
                PrivilegeType = privilegeType
            };

            return credentialAccessAudit;
        }

        /// <summary>
        /// Clamps any expiration, activation or revalidation date after 2100-01-01 00:00 to year
        /// 2099 with the same month and day, and changes the entity itself. For example, 2150-06-30
        /// 14:00 becomes 2099-06-30 00:00 with an unspecified kind, while 2100-01-01 00:00 exactly
        /// is left as it is.
        /// </summary>
        private CredentialDTO ConvertCredential(Credential credential)
        {
            if (credential.ExpirationDate.CompareTo(new DateTime(2100, 1, 1)) > 0)
            {
                credential.ExpirationDate = new DateTime(2099, credential.ExpirationDate.Month, credential.ExpirationDate.Day);
            }

            if (credential.ActivationDate.CompareTo(new DateTime(2100, 1, 1)) > 0)
            {
                credential.ActivationDate = new DateTime(2099, credential.ActivationDate.Month, credential.ActivationDate.Day);
            }

            if (credential.RevalidationDate.CompareTo(new DateTime(2100, 1, 1)) > 0)
            {
                credential.RevalidationDate = new DateTime(2099, credential.RevalidationDate.Month, credential.RevalidationDate.Day);
            }

            var retVal = new CredentialDTO
            {
                CredentialId = credential.CredentialId,
                Name = credential.Name,
                CryptoExternallyPrintedNumberString = credential.CryptoExternallyPrintedNumber != null && credential.CryptoExternallyPrintedNumber.Length > 0 ? Sytaro.Communication.Common.SerializationHelper.ByteArrayToHexString(credential.CryptoExternallyPrintedNumber) : string.Empty,
                CryptoCredentialId = credential.CryptoCredentialId,
                CryptoExternallyPrintedNumber = credential.CryptoExternallyPrintedNumber,
                CredentialStatus = credential.CredentialStatus,
                Blacklist = credential.Blacklist,
                EnableMobileCredential = credential.EnableMobileCredential,
                ExpirationDate = credential.ExpirationDate,
                ActivationDate = credential.ActivationDate,
                RevalidationDate = credential.RevalidationDate,
                CreatedDate = credential.CreatedDateTime,
                ModifiedDate = credential.ModifiedDateTime,
                UserFirstName = credential.User != null ? credential.User.FirstName : string.Empty,
                UserLastName = credential.User != null ? credential.User.LastName : string.Empty,
                UserName = credential.User != null ? credential.User.UserName : string.Empty,
                Email = credential.User != null ? credential.User.Email : string.Empty,
                Blocked = credential.User != null ? credential.User.Blocked : false,
                MobileCredential = credential.User != null ? credential.EnableMobileCredential : false,
                UserId = credential.UserId,
                ExternalId = credential.ExternalId,
                ParentUserOrganizationGuid = credential.User.OrganizationGuid,
                ParentUserOrganizationName = credential.User.Organization != null ? credential.User.Organization.Name : "",
                ParentUserShareWithChildrenOrgs = credential.User.ShareWithChildrenOrgs
            };

            return retVal;
        }

        /// <summary>
        /// PrivilegeId 0 decides between new and existing, and ItemType picks the repository; an
        /// item type other than Door or DoorGroup saves nothing and returns null.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public IPrivilegeItem SavePrivilege(IPrivilegeItem privilege)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var cdp = _dataRepositoryFactory.GetRepository<ICredentialDoorPrivilegeRepository>();
                var cgp = _dataRepositoryFactory.GetRepository<ICredentialDoorGroupPrivilegeRepository>();
                IPrivilegeItem retVal = null;

                if (privilege.PrivilegeId == 0)
                {
                    if (privilege.ItemType == PrivilegeItemType.Door)
                    {
                        var doorPrivilege = privilege.ConvertToCredentialDoorPrivilege();
                        retVal = cdp.Add(doorPrivilege);
                    }
                    else if (privilege.ItemType == PrivilegeItemType.DoorGroup)
                    {
                        var doorGroupPrivilege = privilege.ConvertToCredentialDoorGroupPrivilege();
                        retVal = cgp.Add(doorGroupPrivilege);
                    }
                }
                else
                {
                    if (privilege.ItemType == PrivilegeItemType.Door)
                    {
                        var doorPrivilege = privilege.ConvertToCredentialDoorPrivilege();
                        retVal = cdp.Update(doorPrivilege);
                    }
                    else if (privilege.ItemType == PrivilegeItemType.DoorGroup)
                    {
                        var doorGroupPrivilege = privilege.ConvertToCredentialDoorGroupPrivilege();
                        retVal = cgp.Update(doorGroupPrivilege);
                    }
                }

                return retVal;
            });
        }

        /// <summary>
        /// Records the written privileges for the credential through a fresh
        /// WrittenPrivilegeManager; unlike the wipe below, it raises no credential event.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void CredentialWrittenToCard(int credentialId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var wpManager = new WrittenPrivilegeManager();
                wpManager.AddWrittenPrivilegesForCredential(credentialId);
            });
        }

        /// <summary>
        /// Clears the written privileges first and then raises the wiped event for the credential.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void CredentialWipedFromCard(int credentialId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var wpManager = new WrittenPrivilegeManager();
                wpManager.ClearWrittenPrivilegesForCredential(credentialId);

                credentialEventManager.CredentialWipedAsync(credentialId);
            });
        }

        /// <summary>
        /// Returns the repository's full Get result, without the organization filtering that
        /// GetAllCredentials applies.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<Credential> GetCredentials()
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            return (credentialRepo).Get();
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<Credential> GetPendingCredentials()
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            return credentialRepo.GetPendingCredentials();
        }

        /// <summary>
        /// This lookup and the next one carry no claim demand.
        /// </summary>
        public IEnumerable<int> GetCredentialIdsWithAssignedTimeSchedule(int timeScheduleId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            return credentialRepo.GetCredentialIdsWithAssignedTimeSchedule(timeScheduleId);
        }

        public IEnumerable<int> GetCredentialIdsWithAssignedAccessProfile(int accessProfileId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            return (credentialRepo).GetCredentialIdsWithAssignedAccessProfile(accessProfileId);
        }

        /// <summary>
        /// Gives the credential the crypto ids read from its card; a crypto credential id another
        /// credential has already is refused.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public Credential AssignCryptoCredentialId(int credentialId, byte[] cryptoCredentialId, byte[] cryptoExternallyPrintedNumber)
        {
            // A missing credential is reported as a FaultException carrying NotFoundException, so
            // a WCF client receives a typed fault. A crypto id held by another credential throws
            // InvalidOperationException naming that credential, while assigning a card again to
            // its current credential passes the check.
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
                var credential = credentialRepo.Get(credentialId);
                if (credential == null)
                {
                    var notFoundException = new Core.Exceptions.NotFoundException(String.Format("A credential with an ID of {0} was not found", credentialId));
                    throw new FaultException<Core.Exceptions.NotFoundException>(notFoundException, notFoundException.Message);
                }

                var existing = credentialRepo.GetCredentialByCryptoCredentialId(cryptoCredentialId);
                if (existing != null && existing.CredentialId != credentialId)
                {
                    throw new InvalidOperationException($"The card is already assigned to credential {existing.Name}.");
                }

                credential.CryptoCredentialId = cryptoCredentialId;
                credential.CryptoExternallyPrintedNumber = cryptoExternallyPrintedNumber;
                // Saving through UpdateCredential adds its update claim check and its blocklist
                // event logic on top of this method's own claim.
                return UpdateCredential(credential);
            });
        }

        /// <summary>
        /// Sets Blacklist and saves straight through the repository, bypassing
        /// UpdateCredentialInternal, so no blocklisted event is raised and no external id handling
        /// runs; a missing credential returns null.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public Credential BlacklistCredential(int credentialId)
        {
            var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            var credential = (credentialRepo).Get(credentialId);
            if (credential != null)
            {
                credential.Blacklist = true;
                return (credentialRepo).Update(credential);
            }
            return null;
        }

        /// <summary>
        /// Keeps a credential when its user's organization guid is among those in the caller's
        /// users-read claim, or when the user shares with child organizations.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<CredentialDTO> GetAllCredentials()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var credentialRepo = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();

                var credentials = credentialRepo.GetCredentialsWithUser();
                var retVal = new List<CredentialDTO>();
                var principle = ClaimsPrincipal.Current.Claims;
                Claim claim = principle.Where(x => x.Type == "http://sytaro.com/module/users/read").FirstOrDefault();
                var orgGuids = ClaimHelper.GetOrganizationGuids(claim);
                var oganizationNameCache = _organizationManager.GetOrgNameCache();

                foreach (var c in credentials)
                {
                    CredentialDTO credDto = ConvertCredential(c);

                    // The filter reads the DTO's fields, so every credential is converted before
                    // it is checked, including those then dropped.
                    if (orgGuids.Contains(credDto.ParentUserOrganizationGuid) || credDto.ParentUserShareWithChildrenOrgs)
                    {
                        retVal.Add(credDto);
                    }
                }


                return retVal;
            });

        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<CredentialDTO> GetCredentialsUsingFilters(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // GetFullCredentialsUsingFilters returns an already materialised list, so the
                // conversion here runs no further query against that context.
                var credentials = GetFullCredentialsUsingFilters(filterGroup);
                var converted = credentials.Select(c => ConvertCredential(c));
                return converted.ToList();
            });
        }


        /// <summary>
        /// Parses the filter group into an expression and applies it only to credentials whose own
        /// row and user are not deleted, loading each user together with its credential.
        /// </summary>
        private IEnumerable<Credential> GetFullCredentialsUsingFilters(AdvancedFilterGroup<CredentialSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                using (var context = new CommonModelContext())
                {
                    var where = GenericPropertyHelper.ParseFilter<Credential, CredentialSearchableProperties>(
                        filterGroup);

                    // AsExpandable from LinqKit lets the parsed predicate be expanded before
                    // Entity Framework translates it; Include(User) loads the user so
                    // ConvertCredential can read it after the context is gone.
                    var query = context.Credentials
                        .Include(c => c.User)
                        .AsExpandable() 
                        .Where(c => c.DeleteFlag == false && c.User.DeleteFlag == false)
                        .Where(where);

                    // ToList runs the query before the using block disposes the context;
                    // enumerating the query itself after disposal would throw.
                    return query.ToList();
                }
            });
        }

        /// <summary>
        /// Passes the request on as an event through the external info manager and logs it; the
        /// return value is always true and says nothing about how the event was handled.
        /// </summary>
        public bool SetAdminForSwitchTechCredential(int credentialId, bool enable)
        {
            _externalInfoManager.RaiseSwitchTechCredentialEvent(credentialId, enable);
            this.Log(new LogEntry(LoggingEventType.Information, String.Format("Set Admin for Switch Tech Credential called for credential id : {0} | Enable : {1}", credentialId, enable)));
            return true;
        }
    }
}

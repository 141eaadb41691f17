/*
 * Reads and changes credential records and the door access attached to them through an Entity
 * Framework CommonModelContext. Most public operations come in pairs: one opens its own context,
 * calls the other and disposes it, while the other works on a context the caller supplies so
 * several calls can share one unit of work. Removal is soft: Remove marks the row deleted and
 * deactivated, saves, then passes the entity to the event manager from
 * GetRemovableDataEventManager. Some reads filter on DeleteFlag and others do not. Door access
 * comes from privileges a credential holds directly and from those inherited through assigned
 * access profiles, each for doors and door groups, with batch variants keyed by credential id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Core.Events;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Repositories
{
    /// <summary>
    /// Exported to MEF under ICredentialRepository with a shared creation policy, so a container
    /// gives one instance to every importer. The only field is the imported flag, and every method
    /// either opens its own context or uses the one it is given, so no per-call state lives on the
    /// instance.
    /// </summary>
    [Export(typeof(ICredentialRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CredentialRepository : RemovableDataRepositoryEventBase<Credential, CommonModelContext>, ICredentialRepository
    {
        /// <summary>
        /// Runs before MEF fills the imported field, so EnableEmergencyResponseMacro still holds
        /// its default false here. The console line marks each construction, which under the shared
        /// policy happens once per container.
        /// </summary>
        public CredentialRepository()
        {
            Console.WriteLine("CredentialRepository");
        }

        /// <summary>
        /// Filled by MEF after construction from the export with this contract name. While it is
        /// false, CheckForEmergencyResponderAccessProfile returns false without querying.
        /// </summary>
        [Import("SytaroConfigurationLoader.EnableEmergencyResponseMacro")]
        public bool EnableEmergencyResponseMacro;

        /// <summary>
        /// Adds to the context's Credentials set and returns what DbSet.Add returns; nothing is
        /// written until the caller saves the context.
        /// </summary>
        protected override Credential AddEntity(CommonModelContext entityContext, Credential entity)
        {
            return entityContext.Credentials.Add(entity);
        }

        /// <summary>
        /// Returns every credential, soft-deleted ones included, and materializes them while the
        /// context is still open; the Select is an identity projection.
        /// </summary>
        protected override IEnumerable<Credential> GetEntities(CommonModelContext entityContext)
        {
            IQueryable<Credential> collection = entityContext.Credentials.Select(e => e);
            return collection.ToList();
        }

        /// <summary>
        /// Returns an unexecuted query bound to the given context, so the caller must enumerate it
        /// before that context is disposed.
        /// </summary>
        protected override IEnumerable<Credential> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.Credentials.Where(e => e.DeleteFlag == true);
        }

        /// <summary>
        /// Unlike GetEntities, the async path keeps only rows with DeleteFlag false. The list is
        /// built from the awaited query before control returns to the caller.
        /// </summary>
        protected override async Task<IEnumerable<Credential>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.Credentials.Where(e => e.DeleteFlag == false).ToListAsync(); 
        }

        /// <summary>
        /// ToList runs inside the using block so the rows are loaded before the context is
        /// disposed. The inner overload returns a deferred query, and enumerating it after disposal
        /// would reach a closed context.
        /// </summary>
        public IEnumerable<Credential> GetAllCredentials()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAllCredentials(entityContext).ToList();
            }
        }

        /// <summary>
        /// Deferred query over all credentials, deleted or not. Nothing reaches the database until
        /// the caller enumerates it on a live context.
        /// </summary>
        public IEnumerable<Credential> GetAllCredentials(CommonModelContext entityContext)
        {
            return entityContext.Credentials
                .Select(e => e);
        }

        public IEnumerable<Credential> GetAllCredentialsForControllerProcessing()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                // ToList here is redundant with the inner ToList but keeps the materialization
                // inside the using block.
                return GetAllCredentialsForControllerProcessing(entityContext).ToList();
            }
        }

        /// <summary>
        /// Keeps every active credential plus soft-deleted ones modified within the last three
        /// months, so recent removals are still returned alongside active credentials.
        /// </summary>
        public IEnumerable<Credential> GetAllCredentialsForControllerProcessing(CommonModelContext entityContext)
        {
            // The cut-off is computed from UTC now. The comparison only lines up if
            // ModifiedDateTime is recorded in UTC.
            var deletedFallOffDate = DateTime.UtcNow.AddMonths(-3);
            return entityContext.Credentials
                .Where(e => e.DeleteFlag == false || (e.DeleteFlag == true && e.ModifiedDateTime >= deletedFallOffDate))
                .ToList();
        }

        public void RemoveAllUserCredentials(int userId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                RemoveAllUserCredentials(entityContext, userId);
            }
        }

        /// <summary>
        /// The passed context is used only to find matching rows. Each match goes through
        /// Remove(int), which opens a context of its own, saves and raises the removal event, so
        /// credentials are committed and announced one at a time rather than in a single save.
        /// </summary>
        public void RemoveAllUserCredentials(CommonModelContext entityContext, int userId)
        {
            IQueryable<Credential> credentials = entityContext.Credentials.Where(x => x.UserId == userId);
            foreach (Credential credential in credentials)
            {
                Remove(credential.CredentialId);
            }
        }

        /// <summary>
        /// Opens a short-lived context for the soft delete and disposes it after Remove(context,
        /// id) returns.
        /// </summary>
        public override void Remove(int id)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                Remove(entityContext, id);
            }
        }

        // Mono maps an interface that this class lists again to the first Remove(int) of the
        // hierarchy when this class overrides a later one, so the interface is pointed here.
        void IRemovableDataRepository<Credential>.Remove(int id) => Remove(id);

        /// <summary>
        /// Soft delete: the row stays and is marked deleted and deactivated. Saving comes before
        /// the event, so listeners are told only after the change is persisted.
        /// </summary>
        public void Remove(CommonModelContext entityContext, int id)
        {
            Credential entity = GetEntity(entityContext, id);
            entity.DeleteFlag = true;
            entity.CredentialStatus = CredentialStatus.Deactivated; // This is to set the credential status in the local embedded server, cloud server has its own similar lines

            entityContext.SaveChanges();

            var eventManager = GetRemovableDataEventManager();
            // The null-conditional call skips notification when no event manager is available; the
            // soft delete has already been saved either way.
            eventManager?.EntityRemovedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
        }

        /// <summary>
        /// Returns the first row whose CredentialId matches, or null when none does.
        /// </summary>
        protected override Credential GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.Credentials.Where(e => e.CredentialId == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns the stored credential that shares the passed entity's CredentialId, or null if
        /// there is none. The passed entity's other values are not read here.
        /// </summary>
        protected override Credential UpdateEntity(CommonModelContext entityContext, Credential entity)
        {
            IQueryable<Credential> result = entityContext.Credentials.Where(e => e.CredentialId == entity.CredentialId);
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Returning directly works because the inner overload has already materialized the list
        /// before this context is disposed.
        /// </summary>
        public IEnumerable<Credential> GetUserCredentials(int userId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetUserCredentials(entityContext, userId);
            }
        }

        /// <summary>
        /// Eager-loads User and the user's Organization so they stay readable after the outer
        /// overload disposes its context. Both the credential and its user must be undeleted.
        /// </summary>
        public IEnumerable<Credential> GetUserCredentials(CommonModelContext entityContext, int userId)
        {
            return entityContext.Credentials
                .Include(e => e.User)
                .Include(e => e.User.Organization)
                .Where(c => c.UserId == userId && c.DeleteFlag == false && c.User.DeleteFlag == false).ToList();
        }

        public IEnumerable<Credential> GetUserCredentialByName(int userId, string name)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetUserCredentialByName(entityContext, userId, name);
            }
        }

        /// <summary>
        /// The name must match exactly through string.Compare, which the provider turns into a
        /// database comparison, so case handling follows the database's rules. Unlike
        /// GetUserCredentials, nothing is eager-loaded.
        /// </summary>
        public IEnumerable<Credential> GetUserCredentialByName(CommonModelContext entityContext, int userId, string name)
        {
            return entityContext.Credentials
                .Where(c => c.UserId == userId && c.DeleteFlag == false && c.User.DeleteFlag == false &&
                            string.Compare(c.Name, name) == 0).ToList();

        }

        public Credential GetCredentialByCryptoCredentialId(byte[] cryptoCredentialId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCredentialByCryptoCredentialId(entityContext, cryptoCredentialId);
            }
        }

        /// <summary>
        /// The byte array is compared inside the database as a binary value, not by reference as it
        /// would be in memory. Soft-deleted credentials can match here, unlike the externally
        /// printed number lookup below.
        /// </summary>
        public Credential GetCredentialByCryptoCredentialId(CommonModelContext entityContext, byte[] cryptoCredentialId)
        {
            return entityContext.Credentials
                .Where(c => c.CryptoCredentialId == cryptoCredentialId)
                .FirstOrDefault();
        }

        /// <summary>
        /// Soft-deleted rows are not excluded. When several credentials share the external id,
        /// ordering by ModifiedDateTime descending makes the most recently modified one win.
        /// </summary>
        public Credential GetCredentialByExternalId(string externalId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return entityContext.Credentials
                    .Where(c => c.ExternalId == externalId)
                    .OrderByDescending(x => x.ModifiedDateTime)
                    .FirstOrDefault();
            }
        }

        public Credential GetCredentialByCryptoExternallyPrintedNumber(byte[] cryptoExternallyPrintedNumber)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCredentialByCryptoExternallyPrintedNumber(entityContext, cryptoExternallyPrintedNumber);
            }
        }

        /// <summary>
        /// Only undeleted credentials match. With several undeleted matches, the one returned is
        /// whichever the database yields first, since no order is given.
        /// </summary>
        public Credential GetCredentialByCryptoExternallyPrintedNumber(CommonModelContext entityContext, byte[] cryptoExternallyPrintedNumber)
        {
            return entityContext.Credentials
                .Where(c => c.CryptoExternallyPrintedNumber == cryptoExternallyPrintedNumber && c.DeleteFlag == false)
                .FirstOrDefault();
        }

        /// <summary>
        /// Loads the credential with its user, its direct door and door group privileges, and its
        /// access profiles with their door and door group privileges. The context is disposed
        /// before return, so the caller should rely only on these included paths.
        /// </summary>
        public Credential GetCredentialGraph(int credentialId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return entityContext.Credentials
                    .Include(c => c.User)
                    .Include(c => c.AssignedAccessProfiles)
                    .Include(c => c.AssignedCredentialDoorPrivileges)
                    .Include(c => c.AssignedCredentialDoorGroupPrivileges)
                    .Include(c => c.AssignedAccessProfiles.Select(ap => ap.DoorGroupPrivileges))
                    .Include(c => c.AssignedAccessProfiles.Select(ap => ap.DoorsPrivileges))
                    .Where(c => c.CredentialId == credentialId)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// Deferred query of undeleted credentials whose user is also undeleted, with User and
        /// Organization set to load. The parameterless overload materializes it.
        /// </summary>
        public IEnumerable<Credential> GetCredentialsWithUser(CommonModelContext entityContext)
        {
            return entityContext.Credentials
                                .Include(c => c.User)
                                .Include(c => c.User.Organization)
                                .Where(c => c.DeleteFlag == false && c.User.DeleteFlag == false);
        }

        /// <summary>
        /// Pending here means the credential has no CryptoCredentialId yet. Neither the credential
        /// nor its user may be deleted or blacklisted, and the user may not be blocked. User is
        /// eager-loaded and the list is built before the context closes.
        /// </summary>
        public IEnumerable<Credential> GetPendingCredentials()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                var credentials = entityContext.Credentials
                                               .Include(x => x.User)
                                               .Where(c => c.DeleteFlag == false &&
                                                           c.User.DeleteFlag == false &&
                                                           c.CryptoCredentialId == null &&
                                                           c.Blacklist == false &&
                                                           c.User.Blacklist == false &&
                                                           c.User.Blocked == false);

                return credentials.ToList();
            }
        }

        public IEnumerable<AccessProfile> GetAssignedAccessProfiles(int credentialId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAssignedAccessProfiles(entityContext, credentialId);
            }
        }

        /// <summary>
        /// Projects the AssignedAccessProfiles collection of the single matching credential, then
        /// copies it into a new list.
        /// </summary>
        public IEnumerable<AccessProfile> GetAssignedAccessProfiles(CommonModelContext entityContext, int credentialId)
        {
            var accessProfiles = entityContext.Credentials
                .Include(x => x.AssignedAccessProfiles)
                .Where(c => c.CredentialId == credentialId)
                .Select(c => c.AssignedAccessProfiles)
                .FirstOrDefault();
            return accessProfiles.ToList();
        }

        /// <summary>
        /// Both rows are loaded into the same context, so adding the profile to the credential's
        /// collection lets SaveChanges write the relationship. If either id is missing, nothing is
        /// changed or saved.
        /// </summary>
        public void AssignAccessProfile(int credentialId, int accessProfileId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                var credential = entityContext.Credentials
                                              .Include(x => x.AssignedAccessProfiles)
                                              .Where(c => c.CredentialId == credentialId)
                                              .FirstOrDefault();
                var accessProfile = entityContext.AccessProfiles
                                                 .Where(ap => ap.AccessProfileId == accessProfileId)
                                                 .FirstOrDefault();
                if (credential != null && accessProfile != null)
                {
                    credential.AssignedAccessProfiles.Add(accessProfile);
                    entityContext.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Searches the already loaded AssignedAccessProfiles in memory, so saving removes only the
        /// link between the two and the access profile itself stays. A missing credential or an
        /// unassigned profile leaves the database untouched.
        /// </summary>
        public void RemoveAccessProfile(int credentialId, int accessProfileId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                var credential = entityContext.Credentials
                                              .Include(x => x.AssignedAccessProfiles)
                                              .Where(c => c.CredentialId == credentialId)
                                              .FirstOrDefault();
                if (credential != null)
                {
                    var accessProfile = credential.AssignedAccessProfiles
                                                  .Where(x => x.AccessProfileId == accessProfileId)
                                                  .FirstOrDefault();
                    if (accessProfile != null)
                    {
                        credential.AssignedAccessProfiles.Remove(accessProfile);
                        entityContext.SaveChanges();
                    }
                }
            }
        }

        public IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivileges(int credentialId, bool includeChildren)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAssignedCredentialDoorPrivileges(entityContext, credentialId, includeChildren);
            }
        }

        /// <summary>
        /// Direct door privileges of one credential, each with its Door and TimeSchedule loaded.
        /// </summary>
        public IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivileges(CommonModelContext entityContext, int credentialId, bool includeChildren)
        {
            return entityContext.CredentialDoorPrivileges
                .Include(x => x.Door)
                .Include(x => x.TimeSchedule)
                .Where(p => p.CredentialId == credentialId)
                .ToList();
        }

        public IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivilegesByDoor(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAssignedCredentialDoorPrivilegesByDoor(entityContext, doorId);
            }
        }

        /// <summary>
        /// Reverse lookup: every direct credential privilege on one door, whichever credential
        /// holds it, with Door and TimeSchedule loaded.
        /// </summary>
        public IEnumerable<CredentialDoorPrivilege> GetAssignedCredentialDoorPrivilegesByDoor(CommonModelContext entityContext, int doorId)
        {
            return entityContext.CredentialDoorPrivileges
                .Include(x => x.Door)
                .Include(x => x.TimeSchedule)
                .Where(p => p.DoorId == doorId)
                .ToList();
        }

        public IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivilegesByDoorGroup(int doorGroupId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAssignedCredentialDoorGroupPrivilegesByDoorGroup(entityContext, doorGroupId);
            }
        }

        /// <summary>
        /// Every direct credential privilege on one door group, with DoorGroup and TimeSchedule
        /// loaded.
        /// </summary>
        public IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivilegesByDoorGroup(CommonModelContext entityContext, int doorGroupId)
        {
            return entityContext.CredentialDoorGroupPrivileges
                .Include(x => x.DoorGroup)
                .Include(x => x.TimeSchedule)
                .Where(p => p.DoorGroupId == doorGroupId)
                .ToList();
        }

        public IEnumerable<AccessProfileDoorPrivilege> GetDoorPrivilegesForAllAssignedAccessProfilesByDoor(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetDoorPrivilegesForAllAssignedAccessProfilesByDoor(entityContext, doorId);
            }
        }

        /// <summary>
        /// Access profile door privileges on one door, with the profile loaded so callers can see
        /// which profile grants each entry. The result is not tied to any particular credential.
        /// </summary>
        public IEnumerable<AccessProfileDoorPrivilege> GetDoorPrivilegesForAllAssignedAccessProfilesByDoor(CommonModelContext entityContext, int doorId)
        {
            return entityContext.AccessProfileDoorPrivileges
                .Include(x => x.Door)
                .Include(x => x.TimeSchedule)
                .Include(x => x.AccessProfile)
                .Where(x => x.DoorId == doorId)
                .ToList();
        }

        public IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoorGroup(int doorGroupId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoorGroup(entityContext, doorGroupId);
            }
        }

        /// <summary>
        /// Access profile privileges on one door group, loaded the same way as the door version
        /// above.
        /// </summary>
        public IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoorGroup(CommonModelContext entityContext, int doorGroupId)
        {
            return entityContext.AccessProfileDoorGroupPrivileges
                .Include(x => x.DoorGroup)
                .Include(x => x.TimeSchedule)
                .Include(x => x.AccessProfile)
                .Where(x => x.DoorGroupId == doorGroupId)
                .ToList();
        }

        public IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoor(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoor(entityContext, doorId);
            }
        }

        /// <summary>
        /// Works in two steps: it loads the door with its door groups, then fetches profile
        /// privileges on any of those groups. For example, a door in groups 4 and 9 yields every
        /// profile privilege whose DoorGroupId is 4 or 9. An unknown door returns an empty list
        /// without the second query.
        /// </summary>
        public IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfilesByDoor(CommonModelContext entityContext, int doorId)
        {
            var door = entityContext.Doors.Include(x => x.AssignedDoorGroups)
                .Include(x => x.AssignedDoorGroups)
                .Where(x => x.DoorId == doorId)
                .FirstOrDefault();

            if (door == null) return new List<AccessProfileDoorGroupPrivilege>();
            // The ids come from the loaded collection, so Contains below becomes a fixed IN list
            // in SQL.
            var dgIds = door.AssignedDoorGroups.Select(x => x.DoorGroupId);

            return entityContext.AccessProfileDoorGroupPrivileges
                .Include(x => x.DoorGroup)
                .Include(x => x.TimeSchedule)
                .Include(x => x.AccessProfile)
                .Where(x => dgIds.Contains(x.DoorGroupId))
                .ToList();
        }

        public IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivileges(int credentialId, bool includeChildren)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAssignedCredentialDoorGroupPrivileges(entityContext, credentialId, includeChildren);
            }
        }

        /// <summary>
        /// Besides the group and schedule, each group's AssignedDoors is loaded so callers can
        /// expand a group privilege to its doors without another query.
        /// </summary>
        public IEnumerable<CredentialDoorGroupPrivilege> GetAssignedCredentialDoorGroupPrivileges(CommonModelContext entityContext, int credentialId, bool includeChildren)
        {
            return entityContext.CredentialDoorGroupPrivileges
                .Include(x => x.DoorGroup)
                .Include(x => x.DoorGroup.AssignedDoors)
                .Include(x => x.TimeSchedule)
                .Where(p => p.CredentialId == credentialId)
                .ToList();
        }

        public bool CheckForEmergencyResponderAccessProfile(int credentialId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return CheckForEmergencyResponderAccessProfile(entityContext, credentialId);
            }
        }

        /// <summary>
        /// Returns true only when the imported flag is on and the credential has an assigned access
        /// profile whose name equals the literal below exactly. The name check runs in memory over
        /// the loaded collection.
        /// </summary>
        public bool CheckForEmergencyResponderAccessProfile(CommonModelContext entityContext, int credentialId)
        {
            if (!EnableEmergencyResponseMacro) return false;
            var credential = entityContext.Credentials
                .Include(x => x.AssignedAccessProfiles)
                .Where(c => c.CredentialId == credentialId)
                .FirstOrDefault();

            var accessProfile = credential.AssignedAccessProfiles
                .Where(x => x.Name == "***Emergency-Responder***");
            return accessProfile.Any();
        }

        public IEnumerable<AccessProfileDoorPrivilege> GetDoorPrivilegesForAllAssignedAccessProfiles(int credentialId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetDoorPrivilegesForAllAssignedAccessProfiles(entityContext, credentialId);
            }
        }

        /// <summary>
        /// Loads the whole chain in one query: the credential, its profiles, their door privileges,
        /// and those privileges' doors and schedules. It then flattens the privileges of every
        /// assigned profile. An unknown credential gives an empty list.
        /// </summary>
        public IEnumerable<AccessProfileDoorPrivilege> GetDoorPrivilegesForAllAssignedAccessProfiles(CommonModelContext entityContext, int credentialId)
        {
            var credential = entityContext.Credentials
                .Include(x => x.AssignedAccessProfiles)
                .Include(x => x.AssignedAccessProfiles.Select(y => y.DoorsPrivileges)) // includes door privileges
                .Include(x => x.AssignedAccessProfiles.Select(y => y.DoorsPrivileges.Select(z => z.Door))) // includes door entities of privileges
                .Include(x => x.AssignedAccessProfiles.Select(y => y.DoorsPrivileges.Select(z => z.TimeSchedule))) // includes timeschedules of privileges
                .Where(c => c.CredentialId == credentialId)
                .FirstOrDefault();
            if (credential != null)
            {
                // Distinct drops any object that appears more than once in the flattened sequence.
                // The flattening runs when the caller enumerates, over collections already loaded
                // here.
                return credential.AssignedAccessProfiles.
                    SelectMany(x => x.DoorsPrivileges).Distinct();
            }
            return new List<AccessProfileDoorPrivilege>();
        }

        public IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfiles(int credentialId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetDoorGroupPrivilegesForAllAssignedAccessProfiles(entityContext, credentialId);
            }
        }

        /// <summary>
        /// Runs both reads in a READ UNCOMMITTED transaction, so they can see rows that other
        /// transactions have not yet committed. Profile ids are collected first and then used in
        /// one IN query, which returns privileges with their group, schedule and profile loaded.
        /// </summary>
        public IEnumerable<AccessProfileDoorGroupPrivilege> GetDoorGroupPrivilegesForAllAssignedAccessProfiles(CommonModelContext entityContext, int credentialId)
        {
            using (var dbContextTransaction = entityContext.Database.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                try
                {
                    var credential = entityContext.Credentials
                        .Include(x => x.AssignedAccessProfiles)
                        .Where(c => c.CredentialId == credentialId)
                        .FirstOrDefault();

                    // The early returns leave the transaction uncommitted. Disposing it at the end
                    // of the using block rolls it back, and since nothing was written there is
                    // nothing to undo.
                    if (credential == null)
                        return new List<AccessProfileDoorGroupPrivilege>();

                    // Get access profile IDs first
                    var accessProfileIds = credential.AssignedAccessProfiles.Select(ap => ap.AccessProfileId).ToList();
                    
                    if (!accessProfileIds.Any())
                        return new List<AccessProfileDoorGroupPrivilege>();

                    var privileges = entityContext.AccessProfileDoorGroupPrivileges
                        .Include(x => x.DoorGroup)
                        .Include(x => x.TimeSchedule)
                        .Include(x => x.AccessProfile)
                        .Where(x => accessProfileIds.Contains(x.AccessProfileId))
                        .ToList();

                    // Commit only closes the transaction, because this method writes nothing.
                    dbContextTransaction.Commit();
                    return privileges;
                }
                catch (Exception)
                {
                    // Rolling back before rethrowing ends the transaction on failure, and the
                    // caller still receives the original exception.
                    dbContextTransaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Composable base query for callers that add their own filters. It brings in profiles with
        /// their door and door group privileges plus the direct privileges, and it runs only when
        /// enumerated on the live context passed in.
        /// </summary>
        public IQueryable<Credential> GetIQueryable(CommonModelContext entityContext)
        {
            return entityContext.Credentials
                .Include(x => x.AssignedAccessProfiles)
                .Include(x => x.AssignedAccessProfiles.Select(y => y.DoorsPrivileges)) // includes door privileges
                .Include(x => x.AssignedAccessProfiles.Select(y => y.DoorGroupPrivileges)) // includes door group privileges
                .Include(x => x.AssignedCredentialDoorGroupPrivileges)
                .Include(x => x.AssignedCredentialDoorPrivileges);
        }

        #region Access Profile based determination for door to which a credential will have access

        /// <summary>
        /// This gets credentials for users who have a direct privilege assigned for a given door.
        /// </summary>
        /// <param name="doorId"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoor(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCredentialsForDoor(entityContext, doorId);
            }
        }

        /// <summary>
        /// This gets credentials for users who have a direct privilege assigned for a given door.
        /// </summary>
        /// <param name="doorId"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoor(CommonModelContext entityContext, int doorId)
        {
            // These settings stay on the context after the call, so a caller-supplied context
            // keeps lazy loading and proxies off for every later query on it. The returned
            // credentials are plain objects with only User loaded.
            entityContext.Configuration.LazyLoadingEnabled = false; // Needed to fully exclude unintended LEFT join statements
            entityContext.Configuration.ProxyCreationEnabled = false;

            // Do NOT change the below code. It seems to represent an awkward workaround but if
            // several attempts are made to flatten the queries, the lazy loading feature will
            // cause EF queries to unintentionally use a LEFT join if intended navigation properties are not loaded
            var door = entityContext.Doors
                .Include(d => d.AssignedCredentialDoorPrivileges)
                .Include(d => d.AssignedCredentialDoorPrivileges.Select(c => c.Credential))
                .Include(d => d.AssignedCredentialDoorPrivileges.Select(c => c.Credential.User))
                .Where(d => d.DoorId == doorId)
                .FirstOrDefault();

            // The selection is not deduplicated, so a credential appears once for each direct
            // privilege it has on the door. An unknown door gives an empty list.
            if (door != null)
            {
                var creds = door.AssignedCredentialDoorPrivileges.Select(y => y.Credential);
                return creds.ToList();
            }
            return new List<Credential>();
        }

        /// <summary>
        /// This gets credentials for users who have a direct privilege assigned for any of the door groups in the given list.
        /// </summary>
        /// <param name="doorGroupIds"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoorGroups(IEnumerable<int> doorGroupIds)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCredentialsForDoorGroups(entityContext, doorGroupIds);
            }
        }

        /// <summary>
        /// This gets credentials for users who have access to any of the door groups in the given list.
        /// </summary>
        /// <param name="doorGroupIds"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoorGroups(CommonModelContext entityContext, IEnumerable<int> doorGroupIds)
        {
            // As in GetCredentialsForDoor, these settings remain on a caller-supplied context for
            // all of its later queries.
            entityContext.Configuration.LazyLoadingEnabled = false; // Needed to fully exclude unintended LEFT join statements
            entityContext.Configuration.ProxyCreationEnabled = false;

            // Do NOT change the below code. It seems to represent an awkward workaround but if
            // several attempts are made to flatten the queries, the lazy loading feature will
            // cause EF queries to unintentionally use a LEFT join if intended navigation properties are not loaded
            var dgs = entityContext.DoorGroups
                .Include(d => d.AssignedCredentialDoorGroupPrivileges)
                .Where(d => doorGroupIds.Contains(d.DoorGroupId));
            // The door group query is not run on its own: SelectMany turns it into a credential
            // query. Its Include loads each credential's door group privileges and their
            // credentials' users, and ToList below runs it. A credential with privileges on
            // several of the groups appears once for each, and an empty id list matches no group.
            var credentials = dgs.SelectMany(x => x.AssignedCredentialDoorGroupPrivileges.Select(y => y.Credential))
                        .Include(x => x.AssignedCredentialDoorGroupPrivileges.Select(y => y.Credential.User));

            if (credentials != null)
            {
                return credentials.ToList();
            }
            return new List<Credential>();
        }

        /// <summary>
        /// This gets credentials for users who have access to a given door through access profiles.
        /// </summary>
        /// <param name="doorId"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoorFromAccessProfiles(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCredentialsForDoorFromAccessProfiles(entityContext, doorId);
            }
        }

        /// <summary>
        /// This gets credentials for users who have access to a given door through access profiles.
        /// </summary>
        /// <param name="doorId"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoorFromAccessProfiles(CommonModelContext entityContext, int doorId)
        {
            // Unlike GetCredentialsForDoor, this method leaves the context's lazy loading and
            // proxy settings as they are.
            var accessProfileDoorPrivileges = entityContext.AccessProfileDoorPrivileges
                                        .Include(x => x.AccessProfile)
                                        .Include(x => x.AccessProfile.Credentials)
                                        .Where(dp => dp.DoorId == doorId);

            // Do NOT change the below code. It seems to represent an awkward workaround but if
            // several attempts are made to flatten the queries, the lazy loading feature will
            // cause EF queries to unintentionally use a LEFT join if intended navigation properties are not loaded
            var credential = accessProfileDoorPrivileges
                                    .SelectMany(x => x.AccessProfile.Credentials)
                                    .Include(x => x.User);

            // The list comes from one query that joins privileges to profiles to credentials, with
            // User loaded. A credential reached through several privileges on the door is listed
            // once for each.
            if (credential != null) return credential.ToList();
            return new List<Credential>();
        }

        /// <summary>
        /// This gets credentials for users who have access to any of the door groups in the given list through access profiles.
        /// </summary>
        /// <param name="doorGroupIds"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoorGroupsFromAccessProfiles(IEnumerable<int> doorGroupIds)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCredentialsForDoorGroupsFromAccessProfiles(entityContext, doorGroupIds);
            }
        }

        /// <summary>
        /// This gets credentials for users who have access to any of the door groups in the given list through access profiles.
        /// </summary>
        /// <param name="doorGroupIds"></param>
        /// <returns></returns>
        public IEnumerable<Credential> GetCredentialsForDoorGroupsFromAccessProfiles(CommonModelContext entityContext, IEnumerable<int> doorGroupIds)
        {
            // Same shape as the door version, but over door groups: privileges whose DoorGroupId
            // is in the list, then the credentials of their profiles with User loaded. For
            // example, ids 2 and 5, where profile 10 has privileges on both groups and holds
            // credential 7, returns credential 7 twice.
            var accessProfileDoorGroupPrivilege = entityContext.AccessProfileDoorGroupPrivileges
                                                            .Where(x => doorGroupIds.Contains(x.DoorGroupId));

            // Do NOT change the below code. It seems to represent an awkward workaround but if
            // several attempts are made to flatten the queries, the lazy loading feature will
            // cause EF queries to unintentionally use a LEFT join if intended navigation properties are not loaded
            var credential = accessProfileDoorGroupPrivilege
                                        .SelectMany(x => x.AccessProfile.Credentials)
                                        .Include(u => u.User);

            if (credential != null) return credential.ToList();
            return new List<Credential>();
        }

        /// <summary>
        /// This gets credentials for users who have time schedule assigned.
        /// </summary>
        /// <param name="timeScheduleId"></param>
        /// <returns></returns>
        public IEnumerable<int> GetCredentialIdsWithAssignedTimeSchedule(int timeScheduleId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                // Gathers ids from four sources in this order: profile door privileges, profile
                // door group privileges, direct door privileges and direct door group privileges.
                // Each batch adds only ids not yet present. For example, sources giving [5,7],
                // [7,9], [5] and [] produce [5,7,9].
                List<int> retVal = new List<int>();

                // SelectMany yields the id of every credential holding the profile of each
                // privilege that uses the schedule, so one credential can appear many times before
                // the helper collapses the repeats.
                var accessProfileDoorPrivileges = entityContext.AccessProfileDoorPrivileges
                                        .Include(x => x.AccessProfile)
                                        .Include(x => x.AccessProfile.Credentials)
                                        .Where(dp => dp.TimeScheduleId == timeScheduleId)
                                        .SelectMany(x => x.AccessProfile.Credentials.Select(c => c.CredentialId));
                AddDistinctQueryableIdList(accessProfileDoorPrivileges, ref retVal);

                var accessProfileDoorGroupPrivileges = entityContext.AccessProfileDoorGroupPrivileges
                                                    .Include(x => x.AccessProfile)
                                                    .Include(x => x.AccessProfile.Credentials)
                                                    .Where(dgp => dgp.TimeScheduleId == timeScheduleId)
                                                    .SelectMany(x => x.AccessProfile.Credentials.Select(c => c.CredentialId));
                AddDistinctQueryableIdList(accessProfileDoorGroupPrivileges, ref retVal);

                // Direct privileges already carry CredentialId, so no profile join is needed here
                // or in the door group query below.
                var credentialDoorPrivileges = entityContext.CredentialDoorPrivileges
                    .Where(dp => dp.TimeScheduleId == timeScheduleId)
                    .Select(x => x.CredentialId);
                AddDistinctQueryableIdList(credentialDoorPrivileges, ref retVal);

                var credentialDoorGroupPrivileges = entityContext.CredentialDoorGroupPrivileges
                    .Where(dgp => dgp.TimeScheduleId == timeScheduleId)
                    .Select(x => x.CredentialId);
                AddDistinctQueryableIdList(credentialDoorGroupPrivileges, ref retVal);

                return retVal;
            }
        }

        /// <summary>
        /// This gets credentials for users who have an selected access profile in any of their access profiles assigned.
        /// </summary>
        /// <param name="accessProfileId"></param>
        /// <returns></returns>
        public IEnumerable<int> GetCredentialIdsWithAssignedAccessProfile(int accessProfileId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                List<int> retVal = new List<int>();

                // Credentials are found only through the profile's privileges. A profile with no
                // door or door group privileges yields no ids, even if credentials hold it. Each
                // credential of the profile shows up once per privilege row, and the helper
                // collapses the repeats.
                var accessProfileDoorPrivileges = entityContext.AccessProfileDoorPrivileges
                                        .Include(x => x.AccessProfile)
                                        .Include(x => x.AccessProfile.Credentials)
                                        .Where(x => x.AccessProfileId == accessProfileId)
                                        .SelectMany(x => x.AccessProfile.Credentials.Select(c => c.CredentialId));
                AddDistinctQueryableIdList(accessProfileDoorPrivileges, ref retVal);

                var accessProfileDoorGroupPrivileges = entityContext.AccessProfileDoorGroupPrivileges
                                                    .Include(x => x.AccessProfile)
                                                    .Include(x => x.AccessProfile.Credentials)
                                                    .Where(x => x.AccessProfileId == accessProfileId)
                                                    .SelectMany(x => x.AccessProfile.Credentials.Select(c => c.CredentialId));

                AddDistinctQueryableIdList(accessProfileDoorGroupPrivileges, ref retVal);

                return retVal;
            }
        }

        /// <summary>
        /// Runs the query once, then appends each value not already in the list, keeping first-seen
        /// order. Duplicates inside the query result are dropped too, because the list grows as it
        /// goes. List.Contains is a linear scan, so the cost grows with list length times row
        /// count.
        /// </summary>
        private static void AddDistinctQueryableIdList<T>(IQueryable<T> q, ref List<T> list)
        {
            foreach (var id in q.ToList())
            {
                if (!list.Contains(id))
                {
                    list.Add(id);
                }
            }
        }

        #endregion Access Profile based determination for door to which a credential will have access

        /// <summary>
        /// ToList inside the using block loads the deferred query before the context is disposed.
        /// </summary>
        public IEnumerable<Credential> GetCredentialsWithUser()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetCredentialsWithUser(entityContext).ToList();
            }
        }

        public Dictionary<int, IEnumerable<CredentialDoorPrivilege>> GetAllCredentialDoorPrivilegesBatch(IEnumerable<int> credentialIds)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAllCredentialDoorPrivilegesBatch(entityContext, credentialIds);
            }
        }

        /// <summary>
        /// A null or empty id list returns an empty dictionary without touching the database.
        /// Credentials with no direct door privileges get no key at all, whereas the access profile
        /// batch methods give every requested id an entry. For example, ids 1 and 2, where only 1
        /// has privileges, give a dictionary holding only key 1.
        /// </summary>
        public Dictionary<int, IEnumerable<CredentialDoorPrivilege>> GetAllCredentialDoorPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds)
        {
            if (credentialIds == null || !credentialIds.Any())
                return new Dictionary<int, IEnumerable<CredentialDoorPrivilege>>();

            // The input is copied to a list so the query's Contains works on fixed values and
            // becomes an IN list in SQL.
            var credentialIdList = credentialIds.ToList();

            var privileges = entityContext.CredentialDoorPrivileges
                .Include(p => p.Door)
                .Include(p => p.TimeSchedule)
                .Where(p => credentialIdList.Contains(p.CredentialId))
                .ToList();

            // Grouping runs in memory over the already loaded privileges.
            return privileges.GroupBy(p => p.CredentialId)
                .ToDictionary(g => g.Key, g => g.AsEnumerable());
        }

        public Dictionary<int, IEnumerable<CredentialDoorGroupPrivilege>> GetAllCredentialDoorGroupPrivilegesBatch(IEnumerable<int> credentialIds)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAllCredentialDoorGroupPrivilegesBatch(entityContext, credentialIds);
            }
        }

        /// <summary>
        /// Same as the door version but for door group privileges, with DoorGroup and TimeSchedule
        /// loaded. Ids without privileges are absent from the dictionary.
        /// </summary>
        public Dictionary<int, IEnumerable<CredentialDoorGroupPrivilege>> GetAllCredentialDoorGroupPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds)
        {
            if (credentialIds == null || !credentialIds.Any())
                return new Dictionary<int, IEnumerable<CredentialDoorGroupPrivilege>>();

            var credentialIdList = credentialIds.ToList();

            var privileges = entityContext.CredentialDoorGroupPrivileges
                .Include(p => p.DoorGroup)
                .Include(p => p.TimeSchedule)
                .Where(p => credentialIdList.Contains(p.CredentialId))
                .ToList();

            return privileges.GroupBy(p => p.CredentialId)
                .ToDictionary(g => g.Key, g => g.AsEnumerable());
        }

        public Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>> GetAllAccessProfileDoorPrivilegesBatch(IEnumerable<int> credentialIds)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAllAccessProfileDoorPrivilegesBatch(entityContext, credentialIds);
            }
        }

        /// <summary>
        /// Resolves inherited door privileges for many credentials with two reads inside one READ
        /// UNCOMMITTED transaction. The first read gets the credentials with their profiles, the
        /// second gets all privileges of the union of those profiles. Matching is then done in
        /// memory, and every requested id gets an entry, which is empty when the credential is
        /// missing or has no profiles.
        /// </summary>
        public Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>> GetAllAccessProfileDoorPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds)
        {
            if (credentialIds == null || !credentialIds.Any())
                return new Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>>();

            var credentialIdList = credentialIds.ToList();

            using (var dbContextTransaction = entityContext.Database.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted))
            {
                try
                {
                    // Get credentials with their access profiles
                    var credentials = entityContext.Credentials
                        .Include(c => c.AssignedAccessProfiles)
                        .Where(c => credentialIdList.Contains(c.CredentialId))
                        .ToList();

                    // No requested credential exists, yet each id still gets an empty list so
                    // callers can index the result without checking for keys.
                    if (!credentials.Any())
                    {
                        // Return empty dictionary for all credential IDs
                        var emptyResult = new Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>>();
                        foreach (var credId in credentialIdList)
                        {
                            emptyResult[credId] = new List<AccessProfileDoorPrivilege>();
                        }
                        dbContextTransaction.Commit(); // Ensure transaction is properly closed
                        return emptyResult;
                    }

                    // Get all access profile IDs
                    var accessProfileIds = credentials.SelectMany(c => c.AssignedAccessProfiles.Select(ap => ap.AccessProfileId))
                        .Distinct().ToList();

                    // The credentials exist but hold no profiles, so there are no privileges to
                    // fetch.
                    if (!accessProfileIds.Any())
                    {
                        // Return empty dictionary for all credential IDs
                        var emptyResult = new Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>>();
                        foreach (var credId in credentialIdList)
                        {
                            emptyResult[credId] = new List<AccessProfileDoorPrivilege>();
                        }
                        dbContextTransaction.Commit(); // Ensure transaction is properly closed
                        return emptyResult;
                    }

                    // One query covers the union of profile ids instead of one query per
                    // credential.
                    var privileges = entityContext.AccessProfileDoorPrivileges
                        .Include(p => p.Door)
                        .Include(p => p.TimeSchedule)
                        .Include(p => p.AccessProfile)
                        .Where(p => accessProfileIds.Contains(p.AccessProfileId))
                        .ToList();

                    // Group privileges by credential ID
                    var result = new Dictionary<int, IEnumerable<AccessProfileDoorPrivilege>>();
                    
                    // For example, credential 3 holds profiles 10 and 11 and credential 4 holds
                    // 11. Credential 3 gets the privileges of both profiles and 4 gets those of
                    // 11, so privileges of a shared profile appear in both lists as the same
                    // objects.
                    foreach (var credential in credentials)
                    {
                        var credentialAccessProfileIds = credential.AssignedAccessProfiles.Select(ap => ap.AccessProfileId).ToList();
                        var credentialPrivileges = privileges.Where(p => credentialAccessProfileIds.Contains(p.AccessProfileId)).ToList();
                        result[credential.CredentialId] = credentialPrivileges;
                    }

                    // Ensure all requested credential IDs are in the result, even if they have no privileges
                    foreach (var credId in credentialIdList)
                    {
                        // A requested id with no credential row, such as 8, gets an empty list
                        // here; entries filled by the loop above are kept.
                        if (!result.ContainsKey(credId))
                        {
                            result[credId] = new List<AccessProfileDoorPrivilege>();
                        }
                    }

                    // Commit closes the read-only transaction; nothing was written.
                    dbContextTransaction.Commit();
                    return result;
                }
                catch (Exception)
                {
                    // Rollback ends the transaction before the exception is rethrown to the
                    // caller.
                    dbContextTransaction.Rollback();
                    throw;
                }
            }
        }

        public Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>> GetAllAccessProfileDoorGroupPrivilegesBatch(IEnumerable<int> credentialIds)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetAllAccessProfileDoorGroupPrivilegesBatch(entityContext, credentialIds);
            }
        }

        /// <summary>
        /// Mirrors the door version for door group privileges: the same two reads in a READ
        /// UNCOMMITTED transaction, the same in-memory matching, and an entry, possibly empty, for
        /// every requested id.
        /// </summary>
        public Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>> GetAllAccessProfileDoorGroupPrivilegesBatch(CommonModelContext entityContext, IEnumerable<int> credentialIds)
        {
            if (credentialIds == null || !credentialIds.Any())
                return new Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>>();

            var credentialIdList = credentialIds.ToList();

            using (var dbContextTransaction = entityContext.Database.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted))
            {
                try
                {
                    // Get credentials with their access profiles
                    var credentials = entityContext.Credentials
                        .Include(c => c.AssignedAccessProfiles)
                        .Where(c => credentialIdList.Contains(c.CredentialId))
                        .ToList();

                    // No requested credential exists, so every id maps to an empty list.
                    if (!credentials.Any())
                    {
                        // Return empty dictionary for all credential IDs
                        var emptyResult = new Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>>();
                        foreach (var credId in credentialIdList)
                        {
                            emptyResult[credId] = new List<AccessProfileDoorGroupPrivilege>();
                        }
                        dbContextTransaction.Commit();
                        return emptyResult;
                    }

                    // Get all access profile IDs
                    var accessProfileIds = credentials.SelectMany(c => c.AssignedAccessProfiles.Select(ap => ap.AccessProfileId))
                        .Distinct().ToList();

                    // The credentials hold no profiles, so no privilege query is needed.
                    if (!accessProfileIds.Any())
                    {
                        // Return empty dictionary for all credential IDs
                        var emptyResult = new Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>>();
                        foreach (var credId in credentialIdList)
                        {
                            emptyResult[credId] = new List<AccessProfileDoorGroupPrivilege>();
                        }
                        dbContextTransaction.Commit();
                        return emptyResult;
                    }

                    // Privileges carry DoorGroup, TimeSchedule and AccessProfile, so callers need
                    // no further queries after the context closes.
                    var privileges = entityContext.AccessProfileDoorGroupPrivileges
                        .Include(p => p.DoorGroup)
                        .Include(p => p.TimeSchedule)
                        .Include(p => p.AccessProfile)
                        .Where(p => accessProfileIds.Contains(p.AccessProfileId))
                        .ToList();

                    // Group privileges by credential ID
                    var result = new Dictionary<int, IEnumerable<AccessProfileDoorGroupPrivilege>>();
                    
                    foreach (var credential in credentials)
                    {
                        // Profile ids are listed per credential so that only privileges of
                        // profiles this credential holds are kept.
                        var credentialAccessProfileIds = credential.AssignedAccessProfiles.Select(ap => ap.AccessProfileId).ToList();
                        var credentialPrivileges = privileges.Where(p => credentialAccessProfileIds.Contains(p.AccessProfileId)).ToList();
                        result[credential.CredentialId] = credentialPrivileges;
                    }

                    // Ensure all requested credential IDs are in the result, even if they have no privileges
                    foreach (var credId in credentialIdList)
                    {
                        if (!result.ContainsKey(credId))
                        {
                            result[credId] = new List<AccessProfileDoorGroupPrivilege>();
                        }
                    }

                    // Commit closes the read-only transaction once the result is complete.
                    dbContextTransaction.Commit();
                    return result;
                }
                catch (Exception)
                {
                    // Rollback ends the transaction before the exception is rethrown to the
                    // caller.
                    dbContextTransaction.Rollback();
                    throw;
                }
            }
        }
    }
}

/*
 * Serves access profiles and their door and door-group privileges, reading and writing through
 * repositories taken from injected factories. The paged search filters by organization GUIDs the
 * caller supplies. The privilege-loading reads take organization GUIDs from the current
 * principal's claims and fill in organization names from the organization service's cache. Both of
 * those reads merge door-group and door privileges into one CombinedPrivileges list, and a saved
 * profile is returned reloaded through that same path. Every write resets the Active Directory
 * sync manager's last sync time, and writes check claim permissions either by an explicit
 * ClaimPermission.CheckAccess call or by an attribute.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security;
using System.Security.Claims;
using System.Security.Permissions;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Entities.Util;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Helpers;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Exported for MEF composition under its own concrete type, so importers ask for
    /// AccessProfileManager itself rather than an interface.
    /// </summary>
    [Export(typeof (AccessProfileManager))]
    public class AccessProfileManager : ManagerBase, ILoggable
    {
        /// <summary>
        /// Holds the factory for the access profile repository that every profile read, save and
        /// remove uses; the Import attribute fills it during composition.
        /// </summary>
        [Import] private IRemovableDataRepositoryFactory _repositoryFactory;
        /// <summary>
        /// Holds the factory for the door and door-group privilege repositories, which only the
        /// privilege save and remove methods use.
        /// </summary>
        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        /// <summary>
        /// The two-argument constructor does not set this field, so the organization-name lookups
        /// and the master-organization fallback depend on it being imported.
        /// </summary>
        [Import] private IOrganizationService _organizationManager;

        /// <summary>
        /// Leaves all three fields to be filled by their Import attributes when the container
        /// composes the manager.
        /// </summary>
        public AccessProfileManager()
        {
      
        }

        /// <summary>
        /// Sets the two repository factories directly; the organization service is not among the
        /// parameters.
        /// </summary>
        public AccessProfileManager(IRemovableDataRepositoryFactory repositoryFactory,
            IDataRepositoryFactory dataRepositoryFactory)
        {
            _repositoryFactory = repositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
        }

        /// <summary>
        /// Returns whatever the repository's Get yields, with no organization or delete-flag
        /// filter, run inside the base class's fault handling.
        /// </summary>
        public IEnumerable<AccessProfile> GetAccessProfiles()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                IAccessProfileRepository accessProfileRepository =
                    _repositoryFactory.GetRepository<IAccessProfileRepository>();
                return accessProfileRepository.Get();
            });
        }
        /// <summary>
        /// Passes an identity transform, so the rows come back as the AccessProfile entities
        /// themselves.
        /// </summary>
        public IList<AccessProfile> GetAllAccessProfilesSearch(IList<Guid> orgGuids, string anySearch, bool includeDeleted = false, int skip = 0, int take = -1)
        {
            return GetAllAccessProfilesSearchTransform(x=>x, orgGuids, anySearch, includeDeleted, skip,  take);
        }

        /// <summary>
        /// A profile passes the filter when it is not deleted (unless includeDeleted is set), and
        /// when it is either shared with child organizations or owned by one of orgGuids; a null or
        /// empty anySearch turns off the name match.
        /// </summary>
        public IList<T> GetAllAccessProfilesSearchTransform<T>(Func<AccessProfile, T> transform, IList<Guid> orgGuids, string anySearch = "", bool includeDeleted = false, int skip = 0, int take = -1)
        {
            return ExecuteFaultHandledOperation<List<T>>(() =>
            {
                IAccessProfileRepository ent = _repositoryFactory.GetRepository<IAccessProfileRepository>();

                using (CommonModelContext ctx = new CommonModelContext())
                {
                    // These conditions are built against a query from a fresh context, so
                    // filtering, ordering and paging are composed before any rows are read.
                    var list = ent.GetAsQueryable(ctx).Where(x =>
                        (includeDeleted || x.DeleteFlag == false)
                        && (x.ShareWithChildrenOrgs == true || orgGuids.Contains(x.OrganizationGuid))
                        && (string.IsNullOrEmpty(anySearch) ? true : x.Name.Contains(anySearch)));

                    // Sorting on name plus id as text gives a fixed order, so consecutive
                    // skip/take pages neither overlap nor repeat; it is a string order, so two
                    // profiles named "Main" with ids 12 and 7 sort as "Main 12" before "Main 7".
                    IQueryable<AccessProfile> list2 = list.OrderBy(x => x.Name + " " + x.AccessProfileId);

                    // A skip of zero or less skips nothing, and the default take of -1 returns
                    // every remaining row; skip 20 with take 10 returns the 21st to 30th profiles.
                    if (skip > 0)
                    {
                        list2 = list2.Skip(skip);
                    }
                    if (take > 0)
                    {
                        list2 = list2.Take(take);
                    }

                    // transform is a plain Func, which binds Select to the in-memory overload, so
                    // it runs on the fetched rows; the call sits inside the using block so the
                    // context is still open when the query executes.
                    return list2.Select(transform).ToList();
                }
            });
        }

        /// <summary>
        /// Unlike the search, this read is not wrapped in fault handling and takes its organization
        /// scope from the current principal's claims.
        /// </summary>
        public IEnumerable<AccessProfile> GetAccessProfilesWithPrivileges()
        {
            this.Log(new LogEntry(LoggingEventType.Information, "Get Access Profiles With Privileges"));
            IAccessProfileRepository accessProfileRepository =
                _repositoryFactory.GetRepository<IAccessProfileRepository>();
            var claims = ClaimsPrincipal.Current.Claims;
            var accessProfileClaim =
                claims.Where(x => x.Type == "http://sytaro.com/module/accessprofiles/read").FirstOrDefault();
            // The read claim may be absent, since FirstOrDefault then yields null; the GUIDs come
            // from whatever ClaimHelper returns for it.
            var orgGuids = ClaimHelper.GetOrganizationGuids(accessProfileClaim).ToArray();
            // A claim whose value is scope_api_full makes the repository call receive null instead
            // of the claimed organizations.
            var scopeClaim = claims.Where(x => x.Value == "scope_api_full").FirstOrDefault();
            if (scopeClaim != null)
                orgGuids = null;

            var accessProfiles = accessProfileRepository.GetAccessProfilesWithPrivileges(orgGuids);

            // The name cache is read once and searched for each profile; when no entry matches,
            // the profile keeps the organization name it was loaded with.
            var orgs = _organizationManager.GetOrgNameCache();

            foreach (var accessProfile in accessProfiles)
            {
                //get organization name from cached list
                var org = orgs.Where(x => x.Key == accessProfile.OrganizationGuid).FirstOrDefault();
                if (org.Value != null)
                    accessProfile.OrganizationName = org.Value;

                // Door-group items are added before door items, so in CombinedPrivileges all group
                // entries precede all door entries.
                var combined = new List<IPrivilegeItem>();

                var combinedGroups =
                    accessProfile.DoorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem());
                var combinedDoors = accessProfile.DoorsPrivileges.Select(x => x.ConvertToPrivilegeItem());
                if (combinedGroups.Any())
                {
                    foreach (var cg in combinedGroups)
                    {
                        combined.Add(cg);
                    }
                }
                if (combinedDoors.Any())
                {
                    foreach (var cd in combinedDoors)
                    {
                        combined.Add(cd);
                    }
                }
                // Both branches assign a new list, so CombinedPrivileges is never left null, even
                // for a profile with no privileges.
                if (combined.Any())
                    accessProfile.CombinedPrivileges = new List<IPrivilegeItem>(combined);
                else
                    accessProfile.CombinedPrivileges = new List<IPrivilegeItem>();
            }

            return accessProfiles;
        }

        /// <summary>
        /// Returns null both when the id does not exist and when the caller's claims do not allow
        /// reading the profile's organization.
        /// </summary>
        public AccessProfile GetAccessProfileWithPrivileges(int accessProfileId)
        {
            IAccessProfileRepository accessProfileRepository =
                _repositoryFactory.GetRepository<IAccessProfileRepository>();

            var claims = System.Security.Claims.ClaimsPrincipal.Current.Claims;
            var accessProfileClaim =
                claims.Where(x => x.Type == "http://sytaro.com/module/accessprofiles/read").FirstOrDefault();
            var orgGuids = ClaimHelper.GetOrganizationGuids(accessProfileClaim);

            // The profile is loaded before the visibility check because that check needs its
            // organization GUID and its share flag.
            var accessProfile = accessProfileRepository.GetAccessProfileWithPrivileges(accessProfileId);
            if (accessProfile == null)
                return null;
            // A profile of an organisation the operator may not read is not returned, as
            // GetAccessProfilesWithPrivileges leaves it out of the list; the server's own work (the
            // local principal) and the Web API's client (scope scope_api_full) read every one.
            if (!(System.Security.Claims.ClaimsPrincipal.Current is SytaroClaimsAuthorizationManager.LocalClaimsPrincipal)
                && !claims.Any(x => x.Value == "scope_api_full")
                && !accessProfile.ShareWithChildrenOrgs && !orgGuids.Contains(accessProfile.OrganizationGuid))
                return null;

            // Fills in the organization name and builds CombinedPrivileges just as the list read
            // does, door groups first and then doors.
            var orgs = _organizationManager.GetOrgNameCache();
            var org = orgs.Where(x => x.Key == accessProfile.OrganizationGuid).FirstOrDefault();
            if (org.Value != null)
                accessProfile.OrganizationName = org.Value;

            var combined = new List<IPrivilegeItem>();

            var combinedGroups = accessProfile.DoorGroupPrivileges.Select(x => x.ConvertToPrivilegeItem());
            var combinedDoors = accessProfile.DoorsPrivileges.Select(x => x.ConvertToPrivilegeItem());
            if (combinedGroups.Any())
            {
                foreach (var cg in combinedGroups)
                {
                    combined.Add(cg);
                }
            }
            if (combinedDoors.Any())
            {
                foreach (var cd in combinedDoors)
                {
                    combined.Add(cd);
                }
            }
            if (combined.Any())
                accessProfile.CombinedPrivileges = new List<IPrivilegeItem>(combined);
            else
                accessProfile.CombinedPrivileges = new List<IPrivilegeItem>();

            return accessProfile;
        }

        /// <summary>
        /// Resolves the external id to a profile id and then goes through
        /// GetAccessProfileWithPrivileges, so the same visibility check and merging apply; an
        /// unknown external id gives null.
        /// </summary>
        public AccessProfile GetAccessProfileWithPrivilegesByExternalId(string externalId)
        {
            IAccessProfileRepository accessProfileRepository =
                _repositoryFactory.GetRepository<IAccessProfileRepository>();

            AccessProfile profile = accessProfileRepository.GetAccessProfileByExternalId(externalId);
            if (profile == null)
                return null;

            return this.GetAccessProfileWithPrivileges(profile.AccessProfileId);
        }

        /// <summary>
        /// Resolves the organization, secures a unique ExternalId, checks create or update
        /// permission, writes the profile, resets the sync time and returns the reloaded profile.
        /// </summary>
        public AccessProfile SaveAccessProfile(AccessProfile accessProfile)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                this.Log(new LogEntry(LoggingEventType.Critical, "Saving changes to Access Profile " + accessProfile.Name));
                IAccessProfileRepository accessProfileRepository =
                    _repositoryFactory.GetRepository<IAccessProfileRepository>();

                AccessProfile savedAccessProfile = null;

                // An empty organization GUID assigns the profile to the master organization;
                // otherwise the id is looked up from the GUID, and an unknown GUID leaves
                // OrganizationId as the caller sent it.
                if (accessProfile.OrganizationGuid == default(Guid))
                {
                    Organization masterOrg = _organizationManager.GetMasterOrganization();
                    accessProfile.OrganizationId = masterOrg.OrganizationId;
                    accessProfile.OrganizationGuid = masterOrg.OrganizationGuid;
                }
                else
                {
                    Organization masterOrg = _organizationManager.GetOrganizationByGuid(accessProfile.OrganizationGuid);
                    if (masterOrg != null)
                        accessProfile.OrganizationId = masterOrg.OrganizationId;
                }

                // A blank or whitespace ExternalId is replaced by a new GUID string before the
                // uniqueness check below.
                if (String.IsNullOrWhiteSpace(accessProfile.ExternalId))
                {
                    accessProfile.ExternalId = Guid.NewGuid().ToString();
                }


                // When another profile already holds this ExternalId, it is extended with "_" and
                // a random hex suffix; a profile matching its own id keeps its ExternalId
                // unchanged.
                AccessProfile existingAccessProfile = accessProfileRepository.GetAccessProfileByExternalId(accessProfile.ExternalId);
                if (existingAccessProfile != null && existingAccessProfile.AccessProfileId != accessProfile.AccessProfileId)
                {
                    accessProfile.ExternalId = accessProfile.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
                }

                // An AccessProfileId of zero marks a new profile, so the create permission is
                // checked for the target organization.
                if (accessProfile.AccessProfileId == 0)
                {
                    //create
                    ClaimPermission.CheckAccess("accessprofiles", $"create",
                                accessProfile.OrganizationGuid);
                    savedAccessProfile = accessProfileRepository.Add(accessProfile);
                }
                else
                {
                    //update
                    ClaimPermission.CheckAccess("accessprofiles", $"update",
                                accessProfile.OrganizationGuid);
                    AccessProfile existing = accessProfileRepository.GetAccessProfileWithPrivileges(accessProfile.AccessProfileId);
                    if (existing != null)
                        ClaimPermission.CheckAccess("accessprofiles", $"update",
                                    existing.OrganizationGuid);

                    using (var ctx = new CommonModelContext())
                    {
                        savedAccessProfile = accessProfileRepository.Update(accessProfile);
                    }
                }

                // The sync time is reset only after the add or update has returned.
                ActiveDirectorySyncManager.Instance.ResetLastSyncTime();
                // The result comes back through the single-profile read, so it carries the
                // organization name and CombinedPrivileges, and it is null when the caller may not
                // read the saved profile's organization.
                return this.GetAccessProfileWithPrivileges(savedAccessProfile.AccessProfileId);
            });
        }

        /// <summary>
        /// Removes by id through the same repository factory as the reads and then resets the sync
        /// time, all inside fault handling.
        /// </summary>
        public void RemoveAccessProfile(int accessProfileId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                this.Log(new LogEntry(LoggingEventType.Critical, string.Format("Removing Access Profile Id: {0}", accessProfileId)));
                IAccessProfileRepository accessProfileRepository =
                    _repositoryFactory.GetRepository<IAccessProfileRepository>();

                accessProfileRepository.Remove(accessProfileId);

                ActiveDirectorySyncManager.Instance.ResetLastSyncTime();
            });
        }
        /// <summary>
        /// Dispatches on ItemType to the door or door-group repository; a PrivilegeId of zero adds
        /// and any other id updates, and any other item type returns null.
        /// </summary>
        public IPrivilegeItem SavePrivilege(IPrivilegeItem privilege)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                this.Log(new LogEntry(LoggingEventType.Critical,
                    string.Format("Saving privilege item : {0} | Type: {1}", privilege.ItemName, privilege.PrivilegeType)));
                // Update permission is checked here with no organization argument.
                ClaimPermission.CheckAccess("accessprofiles", "update");
                var doorPrivRepo =
                    _dataRepositoryFactory.GetRepository<IAccessProfileDoorPrivilegeRepository>();
                var doorGroupPrivRepo =
                    _dataRepositoryFactory.GetRepository<IAccessProfileDoorGroupPrivilegeRepository>();

                IPrivilegeItem savedItem = null;
                // The reset runs before the write, so it also happens when the item type matches
                // neither branch.
                ActiveDirectorySyncManager.Instance.ResetLastSyncTime();

                if (privilege.ItemType == PrivilegeItemType.Door)
                {
                    AccessProfileDoorPrivilege doorPriv = privilege.ConvertToAccessProfileDoorPrivilege();

                    if (privilege.PrivilegeId == 0)
                        savedItem = doorPrivRepo.Add(doorPriv);
                    else
                        savedItem = doorPrivRepo.Update(doorPriv);

                    // The saved row is read back by id and converted, so the caller gets the
                    // stored state rather than the object it passed in.
                    AccessProfileDoorPrivilege savedPriv = doorPrivRepo.Get(savedItem.PrivilegeId);
                    return savedPriv.ConvertToPrivilegeItem();
                }
                else if (privilege.ItemType == PrivilegeItemType.DoorGroup)
                {
                    AccessProfileDoorGroupPrivilege doorPriv = privilege.ConvertToAccessProfileDoorGroupPrivilege();

                    if (privilege.PrivilegeId == 0)
                        savedItem = doorGroupPrivRepo.Add(doorPriv);
                    else
                        savedItem = doorGroupPrivRepo.Update(doorPriv);

                    // Same read-back as the door branch, using the door-group repository and its
                    // conversion.
                    AccessProfileDoorGroupPrivilege savedPriv = doorGroupPrivRepo.Get(savedItem.PrivilegeId);
                    return savedPriv.ConvertToPrivilegeItem();
                }
                else
                    return null;
            });
        }

        /// <summary>
        /// The update permission is demanded through the attribute rather than a call in the body,
        /// with no organization given.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "update")]
        public void RemoveDoorPrivilege(int privilegeId)
        {
            this.Log(new LogEntry(LoggingEventType.Critical, string.Format("Removing Door Privilege : {0}", privilegeId)));
            var doorPrivRepo = _dataRepositoryFactory.GetRepository<IAccessProfileDoorPrivilegeRepository>();
            doorPrivRepo.Delete(privilegeId);

            ActiveDirectorySyncManager.Instance.ResetLastSyncTime();
        }

        /// <summary>
        /// Mirrors RemoveDoorPrivilege, using the door-group privilege repository and the same
        /// attribute-based update demand.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "accessprofiles", Operation = "update")]
        public void RemoveDoorGroupPrivilege(int privilegeId)
        {
            this.Log(new LogEntry(LoggingEventType.Critical, string.Format("Removing Door Group Privilege : {0}", privilegeId)));
            var doorGroupPrivRepo = _dataRepositoryFactory.GetRepository<IAccessProfileDoorGroupPrivilegeRepository>();
            doorGroupPrivRepo.Delete(privilegeId);

            ActiveDirectorySyncManager.Instance.ResetLastSyncTime();
        }

    }
}

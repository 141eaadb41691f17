using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Claims;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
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
    /// Door groups (zones): the groups, the doors in them, and their import and export. A change of
    /// a group's doors is announced on the door group's data events, so the lock and credential
    /// caches follow it.
    /// </summary>
    [Export(typeof(IDoorGroupService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class DoorGroupManager : ManagerBase, IDoorGroupService
    {
        private const string DoorGroupsReadClaim = "http://sytaro.com/module/doors/read";

        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private IOrganizationService _organizationManager;

        public DoorGroupManager()
        {
        }

        public DoorGroupManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory)
        {
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
        }

        #region Read

        /// <summary>
        /// The group with its doors; null when there is none with that id.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public DoorGroup GetDoorGroup(int doorGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                var doorGroup = repository.GetDoorGroupIncludingDoors(doorGroupId);
                if (doorGroup != null)
                    SetOrganizationNames(new[] { doorGroup });
                return doorGroup;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public DoorGroup GetDoorGroupByExternalId(string externalId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                return repository.GetDoorGroupByExternalId(externalId);
            });
        }

        /// <summary>
        /// The groups of the organisations the operator may read (and those shared with child
        /// organisations), with their doors when includeLocks is set.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public DoorGroup[] GetDoorGroups(bool includeLocks)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                var doorGroups = repository.GetEntitiesFiltered(GetReadableOrganizationGuids(), includeLocks).ToArray();
                SetOrganizationNames(doorGroups);
                return doorGroups;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorGroupsAsKeyValuePair()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var orgNames = _organizationManager.GetOrgNameCache();
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                return repository.Get()
                    .OrderBy(x => x.DoorGroupName)
                    .Select(x => new SimpleKeyValueWithOrganization
                    {
                        Key = x.DoorGroupId,
                        Value = x.DoorGroupName,
                        AssignedOrganizationGuid = x.OrganizationGuid,
                        ShareWithChildrenOrgs = x.ShareWithChildrenOrgs,
                        AssignedOrganizationName = orgNames.TryGetValue(x.OrganizationGuid, out var name) ? name : null
                    })
                    .ToList();
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public IEnumerable<Door> GetAssignedDoors(int doorGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                return repository.GetAssignedDoors(doorGroupId).ToList();
            });
        }

        public IList<T> GetAllDoorGroupsSearchTransform<T>(Func<DoorGroup, T> transform, IList<Guid> orgGuids, string anySearch = "", bool includeDeleted = false, int skip = 0, int take = -1)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                using (CommonModelContext context = new CommonModelContext())
                {
                    IQueryable<DoorGroup> query = repository.GetAsQueryable(context)
                        .Where(x => (includeDeleted || x.DeleteFlag == false)
                            && (x.ShareWithChildrenOrgs == true || orgGuids.Contains(x.OrganizationGuid))
                            && (string.IsNullOrEmpty(anySearch) ? true : x.DoorGroupName.Contains(anySearch)))
                        .OrderBy(x => x.DoorGroupName + " " + x.DoorGroupId);

                    if (skip > 0)
                        query = query.Skip(skip);

                    if (take > 0)
                        query = query.Take(take);

                    return query.ToList().Select(transform).ToList();
                }
            });
        }

        #endregion

        #region Update and remove

        /// <summary>
        /// Adds the group when its id is 0, else saves it (its doors are changed on their own). A
        /// missing external id is made up; one that another group has already gets a random
        /// suffix.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "update")]
        public DoorGroup UpdateDoorGroup(DoorGroup door)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var doorGroup = door;
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();

                if (String.IsNullOrWhiteSpace(doorGroup.ExternalId))
                {
                    doorGroup.ExternalId = Guid.NewGuid().ToString();
                }

                var existing = repository.GetDoorGroupByExternalId(doorGroup.ExternalId, false);
                if (existing != null && existing.DoorGroupId != doorGroup.DoorGroupId)
                {
                    doorGroup.ExternalId = doorGroup.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
                }

                // A group without an organisation (as the Web API sends them) goes to the master
                // organisation, as a user group does.
                if (doorGroup.OrganizationGuid == Guid.Empty)
                {
                    var org = _organizationManager.GetMasterOrganization();
                    doorGroup.OrganizationId = org.OrganizationId;
                    doorGroup.OrganizationGuid = org.OrganizationGuid;
                }

                if (doorGroup.DoorGroupId == 0)
                {
                    ClaimPermission.CheckAccess("doorgroups", "create", doorGroup.OrganizationGuid);
                    doorGroup.AssignedDoors = new List<Door>();
                    return repository.Add(doorGroup);
                }

                ClaimPermission.CheckAccess("doorgroups", "update", doorGroup.OrganizationGuid);
                doorGroup.AssignedDoors = null;
                doorGroup.AssignedCredentialDoorGroupPrivileges = null;
                return repository.Update(doorGroup);
            });
        }

        /// <summary>
        /// Marks the group removed, or deletes it for good with fullDelete.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "delete")]
        public void RemoveDoorGroup(int doorGroupId, bool fullDelete)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                var doorGroup = repository.Get(doorGroupId);
                if (doorGroup == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("doorgroups", "delete", doorGroup.OrganizationGuid);
                if (fullDelete)
                    repository.Delete(doorGroupId);
                else
                    repository.Remove(doorGroupId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "update")]
        public void AssignDoorToDoorGroup(int doorGroupId, int doorId)
        {
            InternalAssignDoorToDoorGroup(doorGroupId, doorId, true);
        }

        /// <summary>
        /// Puts the door in the group (nothing happens when it is in it already); checkAccess
        /// demands the operator's right to change the group.
        /// </summary>
        public void InternalAssignDoorToDoorGroup(int doorGroupId, int doorId, bool checkAccess)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                var doorGroup = repository.Get(doorGroupId);
                if (doorGroup == null)
                {
                    throw new InvalidOperationException($"A door group with an ID of {doorGroupId} was not found");
                }
                if (checkAccess)
                {
                    ClaimPermission.CheckAccess("doorgroups", "update", doorGroup.OrganizationGuid);
                }

                if (repository.GetAssignedDoorIds(doorGroupId).Contains(doorId))
                {
                    return;
                }
                if (repository.AddDoorToDoorGroup(doorGroupId, doorId) == null)
                {
                    throw new InvalidOperationException($"A door with an ID of {doorId} was not found");
                }

                DoorGroupEventManager.Instance.EntityUpdatedAsync(doorGroupId, true);
                DoorGroupEventManager.Instance.DoorGroupDoorAddedAsync(doorGroupId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "update")]
        public void RemoveDoorFromDoorGroup(int doorGroupId, int doorId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                var doorGroup = repository.Get(doorGroupId);
                if (doorGroup == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("doorgroups", "update", doorGroup.OrganizationGuid);
                if (repository.RemoveDoorFromDoorGroup(doorGroupId, doorId) != null)
                {
                    DoorGroupEventManager.Instance.EntityUpdatedAsync(doorGroupId, true);
                    DoorGroupEventManager.Instance.DoorGroupDoorRemovedAsync(doorGroupId);
                }
            });
        }

        #endregion

        #region Import and export

        /// <summary>
        /// One row of a door group import: the group (found by external id; an existing one is
        /// changed only with ForceUpdate), the doors named in DoorList and the access profiles
        /// named in AccessProfileList, which get a privilege for the group with the time schedule
        /// AccessProfileTimeScheduleName ("Always" when not given or not found). Lists are separated
        /// by '|', "\|" for a '|' in a name.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "create")]
        public ImportResults<ImportDoorGroupDTO> ImportDoorGroup(ImportDoorGroupDTO importDoorGroup)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                if (String.IsNullOrWhiteSpace(importDoorGroup.ExternalId))
                {
                    return new ImportResults<ImportDoorGroupDTO>(importDoorGroup, ImportStatus.MissingExternalId);
                }

                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                var existing = repository.GetDoorGroupByExternalId(importDoorGroup.ExternalId, false);
                if (existing != null && !importDoorGroup.ForceUpdate)
                {
                    return new ImportResults<ImportDoorGroupDTO>(importDoorGroup, ImportStatus.Skipped);
                }

                var doorGroup = existing ?? new DoorGroup();
                doorGroup.ExternalId = importDoorGroup.ExternalId;
                doorGroup.DoorGroupName = importDoorGroup.DoorGroupName;
                doorGroup.Notes = importDoorGroup.Notes;
                doorGroup.AutoEnroll = importDoorGroup.EnableAutoEnroll;
                doorGroup.ShareWithChildrenOrgs = importDoorGroup.ShareWithChildrenOrgs;
                if (importDoorGroup.OrganizationGuid != Guid.Empty && _organizationManager.GetOrganizationByGuid(importDoorGroup.OrganizationGuid) != null)
                    doorGroup.OrganizationGuid = importDoorGroup.OrganizationGuid;
                else if (existing == null)
                    doorGroup.OrganizationGuid = _organizationManager.GetMasterOrganization().OrganizationGuid;

                var saved = UpdateDoorGroup(doorGroup);

                if (!String.IsNullOrWhiteSpace(importDoorGroup.DoorList))
                {
                    var doors = _removableDataRepositoryFactory.GetRepository<IDoorRepository>().Get().ToList();
                    foreach (var name in SplitList(importDoorGroup.DoorList))
                    {
                        foreach (var door in doors.Where(x => x.Name == name))
                        {
                            this.Log($"Door Group Import - adding door {door.Name} to door group {saved.DoorGroupName}");
                            InternalAssignDoorToDoorGroup(saved.DoorGroupId, door.DoorId, false);
                        }
                    }
                }

                if (!String.IsNullOrWhiteSpace(importDoorGroup.AccessProfileList))
                {
                    ImportAccessProfiles(importDoorGroup, saved);
                }

                return new ImportResults<ImportDoorGroupDTO>(importDoorGroup, existing == null ? ImportStatus.Imported : ImportStatus.Updated);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "doorgroups", Operation = "read")]
        public IEnumerable<ExportDoorGroupDTO> GetDoorGroupsForExport()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDoorGroupRepository>();
                var accessProfiles = new AccessProfileManager().GetAccessProfilesWithPrivileges().ToList();
                var timeSchedules = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>().Get().ToDictionary(x => x.TimeScheduleId, x => x.Name);

                return repository.GetEntitiesFiltered(GetReadableOrganizationGuids(), true)
                    .Select(doorGroup =>
                    {
                        var privileges = accessProfiles
                            .SelectMany(ap => (ap.DoorGroupPrivileges ?? new List<AccessProfileDoorGroupPrivilege>()).Select(p => new { AccessProfile = ap, Privilege = p }))
                            .Where(x => x.Privilege.DoorGroupId == doorGroup.DoorGroupId)
                            .ToList();
                        var timeScheduleId = privileges.Select(x => x.Privilege.TimeScheduleId).FirstOrDefault();

                        return new ExportDoorGroupDTO
                        {
                            ExternalId = doorGroup.ExternalId,
                            DoorGroupName = doorGroup.DoorGroupName,
                            Notes = doorGroup.Notes,
                            DoorList = JoinList((doorGroup.AssignedDoors ?? new List<Door>()).Where(x => !x.DeleteFlag).Select(x => x.Name)),
                            EnableAutoEnroll = doorGroup.AutoEnroll,
                            OrganizationGuid = doorGroup.OrganizationGuid,
                            ShareWithChildrenOrgs = doorGroup.ShareWithChildrenOrgs,
                            AccessProfileList = JoinList(privileges.Select(x => x.AccessProfile.Name).Distinct()),
                            AccessProfileTimeScheduleName = timeSchedules.TryGetValue(timeScheduleId, out var name) ? name : ""
                        };
                    })
                    .ToList();
            });
        }

        #endregion

        #region Private methods

        private Guid[] GetReadableOrganizationGuids()
        {
            IEnumerable<Claim> claims = ClaimsPrincipal.Current?.Claims ?? Enumerable.Empty<Claim>();
            // The Web API's client (scope scope_api_full) reads every organisation, as in
            // AccessProfileManager.
            if (claims.Any(x => x.Value == "scope_api_full"))
                return null;
            Claim orgClaim = claims.Where(x => x.Type == DoorGroupsReadClaim).FirstOrDefault();
            return ClaimHelper.GetOrganizationGuids(orgClaim).ToArray();
        }

        private void SetOrganizationNames(IEnumerable<DoorGroup> doorGroups)
        {
            var orgNames = _organizationManager.GetOrgNameCache();
            foreach (var doorGroup in doorGroups)
            {
                if (orgNames.TryGetValue(doorGroup.OrganizationGuid, out var name))
                    doorGroup.OrganizationName = name;
            }
        }

        private void ImportAccessProfiles(ImportDoorGroupDTO importDoorGroup, DoorGroup doorGroup)
        {
            var accessProfileManager = new AccessProfileManager();
            var accessProfiles = accessProfileManager.GetAccessProfilesWithPrivileges().ToList();
            var timeSchedules = _removableDataRepositoryFactory.GetRepository<ITimeScheduleRepository>().Get().ToList();
            var timeSchedule = timeSchedules.FirstOrDefault(x => x.Name == importDoorGroup.AccessProfileTimeScheduleName)
                ?? timeSchedules.FirstOrDefault(x => x.Name == "Always");

            foreach (var name in SplitList(importDoorGroup.AccessProfileList))
            {
                foreach (var accessProfile in accessProfiles.Where(x => x.Name == name))
                {
                    if (accessProfile.DoorGroupPrivileges != null && accessProfile.DoorGroupPrivileges.Any(x => x.DoorGroupId == doorGroup.DoorGroupId))
                    {
                        this.Log($"Door Group Import - access profile {accessProfile.Name} already has an entry for door group {doorGroup.DoorGroupName}");
                        continue;
                    }

                    this.Log($"Door Group Import - adding access profile {accessProfile.Name} to door group {doorGroup.DoorGroupName}");
                    accessProfileManager.SavePrivilege(new AccessProfileDoorGroupPrivilege
                    {
                        AccessProfileId = accessProfile.AccessProfileId,
                        DoorGroupId = doorGroup.DoorGroupId,
                        TimeScheduleId = timeSchedule?.TimeScheduleId ?? 0
                    });
                }
            }
        }

        private static IEnumerable<string> SplitList(string list)
        {
            return list.Replace("\\|", "&ESCAPEDPIPE;").Split('|').Select(x => x.Replace("&ESCAPEDPIPE;", "|"));
        }

        private static string JoinList(IEnumerable<string> names)
        {
            return String.Join("|", names.Select(x => (x ?? "").Replace("|", "\\|")));
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Claims;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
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
    /// User groups: the groups, the users in them, and their import and export. The groups an
    /// operator reads are those of the organisations the users module grants (and those shared
    /// with child organisations), as for the users themselves.
    /// </summary>
    [Export(typeof(IUserGroupService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class UserGroupManager : ManagerBase, IUserGroupService
    {
        private const string UsersReadClaim = "http://sytaro.com/module/users/read";

        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private IOrganizationService _organizationManager;

        public UserGroupManager()
        {
        }

        public UserGroupManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory)
        {
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
        }

        #region Read

        /// <summary>
        /// The group; null when there is none with that id.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public UserGroup GetUserGroup(int userGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var userGroup = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>().Get(userGroupId);
                if (userGroup != null)
                    SetOrganizationNames(new[] { userGroup });
                return userGroup;
            });
        }

        /// <summary>
        /// The groups the operator may read, with their users' assignments when includeUsers is set.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public UserGroup[] GetUserGroups(bool includeUsers)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();
                var userGroups = repository.GetEntitiesFiltered(GetReadableOrganizationGuids(), includeUsers).ToArray();
                SetOrganizationNames(userGroups);
                return userGroups;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public IEnumerable<SimpleKeyValuePair> GetUserGroupsAsKeyValuePair()
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>().GetAsKeyValuePair().ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public IEnumerable<User> GetAssignedUsers(int userGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>().GetAssignedUsers(userGroupId).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public IEnumerable<SimpleKeyValuePair> GetAssignedUsersAsKeyValuePair(int userGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>().GetAssignedUsers(userGroupId)
                    .Select(x => new SimpleKeyValuePair { Key = x.UserId, Value = $"{x.FirstName} {x.LastName}".Trim() })
                    .ToList());
        }

        /// <summary>
        /// The groups the user is in.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public IEnumerable<UserGroup> GetAssignedUserGroups(int userId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>().GetUserGroupsOfUser(userId).ToList());
        }

        /// <summary>
        /// The groups of the given organisations (and those shared with child organisations) whose
        /// name contains anySearch, by name, paged with skip and take (all when take is not
        /// positive).
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public IList<UserGroup> GetAllUserGroupsSearch(IList<Guid> orgGuids, string anySearch, bool includeDeleted = false, int skip = 0, int take = -1)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var guids = (orgGuids ?? new List<Guid>()).ToList();
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();
                using (var context = new CommonModelContext())
                {
                    IQueryable<UserGroup> query = repository.GetAsQueryable(context)
                        .Where(x => (includeDeleted || x.DeleteFlag == false)
                            && (x.ShareWithChildrenOrgs == true || guids.Contains(x.OrganizationGuid))
                            && (string.IsNullOrEmpty(anySearch) ? true : x.UserGroupName.Contains(anySearch)))
                        .OrderBy(x => x.UserGroupName).ThenBy(x => x.UserGroupId);

                    if (skip > 0)
                        query = query.Skip(skip);

                    if (take > 0)
                        query = query.Take(take);

                    return (IList<UserGroup>)query.ToList();
                }
            });
        }

        #endregion

        #region Update and remove

        /// <summary>
        /// Adds the group when its id is 0, else saves it (its users are changed on their own). A
        /// missing external id is made up; one that another group has already gets a random
        /// suffix. A new group without an organisation goes to the master organisation.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "update")]
        public UserGroup UpdateUserGroup(UserGroup userGroup)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();

                if (String.IsNullOrWhiteSpace(userGroup.ExternalId))
                {
                    userGroup.ExternalId = Guid.NewGuid().ToString();
                }

                var existing = repository.GetUserGroupByExternalId(userGroup.ExternalId);
                if (existing != null && existing.UserGroupId != userGroup.UserGroupId)
                {
                    userGroup.ExternalId = userGroup.ExternalId + "_" + HexGenerator.GenerateRandomHex(6);
                }

                userGroup.UserGroupUsers = null;
                if (userGroup.UserGroupId == 0)
                {
                    if (userGroup.OrganizationGuid == Guid.Empty)
                    {
                        userGroup.OrganizationGuid = _organizationManager.GetMasterOrganization().OrganizationGuid;
                    }
                    ClaimPermission.CheckAccess("usergroups", "create", userGroup.OrganizationGuid);
                    return repository.Add(userGroup);
                }

                ClaimPermission.CheckAccess("usergroups", "update", userGroup.OrganizationGuid);
                return repository.Update(userGroup);
            });
        }

        /// <summary>
        /// Marks the group removed, or deletes it for good (with its users' assignments and
        /// assistance buttons) with fullDelete.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "delete")]
        public void RemoveUserGroup(int userGroupId, bool fullDelete)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();
                var userGroup = repository.Get(userGroupId);
                if (userGroup == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("usergroups", "delete", userGroup.OrganizationGuid);
                if (fullDelete)
                    repository.Delete(userGroupId);
                else
                    repository.Remove(userGroupId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "delete")]
        public void RemoveUserGroups(IEnumerable<int> userGroupIds, bool fullDelete)
        {
            foreach (var userGroupId in (userGroupIds ?? Enumerable.Empty<int>()).ToList())
            {
                RemoveUserGroup(userGroupId, fullDelete);
            }
        }

        /// <summary>
        /// Puts the user in the group (nothing happens when the user is in it already).
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "update")]
        public void AssignUserToUserGroup(int userGroupId, int userId)
        {
            InternalAssignUserToUserGroup(userGroupId, userId, true);
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "update")]
        public void RemoveUserFromUserGroup(int userGroupId, int userId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();
                var userGroup = repository.Get(userGroupId);
                if (userGroup == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("usergroups", "update", userGroup.OrganizationGuid);
                repository.RemoveUserFromUserGroup(userGroupId, userId);
            });
        }

        #endregion

        #region Import and export

        /// <summary>
        /// One row of a user group import: the group (found by external id; an existing one is
        /// changed only with ForceUpdate) and the users named in UserList (by user name, separated
        /// by '|', "\|" for a '|' in a name).
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "create")]
        public ImportResults<ImportUserGroupDTO> ImportUserGroup(ImportUserGroupDTO importUserGroup)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                if (String.IsNullOrWhiteSpace(importUserGroup.ExternalId))
                {
                    return new ImportResults<ImportUserGroupDTO>(importUserGroup, ImportStatus.MissingExternalId);
                }

                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();
                var existing = repository.GetUserGroupByExternalId(importUserGroup.ExternalId);
                if (existing != null && !importUserGroup.ForceUpdate)
                {
                    return new ImportResults<ImportUserGroupDTO>(importUserGroup, ImportStatus.Skipped);
                }

                var userGroup = existing ?? new UserGroup();
                userGroup.ExternalId = importUserGroup.ExternalId;
                userGroup.UserGroupName = importUserGroup.UserGroupName;
                userGroup.Notes = importUserGroup.Notes;
                userGroup.AutoEnroll = importUserGroup.EnableAutoEnroll;
                userGroup.ShareWithChildrenOrgs = importUserGroup.ShareWithChildrenOrgs;
                if (importUserGroup.OrganizationGuid != Guid.Empty && _organizationManager.GetOrganizationByGuid(importUserGroup.OrganizationGuid) != null)
                    userGroup.OrganizationGuid = importUserGroup.OrganizationGuid;
                else if (existing == null)
                    userGroup.OrganizationGuid = _organizationManager.GetMasterOrganization().OrganizationGuid;

                var saved = UpdateUserGroup(userGroup);

                if (!String.IsNullOrWhiteSpace(importUserGroup.UserList))
                {
                    var users = _removableDataRepositoryFactory.GetRepository<IUserRepository>().Get().ToList();
                    foreach (var name in SplitList(importUserGroup.UserList))
                    {
                        foreach (var user in users.Where(x => x.UserName == name))
                        {
                            this.Log($"User Group Import - adding user {user.UserName} to user group {saved.UserGroupName}");
                            InternalAssignUserToUserGroup(saved.UserGroupId, user.UserId, false);
                        }
                    }
                }

                return new ImportResults<ImportUserGroupDTO>(importUserGroup, existing == null ? ImportStatus.Imported : ImportStatus.Updated);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "usergroups", Operation = "read")]
        public IEnumerable<ExportUserGroupDTO> GetUserGroupsForExport()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();
                return repository.GetEntitiesFiltered(GetReadableOrganizationGuids(), true)
                    .Select(userGroup => new ExportUserGroupDTO
                    {
                        ExternalId = userGroup.ExternalId,
                        UserGroupName = userGroup.UserGroupName,
                        Notes = userGroup.Notes,
                        UserList = JoinList((userGroup.UserGroupUsers ?? new List<UserGroupUser>())
                            .Where(x => x.User != null && !x.User.DeleteFlag).Select(x => x.User.UserName)),
                        EnableAutoEnroll = userGroup.AutoEnroll,
                        OrganizationGuid = userGroup.OrganizationGuid,
                        ShareWithChildrenOrgs = userGroup.ShareWithChildrenOrgs
                    })
                    .ToList();
            });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Puts the user in the group unless it is in it already; checkAccess demands the
        /// operator's right to change the group.
        /// </summary>
        private void InternalAssignUserToUserGroup(int userGroupId, int userId, bool checkAccess)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>();
                var userGroup = repository.Get(userGroupId);
                if (userGroup == null)
                {
                    throw new InvalidOperationException($"A user group with an ID of {userGroupId} was not found");
                }
                if (checkAccess)
                {
                    ClaimPermission.CheckAccess("usergroups", "update", userGroup.OrganizationGuid);
                }

                if (repository.GetAssignedUserIds(userGroupId).Contains(userId))
                {
                    return;
                }
                if (repository.AddUserToUserGroup(userGroupId, userId) == null)
                {
                    throw new InvalidOperationException($"A user with an ID of {userId} was not found");
                }
            });
        }

        private Guid[] GetReadableOrganizationGuids()
        {
            IEnumerable<Claim> claims = ClaimsPrincipal.Current?.Claims ?? Enumerable.Empty<Claim>();
            Claim orgClaim = claims.Where(x => x.Type == UsersReadClaim).FirstOrDefault();
            return ClaimHelper.GetOrganizationGuids(orgClaim).ToArray();
        }

        private void SetOrganizationNames(IEnumerable<UserGroup> userGroups)
        {
            var orgNames = _organizationManager.GetOrgNameCache();
            foreach (var userGroup in userGroups)
            {
                if (orgNames.TryGetValue(userGroup.OrganizationGuid, out var name))
                    userGroup.OrganizationName = name;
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

using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    /// <summary>
    /// One shared instance; each public call opens its own context, so returned groups are
    /// detached.
    /// </summary>
    [Export(typeof(IUserGroupRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserGroupRepository : RemovableDataRepositoryEventBase<UserGroup, CommonModelContext>, IUserGroupRepository
    {
        protected override UserGroup AddEntity(CommonModelContext entityContext, UserGroup entity)
        {
            return entityContext.UserGroups.Add(entity);
        }

        protected override IEnumerable<UserGroup> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.UserGroups.Where(e => e.DeleteFlag == false);
        }

        protected override IEnumerable<UserGroup> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.UserGroups.Where(e => e.DeleteFlag == true);
        }

        protected override async Task<IEnumerable<UserGroup>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.UserGroups.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        protected override UserGroup GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.UserGroups.Where(e => e.UserGroupId == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns the stored row; the base class copies the incoming values onto it.
        /// </summary>
        protected override UserGroup UpdateEntity(CommonModelContext entityContext, UserGroup entity)
        {
            return entityContext.UserGroups.Where(e => e.UserGroupId == entity.UserGroupId).FirstOrDefault();
        }

        public UserGroup GetUserGroupByExternalId(string externalId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroups.Where(e => e.ExternalId == externalId)
                    .OrderByDescending(e => e.ModifiedDateTime).FirstOrDefault();
            }
        }

        public IEnumerable<UserGroup> GetEntitiesFiltered(Guid[] organizationGuidFilter, bool includeUsers = false)
        {
            using (var entityContext = new CommonModelContext())
            {
                IQueryable<UserGroup> query = entityContext.UserGroups;
                if (includeUsers)
                {
                    query = query.Include(x => x.UserGroupUsers.Select(u => u.User));
                }
                var entities = query.Where(x => x.DeleteFlag == false).OrderBy(x => x.UserGroupName).ToList();
                if (organizationGuidFilter != null)
                {
                    entities = entities.Where(x => x.ShareWithChildrenOrgs || organizationGuidFilter.Contains(x.OrganizationGuid)).ToList();
                }
                return entities;
            }
        }

        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair()
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroups.Where(x => x.DeleteFlag == false).OrderBy(x => x.UserGroupName)
                    .Select(x => new SimpleKeyValuePair { Key = x.UserGroupId, Value = x.UserGroupName })
                    .ToList();
            }
        }

        public IEnumerable<int> GetAssignedUserIds(int userGroupId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroupUsers.Where(x => x.UserGroupId == userGroupId).Select(x => x.UserId).ToList();
            }
        }

        public IEnumerable<User> GetAssignedUsers(int userGroupId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroupUsers.Where(x => x.UserGroupId == userGroupId && x.User.DeleteFlag == false)
                    .Select(x => x.User).OrderBy(x => x.LastName).ThenBy(x => x.FirstName).AsNoTracking().ToList();
            }
        }

        public IEnumerable<UserGroup> GetUserGroupsOfUser(int userId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroupUsers.Where(x => x.UserId == userId && x.UserGroup.DeleteFlag == false)
                    .Select(x => x.UserGroup).OrderBy(x => x.UserGroupName).AsNoTracking().ToList();
            }
        }

        public UserGroupUser AddUserToUserGroup(int userGroupId, int userId)
        {
            using (var entityContext = new CommonModelContext())
            {
                if (!entityContext.UserGroups.Any(x => x.UserGroupId == userGroupId) || !entityContext.Users.Any(x => x.UserId == userId))
                {
                    return null;
                }

                var userGroupUser = entityContext.UserGroupUsers.Add(new UserGroupUser { UserGroupId = userGroupId, UserId = userId });
                entityContext.SaveChanges();
                return userGroupUser;
            }
        }

        public bool RemoveUserFromUserGroup(int userGroupId, int userId)
        {
            using (var entityContext = new CommonModelContext())
            {
                var userGroupUsers = entityContext.UserGroupUsers.Where(x => x.UserGroupId == userGroupId && x.UserId == userId).ToList();
                entityContext.UserGroupUsers.RemoveRange(userGroupUsers);
                entityContext.SaveChanges();
                return userGroupUsers.Count > 0;
            }
        }
    }
}

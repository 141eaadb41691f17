using System;
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// User groups and the users in them (UserGroupUser rows).
    /// </summary>
    public interface IUserGroupRepository : IRemovableDataRepository<UserGroup>
    {
        /// <summary>
        /// The most recently changed group with this external id, removed ones included.
        /// </summary>
        UserGroup GetUserGroupByExternalId(string externalId);

        /// <summary>
        /// The groups not removed, of the given organisations or shared with child organisations
        /// (all when the filter is null), with their users when includeUsers is set.
        /// </summary>
        IEnumerable<UserGroup> GetEntitiesFiltered(Guid[] organizationGuidFilter, bool includeUsers = false);

        IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair();

        IEnumerable<int> GetAssignedUserIds(int userGroupId);

        /// <summary>
        /// The users of the group that are not removed.
        /// </summary>
        IEnumerable<User> GetAssignedUsers(int userGroupId);

        /// <summary>
        /// The groups (not removed) the user is in.
        /// </summary>
        IEnumerable<UserGroup> GetUserGroupsOfUser(int userId);

        /// <summary>
        /// Puts the user in the group; null when there is no such user or group.
        /// </summary>
        UserGroupUser AddUserToUserGroup(int userGroupId, int userId);

        /// <summary>
        /// Takes the user out of the group; false when the user was not in it.
        /// </summary>
        bool RemoveUserFromUserGroup(int userGroupId, int userId);
    }
}

/*
 * Implements IUserGroupService by forwarding each call to Channel from OperatorUserClientBase with
 * arguments and results untouched, and nothing is cached or validated here. Groups are addressed
 * by integer id, and membership changes take both a group id and a user id. Removal comes in a
 * single form and a batch form, and both take the fullDelete flag.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{   
    public class UserGroupClient : OperatorUserClientBase<IUserGroupService>, IUserGroupService
    {
        public UserGroupClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        public UserGroup GetUserGroup(int userGroupId)
        {
            return Channel.GetUserGroup(userGroupId);
        }

        /// <summary>
        /// includeUsers is forwarded unchanged, so whether users are filled in depends on Channel,
        /// and the result is an array rather than a sequence.
        /// </summary>
        public UserGroup[] GetUserGroups(bool includeUsers)
        {
            return Channel.GetUserGroups(includeUsers);
        }

        public IEnumerable<SimpleKeyValuePair> GetUserGroupsAsKeyValuePair()
        {
            return Channel.GetUserGroupsAsKeyValuePair();
        }

        public UserGroup UpdateUserGroup(UserGroup userGroup)
        {
            return Channel.UpdateUserGroup(userGroup);
        }

        public void RemoveUserGroup(int userGroupId, bool fullDelete)
        {
            Channel.RemoveUserGroup(userGroupId, fullDelete);
        }

        /// <summary>
        /// The group id comes first and the user id second; because both are int, swapping them
        /// still compiles without any error.
        /// </summary>
        public void AssignUserToUserGroup(int userGroupId, int userId)
        {
            Channel.AssignUserToUserGroup(userGroupId, userId);
        }

        public void RemoveUserFromUserGroup(int userGroupId, int userId)
        {
            Channel.RemoveUserFromUserGroup(userGroupId, userId);
        }

        public ImportResults<ImportUserGroupDTO> ImportUserGroup(ImportUserGroupDTO importUserGroup)
        {
            return Channel.ImportUserGroup(importUserGroup);
        }

        public IEnumerable<ExportUserGroupDTO> GetUserGroupsForExport()
        {
            return Channel.GetUserGroupsForExport();
        }

        public IEnumerable<User> GetAssignedUsers(int userGroupId)
        {
            return Channel.GetAssignedUsers(userGroupId);
        }

        public IEnumerable<SimpleKeyValuePair> GetAssignedUsersAsKeyValuePair(int userGroupId)
        {
            return Channel.GetAssignedUsersAsKeyValuePair(userGroupId);
        }

        public IEnumerable<UserGroup> GetAssignedUserGroups(int userId)
        {
            return Channel.GetAssignedUserGroups(userId);
        }

        /// <summary>
        /// The optional parameters default to includeDeleted false, skip 0 and take -1, so a call
        /// giving only orgGuids and anySearch sends (orgGuids, anySearch, false, 0, -1) to Channel.
        /// What -1 means for take is left to the implementation behind Channel.
        /// </summary>
        public IList<UserGroup> GetAllUserGroupsSearch(
            IList<System.Guid> orgGuids,
            string anySearch,
            bool includeDeleted = false,
            int skip = 0,
            int take = -1)
        {
            return Channel.GetAllUserGroupsSearch(orgGuids, anySearch, includeDeleted, skip, take);
        }

        public void RemoveUserGroups(IEnumerable<int> userGroupIds, bool fullDelete)
        {
            Channel.RemoveUserGroups(userGroupIds, fullDelete);
        }
    }
}

using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IUserGroupService : IServiceContract
    {
        [OperationContract]
        UserGroup GetUserGroup(int userGroupId);

        [OperationContract]
        UserGroup[] GetUserGroups(bool includeUsers);

        [OperationContract]
        IEnumerable<SimpleKeyValuePair> GetUserGroupsAsKeyValuePair();

        [OperationContract]
        UserGroup UpdateUserGroup(UserGroup userGroup);

        [OperationContract]
        void RemoveUserGroup(int userGroupId, bool fullDelete);

        [OperationContract]
        void AssignUserToUserGroup(int userGroupId, int userId);

        [OperationContract]
        void RemoveUserFromUserGroup(int userGroupId, int userId);

        [OperationContract]
        ImportResults<ImportUserGroupDTO> ImportUserGroup(ImportUserGroupDTO importUserGroup);

        [OperationContract]
        IEnumerable<ExportUserGroupDTO> GetUserGroupsForExport();

        [OperationContract]
        IEnumerable<User> GetAssignedUsers(int userGroupId);

        [OperationContract]
        IEnumerable<SimpleKeyValuePair> GetAssignedUsersAsKeyValuePair(int userGroupId);

        [OperationContract]
        IEnumerable<UserGroup> GetAssignedUserGroups(int userId);

        [OperationContract]
        IList<UserGroup> GetAllUserGroupsSearch(IList<Guid> orgGuids, string anySearch, bool includeDeleted = false, int skip = 0, int take = -1);

        [OperationContract]
        void RemoveUserGroups(IEnumerable<int> userGroupIds, bool fullDelete);
    }
}

/*
 * Extends the int-keyed UserGroup provider with saving, listing, lookup, removal singly or in
 * bulk, and the links between users and groups, most of them in both blocking and Task forms. Link
 * calls take a group id and a user id, while AddUserToNewUserGroup takes a user id and a group
 * name string instead. Import works on one ImportUserGroupDTO at a time and returns ImportResults,
 * and export yields ExportUserGroupDTO items.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{   
    public interface IUserGroupProvider : IDynamicDataProvider<UserGroup>
    {
        Task<GenericSaveEventArgs> SaveUserGroupAsync(UserGroup userGroup);
        Task<IEnumerable<UserGroup>> GetUserGroupsAsync();
        Task<IEnumerable<SimpleKeyValuePair>> GetUserGroupsAsKeyValuePairAsync();
        UserGroup GetUserGroup(int userGroupId);
        void RemoveUserGroup(int userGroupId);
        void RemoveUserGroups(IEnumerable<int> userGroupIds);
        void AddUserGroupToUser(int userGroupId, int userId);
        Task<Unit> AddUserGroupToUserAsync(int userGroupId, int userId);
        void AddUserToNewUserGroup(int userId, string newUserGroupName);
        Task<Unit> AddUserToNewUserGroupAsync(int userId, string newUserGroupName);
        IEnumerable<UserGroup> GetAssignedUserGroups(int userId);
        Task<IEnumerable<SimpleKeyValuePair>> GetAssignedUsersAsKeyValuePairAsync(int userGroupId);
        void RemoveUserGroupFromUser(int userGroupId, int userId);

        Task<Unit> RemoveUserGroupFromUserAsync(int userGroupId, int userId);

       /// <summary>
       /// useCache defaults to true, so a caller must pass false to opt out.
       /// </summary>
       Task<List<int>> GetUsersUserGroupIdsAsync(int userId, bool useCache = true);
        
        Task<ImportResults<ImportUserGroupDTO>> ImportUserGroupAsync(ImportUserGroupDTO userGroup);
        Task<IEnumerable<ExportUserGroupDTO>> GetUserGroupsForExportAsync();

        Task<IEnumerable<User>> GetAssignedUsersAsync(int userGroupId);

        /// <summary>
        /// Blocking counterpart of GetUserGroupsAsKeyValuePairAsync.
        /// </summary>
        IEnumerable<SimpleKeyValuePair> GetUserGroupsAsKeyValuePair();
        
    }
}

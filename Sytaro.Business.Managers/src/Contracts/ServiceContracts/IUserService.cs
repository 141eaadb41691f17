using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    /// <summary>
    /// The client's GetAllUsersAsync and UpdateUserAsync are the task forms of GetAllUsers and
    /// UpdateUser: the same operations on the wire.
    /// </summary>
    [ServiceContract]
    public interface IUserService
    {
        [OperationContract]
        User GetUser(int userId);

        [OperationContract]
        User GetUserByExternalId(string externalId);

        [OperationContract]
        User[] GetAllUsers();

        [OperationContract]
        IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair();

        [OperationContract]
        User UpdateUser(User user);

        [OperationContract]
        void DeleteUser(int userId);

        [OperationContract]
        void RemoveUser(int userId);

        [OperationContract]
        void RemoveUsers(IEnumerable<int> userIds);

        [OperationContract]
        ImportResults<ImportUserDTO> ImportUser(ImportUserDTO user);

        [OperationContract]
        ImportResults<User> ActiveDirectoryImportUser(User user);

        [OperationContract]
        IEnumerable<ExportUserDTO> GetUsersForExport();

        [OperationContract]
        Media GetUserPortrait(int userId);

        [OperationContract]
        Media GetUserPortraitResized(int userId, int width = 0, int height = 0);

        [OperationContract]
        User UpdatePortraitForUser(User user, Media media);

        [OperationContract]
        User DeletePortraitFromUser(User user);

        [OperationContract]
        IEnumerable<int> GetUsersByIdUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<User> GetUsersUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IDictionary<string, int> GetUserCountGroupedByEmailAddress(bool showDeleted = false);
    }
}

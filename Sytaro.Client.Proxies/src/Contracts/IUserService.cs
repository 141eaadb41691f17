using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IUserService : IServiceContract
    {
        [OperationContract]
        void DeleteUser(int userId);

        [OperationContract]
        void RemoveUser(int userId);

        [OperationContract]
        void RemoveUsers(IEnumerable<Int32> userIds);

        [OperationContract]
        User[] GetAllUsers();

        [OperationContract]
        IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair();

        [OperationContract]
        Task<User[]> GetAllUsersAsync();

        [OperationContract]
        User GetUser(int userId);

        [OperationContract]
        User GetUserByExternalId(string externalId);

        [OperationContract]
        User UpdateUser(User user);

        [OperationContract]
        Task<User> UpdateUserAsync(User user);

        [OperationContract]
        ImportResults<ImportUserDTO> ImportUser(ImportUserDTO user);

        [OperationContract]
        Media GetUserPortrait(int userId);

        [OperationContract]
        User UpdatePortraitForUser(User user, Media media);

        [OperationContract]
        User DeletePortraitFromUser(User user);

        [OperationContract]
        IEnumerable<int> GetUsersByIdUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<User> GetUsersUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<ExportUserDTO> GetUsersForExport();
    }
}

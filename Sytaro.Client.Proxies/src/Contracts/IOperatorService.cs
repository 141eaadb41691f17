using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Security;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IOperatorService : IServiceContract, IRoleClaimsProvider
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        Task<Client.Entities.Operator> GetOperatorAsync(int operatorUserId);

        [OperationContract]
        Task<string> GetOperatorUserNameAsync(Guid operatorUserGuid);

        [OperationContract]
        Task<IEnumerable<Client.Entities.Operator>> GetAllOperatorsAsync();

        [OperationContract]
        List<Client.Entities.Operator> GetOperators();

        [OperationContract]
        Task<IEnumerable<SimpleGuidKeyValuePair>> GetAllOperatorsAsSimpleGuidKeyValuePairAsync();

        [OperationContract]
        IEnumerable<SimpleGuidKeyValuePair> GetOperatorsAsSimpleGuidKeyValuePair();

        [OperationContract]
        void DeleteOperator(int operatorUserId);

        [OperationContract]
        void DeleteOperatorRole(int operatorRoleId);

        [OperationContract]
        Client.Entities.Operator UpdateOperator(Client.Entities.Operator o);

        [OperationContract]
        Client.Entities.Operator RegisterOperator(Client.Entities.Operator newOperator, string password);

        [OperationContract]
        GenericResult ChangePassword(int operatorId, string oldPassword, string newPassword);

        [OperationContract]
        GenericResult AdminChangePassword(int operatorId, string newPassword);

        [OperationContract]
        IList<SimpleKeyValuePair> GetAllRoles();

        [OperationContract]
        IList<string> GetOperatorsOperatorRoles(Int32 operatorUserId);

        [OperationContract]
        GenericResult AddRole(int operatorUserId, string selectedRole);

        [OperationContract]
        GenericResult RemoveRole(int operatorUserId, string selectedRole);

        [OperationContract]
        GenericResult RemoveRoles(int operatorUserId, string[] roles);

        [OperationContract]
        IEnumerable<System.Security.Claims.Claim> GetClaimsForRole(string role);

        [OperationContract]
        IEnumerable<Client.Entities.OperatorRole> GetOperatorRoles();

        [OperationContract]
        Client.Entities.OperatorRole UpdateOperatorRole(Client.Entities.OperatorRole operatorRole);

        [OperationContract]
        IEnumerable<System.Security.Claims.Claim> GetOperatorRoleClaimsForRole(int roleId);

        [OperationContract]
        void SaveRoleClaims(IEnumerable<System.Security.Claims.Claim> moduleRoleClaims, int operatorRoleId);

        [OperationContract]
        List<Guid> GetAllOrganizationGuids();

        [OperationContract]
        IEnumerable<Guid> GetAssignedOrganizationGuids(int operatorId);
    }
}

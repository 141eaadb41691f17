using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IOperatorService
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        Operator GetOperatorUser(int operatorUserId);

        [OperationContract]
        Task<Operator> GetOperatorAsync(int operatorUserId);

        [OperationContract]
        Task<string> GetOperatorUserNameAsync(Guid operatorUserGuid);

        [OperationContract]
        Task<IEnumerable<Operator>> GetAllOperatorsAsync();

        [OperationContract]
        IEnumerable<Operator> GetOperators();

        [OperationContract]
        Task<IEnumerable<SimpleGuidKeyValuePair>> GetAllOperatorsAsSimpleGuidKeyValuePairAsync();

        [OperationContract]
        IEnumerable<SimpleGuidKeyValuePair> GetOperatorsAsSimpleGuidKeyValuePair();

        [OperationContract]
        Operator RegisterOperator(Operator newOperator, string password);

        [OperationContract]
        Operator UpdateOperator(Operator o);

        [OperationContract]
        void DeleteOperator(int operatorUserId);

        [OperationContract]
        bool UsernameExists(string userName);

        [OperationContract]
        GenericResult ChangePassword(int operatorId, string oldPassword, string newPassword);

        [OperationContract]
        GenericResult AdminChangePassword(int operatorId, string newPassword);

        [OperationContract]
        IList<SimpleKeyValuePair> GetAllRoles();

        [OperationContract]
        IList<string> GetOperatorsOperatorRoles(int operatorUserId);

        [OperationContract]
        GenericResult AddRole(int operatorUserId, string selectedRole);

        [OperationContract]
        GenericResult RemoveRole(int operatorUserId, string selectedRole);

        [OperationContract]
        GenericResult RemoveRoles(int operatorUserId, string[] roles);

        [OperationContract]
        IEnumerable<OperatorRole> GetOperatorRoles();

        [OperationContract]
        OperatorRole UpdateOperatorRole(OperatorRole operatorRole);

        [OperationContract]
        void DeleteOperatorRole(int operatorRoleId);

        [OperationContract]
        IEnumerable<Claim> GetClaimsForRole(string role);

        [OperationContract]
        IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId);

        [OperationContract]
        void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId);

        [OperationContract]
        List<Guid> GetAllOrganizationGuids();

        [OperationContract]
        IEnumerable<Guid> GetAssignedOrganizationGuids(int operatorId);

        [OperationContract]
        List<Guid> GetParentAndDecendentsGuids(Guid parentGuid);
    }
}

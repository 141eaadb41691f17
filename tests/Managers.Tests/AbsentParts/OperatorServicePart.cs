using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Security.Claims;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core;

namespace Managers.Tests.AbsentParts
{
    /// <summary>
    /// Stands for 005's OperatorService (its WCF services are not in the build yet), which the
    /// organisation manager imports: every operation handed to the OperatorManager, as that
    /// service does.
    /// </summary>
    [Export(typeof(IOperatorService))]
    public class OperatorServicePart : IOperatorService
    {
        [Import] private OperatorManager _manager = null;

        public string Ping() => "Pong";
        public Operator GetOperatorUser(int operatorUserId) => _manager.GetOperatorUser(operatorUserId);
        public Task<Operator> GetOperatorAsync(int operatorUserId) => _manager.GetOperatorAsync(operatorUserId);
        public Task<string> GetOperatorUserNameAsync(Guid operatorUserGuid) => _manager.GetOperatorUserNameAsync(operatorUserGuid);
        public Task<IEnumerable<Operator>> GetAllOperatorsAsync() => Task.FromResult(_manager.GetOperators());
        public IEnumerable<Operator> GetOperators() => _manager.GetOperators();
        public Task<IEnumerable<SimpleGuidKeyValuePair>> GetAllOperatorsAsSimpleGuidKeyValuePairAsync() => _manager.GetAllOperatorsAsSimpleGuidKeyValuePairAsync();
        public IEnumerable<SimpleGuidKeyValuePair> GetOperatorsAsSimpleGuidKeyValuePair() => _manager.GetOperatorsAsSimpleGuidKeyValuePair();
        public Operator RegisterOperator(Operator newOperator, string password) => _manager.RegisterOperator(newOperator, password);
        public Operator UpdateOperator(Operator o) => _manager.UpdateOperator(o);
        public void DeleteOperator(int operatorUserId) => _manager.DeleteOperator(operatorUserId);
        public bool UsernameExists(string userName) => _manager.UsernameExists(userName);
        public GenericResult ChangePassword(int operatorId, string oldPassword, string newPassword) => _manager.ChangePassword(operatorId, oldPassword, newPassword);
        public GenericResult AdminChangePassword(int operatorId, string newPassword) => _manager.AdminChangePassword(operatorId, newPassword);
        public IList<SimpleKeyValuePair> GetAllRoles() => _manager.GetAllRoles();
        public IList<string> GetOperatorsOperatorRoles(int operatorUserId) => _manager.GetOperatorsOperatorRoles(operatorUserId);
        public GenericResult AddRole(int operatorUserId, string selectedRole) => _manager.AddRole(operatorUserId, selectedRole);
        public GenericResult RemoveRole(int operatorUserId, string selectedRole) => _manager.RemoveRole(operatorUserId, selectedRole);
        public GenericResult RemoveRoles(int operatorUserId, string[] roles) => _manager.RemoveRoles(operatorUserId, roles);
        public IEnumerable<OperatorRole> GetOperatorRoles() => _manager.GetOperatorRoles();
        public OperatorRole UpdateOperatorRole(OperatorRole operatorRole) => _manager.UpdateOperatorRole(operatorRole);
        public void DeleteOperatorRole(int operatorRoleId) => _manager.DeleteOperatorRole(operatorRoleId);
        public IEnumerable<Claim> GetClaimsForRole(string role) => _manager.GetClaimsForRole(role);
        public IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId) => _manager.GetOperatorRoleClaimsForRole(roleId);
        public void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId) => _manager.SaveRoleClaims(moduleRoleClaims, operatorRoleId);
        public List<Guid> GetAllOrganizationGuids() => _manager.GetAllOrganizationGuids();
        public IEnumerable<Guid> GetAssignedOrganizationGuids(int operatorId) => _manager.GetAssignedOrganizationGuids(operatorId);
        public List<Guid> GetParentAndDecendentsGuids(Guid parentGuid) => _manager.GetParentAndDecendentsGuids(parentGuid);
    }
}

/*
 * Exposes operator accounts, roles, role claims and organization lookups as a WCF service, passing
 * each request to the imported OperatorManager. Most operations run their manager call inside
 * ExecuteFaultHandledOperation from ManagerBase and carry a ClaimPermission demand on the
 * operators resource. The claim and organization lookups near the end call the manager directly.
 * Instances are per call, so each request starts from fields supplied by MEF and keeps nothing
 * afterwards. Registration, the operator, role and claim updates, and SaveRoleClaims are marked
 * TransactionScopeRequired, so WCF runs the manager's writes inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ServiceModel;
using System.Security.Claims;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading.Tasks;
using Sytaro.Business.Contracts;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Security;
using Sytaro.Core;
using Sytaro.Core.Context;
using Sytaro.Business.Managers;
using Sytaro.Security.Identity;
using System.Linq.Expressions;


namespace Sytaro.Business.Services.WCF
{
    /// <summary>
    /// Exported to MEF under the IOperatorService contract. PerCall gives every request its own
    /// instance, so ConcurrencyMode.Multiple never lets two requests share these fields.
    /// IncludeExceptionDetailInFaults set to false keeps exception details out of the faults sent
    /// to clients.
    /// </summary>
    [Export(typeof(IOperatorService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class OperatorService : ManagerBase, IOperatorService, IRoleClaimsProvider
    {
        [Import]
        private OperatorUserStore _operatorUserStore = null;
        [Import]
        private OperatorRoleStore _operatorRoleStore = null;
        [Import]
        private AuditLogManager _auditLogManager = null;
        [Import]
        private Sytaro.Core.Contracts.IRemovableDataRepositoryFactory _removableRepositoryFactory = null;
        /// <summary>
        /// Every operation below goes through this import. It stays null until MEF composition
        /// fills it, so a call made before composition fails with a null reference.
        /// </summary>
        [Import]
        private OperatorManager _operatorManager = null;

        /// <summary>
        /// Answers without touching the manager or any store, so a reply only shows that the
        /// service host is reachable.
        /// </summary>
        public string Ping()
        {
            return "Pong";
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public Operator GetOperatorUser(int operatorUserId)
        {
            // The manager call runs inside ManagerBase's ExecuteFaultHandledOperation. The wrapped
            // methods below follow the same pattern.
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.GetOperatorUser(operatorUserId);
            });
        }


        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public async Task<Operator> GetOperatorAsync(int operatorUserId)
        {
            // The lambda returns the manager's Task unawaited. The wrapper hands that task back,
            // and it is awaited here.
            return await ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.GetOperatorAsync(operatorUserId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public async Task<string> GetOperatorUserNameAsync(Guid operatorUserGuid)
        {
            return await ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.GetOperatorUserNameAsync(operatorUserGuid);
            });
        }


        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public async Task<IEnumerable<SimpleGuidKeyValuePair>> GetAllOperatorsAsSimpleGuidKeyValuePairAsync()
        {
            return await ExecuteFaultHandledOperation(
                () => _operatorManager.GetAllOperatorsAsSimpleGuidKeyValuePairAsync());            
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<SimpleGuidKeyValuePair> GetOperatorsAsSimpleGuidKeyValuePair()
        {
            return ExecuteFaultHandledOperation(
                () => _operatorManager.GetOperatorsAsSimpleGuidKeyValuePair());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public async Task<IEnumerable<Operator>> GetAllOperatorsAsync()
        {
            // Runs the synchronous GetOperators, including its fault-handled manager call, on a
            // thread-pool thread so callers get an awaitable result.
            return await Task.Run(() => GetOperators());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<Operator> GetOperators()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.GetOperators();
            }
            );
        }

        /// <summary>
        /// With TransactionScopeRequired, WCF commits the registration when the method returns
        /// normally and rolls it back if an exception escapes.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "create")]
        public Operator RegisterOperator(Operator newOperator, string password)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.RegisterOperator(newOperator, password);
                
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public GenericResult ChangePassword(int operatorUserId, string oldPassword, string newPassword)
        {
            // This path sends the old password to the manager together with the new one, and it
            // needs only the operators update operation.
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.ChangePassword(operatorUserId, oldPassword, newPassword);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "changepassword")]
        public GenericResult AdminChangePassword(int operatorUserId, string newPassword)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // The old password is not supplied here. The manager receives false as its third
                // argument, and the caller must hold the separate changepassword operation.
                return _operatorManager.AdminChangePassword(operatorUserId, newPassword, false);
            });
        }

        /// <summary>
        /// The update runs in a WCF transaction, so a throw from the manager leaves the stored
        /// operator unchanged by this call.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public Operator UpdateOperator(Operator o)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.UpdateOperator(o);
            });

        }

        /// <summary>
        /// Deleting an operator and deleting an operator role (below) both demand the operators
        /// delete operation.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "delete")]
        public void DeleteOperator(int operatorUserId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                _operatorManager.DeleteOperator(operatorUserId);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "delete")]
        public void DeleteOperatorRole(int operatorRoleId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                _operatorManager.DeleteOperatorRole(operatorRoleId);
            });
        }

        /// <summary>
        /// Lets a client check a user name before calling RegisterOperator, under the operators
        /// read operation.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public bool UsernameExists(string userName)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.UsernameExists(userName);
            });
        }

        public IList<SimpleKeyValuePair> GetAllRoles()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.GetAllRoles();
            });
        }

        public IList<string> GetOperatorsOperatorRoles(int operatorUserId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.GetOperatorsOperatorRoles(operatorUserId);
            });
        }

        /// <summary>
        /// Attaching a role to an operator is gated by the operators create operation, while
        /// RemoveRole and RemoveRoles below need delete.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "create")]
        public GenericResult AddRole(int operatorUserId, string selectedRole)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.AddRole(operatorUserId, selectedRole);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "delete")]
        public GenericResult RemoveRole(int operatorUserId, string selectedRole)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.RemoveRole(operatorUserId, selectedRole);
            });
        }

        /// <summary>
        /// The whole array goes to the manager in one call, which returns a single GenericResult
        /// for all the roles.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "delete")]
        public GenericResult RemoveRoles(int operatorUserId, string[] roles)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.RemoveRoles(operatorUserId, roles);
            });
        }

        public IEnumerable<Sytaro.Business.Entities.OperatorRole> GetOperatorRoles()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.GetOperatorRoles();
            });
        }

        /// <summary>
        /// The role update runs inside a WCF transaction that commits only when the manager returns
        /// without throwing.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public Sytaro.Business.Entities.OperatorRole UpdateOperatorRole(Sytaro.Business.Entities.OperatorRole operatorRole)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                return _operatorManager.UpdateOperatorRole(operatorRole);
                
            });
        }

        /// <summary>
        /// From here to the end, calls reach the manager without ExecuteFaultHandledOperation. This
        /// method looks claims up by role name, while the next one takes a numeric role id.
        /// </summary>
        public IEnumerable<Claim> GetClaimsForRole(string role)
        {
            return _operatorManager.GetClaimsForRole(role);
        }

        public IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId)
        {
            return _operatorManager.GetOperatorRoleClaimsForRole(roleId);
        }

        public List<Guid> GetAllOrganizationGuids()
        {
            return _operatorManager.GetAllOrganizationGuids();
        }

        /// <summary>
        /// Returns the organization guids the manager has assigned to one operator, next to
        /// GetAllOrganizationGuids, which lists every organization guid.
        /// </summary>
        public IEnumerable<Guid> GetAssignedOrganizationGuids(int operatorUserId)
        {
            return _operatorManager.GetAssignedOrganizationGuids(operatorUserId);
        }

        public List<Guid> GetParentAndDecendentsGuids(Guid parentGuid)
        {
            return _operatorManager.GetParentAndDecendentsGuids(parentGuid);
        }

        /// <summary>
        /// Stores the claim set for one operator role under a WCF transaction, so a failure
        /// part-way leaves none of the claims committed by this call.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = true)]
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "create")]
        public void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId)
        {
            _operatorManager.SaveRoleClaims(moduleRoleClaims, operatorRoleId);
        }
    }
}

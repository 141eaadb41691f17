/*
 * Gives client code access to operator accounts, passwords, roles, role claims and organization
 * assignments by forwarding each call to the inherited IOperatorService Channel. The class also
 * acts as an IRoleClaimsProvider, but its explicit GetParentAndDecendentsGuids member throws
 * instead of calling the service. Synchronous and Task-returning variants of similar queries sit
 * side by side, so callers choose one per context.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.ServiceModel;
using Sytaro.Security;

namespace Sytaro.Client.Proxies
{
	/// <summary>
	/// OperatorClient
	/// </summary>
	public class OperatorClient : OperatorUserClientBase<IOperatorService>, IOperatorService, IRoleClaimsProvider
	{
		#region Constructors

		public OperatorClient
			(Binding binding, System.ServiceModel.EndpointAddress address, ISecurityTokenProvider tokenProvider) : base
			(
				binding, address, tokenProvider
			)
		{
		}

		#endregion

		#region IOperatorService Members

		public string Ping()
		{
			return Channel.Ping();
		}

		/// <summary>
		/// Because of the await, a failure while starting the channel call is delivered through the
		/// returned task instead of being thrown to the caller at once.
		/// </summary>
		public async Task<Client.Entities.Operator> GetOperatorAsync(int operatorUserId)
		{
			return await Channel.GetOperatorAsync(operatorUserId);
		}

		/// <summary>
		/// Unlike GetOperatorAsync, the channel's task is returned directly, so an exception raised
		/// while starting the call propagates synchronously to the caller.
		/// </summary>
		public Task<string> GetOperatorUserNameAsync(Guid operatorUserGuid)
		{
			return Channel.GetOperatorUserNameAsync(operatorUserGuid);
		}
		
		public async Task<IEnumerable<Client.Entities.Operator>> GetAllOperatorsAsync()
		{
			return await Channel.GetAllOperatorsAsync();
		}

		public List<Client.Entities.Operator> GetOperators()
		{
			return Channel.GetOperators();
		}

		public Task<IEnumerable<SimpleGuidKeyValuePair>> GetAllOperatorsAsSimpleGuidKeyValuePairAsync()
		{
			return Channel.GetAllOperatorsAsSimpleGuidKeyValuePairAsync();
		}

		public IEnumerable<SimpleGuidKeyValuePair> GetOperatorsAsSimpleGuidKeyValuePair()
		{
			return Channel.GetOperatorsAsSimpleGuidKeyValuePair();
		}

		public void DeleteOperator(int operatorUserId)
		{
			Channel.DeleteOperator(operatorUserId);
		}

		public void DeleteOperatorRole(int operatorRoleId)
		{
			Channel.DeleteOperatorRole(operatorRoleId);
		}

		public Client.Entities.Operator UpdateOperator(Client.Entities.Operator o)
		
		{
			return Channel.UpdateOperator(o);
		}

		/// <summary>
		/// The password is sent as a separate argument next to the operator entity, and the
		/// operator returned is the service's result.
		/// </summary>
		public Client.Entities.Operator RegisterOperator
			(Client.Entities.Operator newOperator, string password)
		{
			return Channel.RegisterOperator(newOperator, password);
		}
		
		/// <summary>
		/// The outcome is reported through the returned GenericResult, which this proxy passes back
		/// without inspecting.
		/// </summary>
		public GenericResult ChangePassword(int operatorId, string oldPassword, string newPassword)
		{
			return Channel.ChangePassword(operatorId, oldPassword, newPassword);
		}

		/// <summary>
		/// Unlike ChangePassword, no old password is sent.
		/// </summary>
		public GenericResult AdminChangePassword(int operatorId, string newPassword)
		{
			return Channel.AdminChangePassword(operatorId, newPassword);
		}

		public IList<SimpleKeyValuePair> GetAllRoles()
		{
			return Channel.GetAllRoles();
		}

		public IList<string> GetOperatorsOperatorRoles(Int32 operatorUserId)
		{
			return Channel.GetOperatorsOperatorRoles(operatorUserId);
		}

		public GenericResult AddRole(int operatorUserId, string selectedRole)
		{
			return Channel.AddRole(operatorUserId, selectedRole);
		}

		public GenericResult RemoveRole(int operatorUserId, string selectedRole)
		{
			return Channel.RemoveRole(operatorUserId, selectedRole);
		}

		/// <summary>
		/// The whole roles array goes in one service call instead of one RemoveRole call per role.
		/// </summary>
		public GenericResult RemoveRoles(int operatorUserId, 
										 string[] roles)
		{
			return Channel.RemoveRoles(operatorUserId, roles);
		}

		public IEnumerable<System.Security.Claims.Claim> GetClaimsForRole(string role)
		{
			return Channel.GetClaimsForRole(role);
		}

		public IEnumerable<Client.Entities.OperatorRole> GetOperatorRoles()
		{
			return Channel.GetOperatorRoles();
		}
		
		public Client.Entities.OperatorRole UpdateOperatorRole(Client.Entities.OperatorRole operatorRole)
		{
			return Channel.UpdateOperatorRole(operatorRole);
		}

		public IEnumerable<System.Security.Claims.Claim> GetOperatorRoleClaimsForRole(int roleId)
		{
			return Channel.GetOperatorRoleClaimsForRole(roleId);
		}

		public void SaveRoleClaims
			(IEnumerable<System.Security.Claims.Claim> moduleRoleClaims, int operatorRoleId)
		{
			Channel.SaveRoleClaims(moduleRoleClaims, operatorRoleId);
		}

		public List<Guid> GetAllOrganizationGuids()
		{
			return Channel.GetAllOrganizationGuids();
		}
		
		/// <summary>
		/// As an explicit implementation, this is reachable only through an IRoleClaimsProvider
		/// reference, and each call throws NotSupportedException without contacting the service.
		/// </summary>
		List<Guid> IRoleClaimsProvider.GetParentAndDecendentsGuids(Guid parentGuid)
		{
			throw new NotSupportedException();
		}

		public IEnumerable<Guid> GetAssignedOrganizationGuids(int operatorId)
		{
			return Channel.GetAssignedOrganizationGuids(operatorId);
		}
		#endregion
	}
}

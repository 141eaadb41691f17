/*
 * Forwards user operations to the inherited IUserService Channel: lookup, update, deletion or
 * removal, import, export, portraits and filtered searches. Several operations come in pairs that
 * differ only in shape: synchronous and Task-returning loads and updates, and filtered searches
 * that return either ids or full users. Each method passes its arguments through unchanged and
 * returns the service's result as it is.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Threading.Tasks;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.ServiceModel;

namespace Sytaro.Client.Proxies
{
	public class UserClient : OperatorUserClientBase<IUserService>, IUserService
	{
		#region Constructor

		public UserClient(Binding binding, System.ServiceModel.EndpointAddress address, ISecurityTokenProvider securityTokenProvider) :
			base(binding, address, securityTokenProvider)
		{
		}

		#endregion

		#region IUserService Members

		/// <summary>
		/// Removes the user from the database
		/// </summary>
		/// <param name="userId"></param>
		public void DeleteUser(int userId)
		{
			Channel.DeleteUser(userId);
		}

		/// <summary>
		/// RemoveUser and DeleteUser are separate service operations, and this proxy adds nothing
		/// to tell them apart, so the difference lies in the service.
		/// </summary>
		public void RemoveUser(int userId)
		{
			Channel.RemoveUser(userId);
		}

		/// <summary>
		/// Marks the user records as removed so they can be excluded from certain queries
		/// </summary>
		/// <param name="userIds"></param>
		public void RemoveUsers(IEnumerable<Int32> userIds)
		{
			Channel.RemoveUsers(userIds);
		}

		public User[] GetAllUsers()
		{
			return Channel.GetAllUsers();
		}

		public IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair()
		{
			return Channel.GetUsersAsKeyValuePair();
		}

		/// <summary>
		/// The channel's task is returned without await, so an exception raised while starting the
		/// call surfaces synchronously instead of through the task.
		/// </summary>
		public Task<User[]> GetAllUsersAsync()
		{
			return Channel.GetAllUsersAsync();
		}

		public User GetUser(int userId)
		{
			return Channel.GetUser(userId);
		}

		public User GetUserByExternalId(string externalId)
		{
			return Channel.GetUserByExternalId(externalId);
		}

		public User UpdateUser(User user)
		{
			return Channel.UpdateUser(user);
		}

		public Task<User> UpdateUserAsync(User user)
		{
			return Channel.UpdateUserAsync(user);
		}

		public ImportResults<ImportUserDTO> ImportUser(ImportUserDTO user)
		{
			return Channel.ImportUser(user);
		}

		public Media GetUserPortrait(int userId)
		{
			return Channel.GetUserPortrait(userId);
		}

		public User UpdatePortraitForUser(User user, Media media)
		{
			return Channel.UpdatePortraitForUser(user, media);
		}

		public User DeletePortraitFromUser(User user)
		{
			return Channel.DeletePortraitFromUser(user);
		}

		/// <summary>
		/// This uses the same filter group as GetUsersUsingFilters but returns only ids, for when
		/// full User records are not needed.
		/// </summary>
		public IEnumerable<int> GetUsersByIdUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
		{
			return Channel.GetUsersByIdUsingFilters(filterGroup);
		}

		public IEnumerable<User> GetUsersUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
		{
			return Channel.GetUsersUsingFilters(filterGroup);
		}
		public IEnumerable<ExportUserDTO> GetUsersForExport()
		{
			return Channel.GetUsersForExport();
		}
		#endregion
	}
}

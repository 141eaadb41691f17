using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ServiceModel;

using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core;
using Sytaro.Core.Enums.AdvancedFilter;


namespace Sytaro.Business.Services.WCF
{
	/// <summary>
	/// Exception details are returned in faults in debug builds only, and each call gets a
	/// fresh instance that may run concurrently with others.
	/// </summary>
	[Export(typeof(IUserService))]
#if DEBUG
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = true)]
#else
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple, ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
#endif
	public class UserService : IUserService
	{
		[Import]
		private UserManager _userManager;

		/// <summary>
		/// MEF sets [Import] fields only after the constructor returns, so the field is always null
		/// here. This fallback gives a working manager when WCF creates the instance without MEF; a
		/// later MEF composition replaces it.
		/// </summary>
		public UserService()
		{
			if (_userManager == null)
			{
				_userManager = new UserManager();
			}
		}

		/// <summary>
		/// Runs inside a transaction scope that completes automatically on normal return and rolls
		/// back if an exception escapes.
		/// </summary>
		[OperationBehavior(TransactionScopeRequired = true)]
		public ImportResults<User> ActiveDirectoryImportUser(User user)
		{
			return this._userManager.ActiveDirectoryImportUser(user);
		}

		public User DeletePortraitFromUser(User user)
		{
			return this._userManager.DeletePortraitFromUser(user);
		}

		public void DeleteUser(int userId)
		{
			this._userManager.DeleteUser(userId);
		}

		public User[] GetAllUsers()
		{
			return this._userManager.GetAllUsers();
		}

		public User GetUser(int userId)
		{
			return this._userManager.GetUser(userId);
		}

		public User GetUserByExternalId(string externalId)
		{
			return this._userManager.GetUserByExternalId(externalId);
		}

		public IDictionary<string, int> GetUserCountGroupedByEmailAddress(bool showDeleted = false)
		{
			return this._userManager.GetUserCountGroupedByEmailAddress(showDeleted);
		}

		public Media GetUserPortrait(int userId)
		{
			return this._userManager.GetUserPortrait(userId);
		}

		/// <summary>
		/// The defaults apply only to direct C# callers; WCF clients always send explicit values.
		/// </summary>
		public Media GetUserPortraitResized(int userId, int width = 0, int height = 0)
		{
			return this._userManager.GetUserPortraitResized(userId, width, height);
		}

		public IEnumerable<SimpleKeyValuePair> GetUsersAsKeyValuePair()
		{
			return this._userManager.GetUsersAsKeyValuePair();
		}

		public IEnumerable<int> GetUsersByIdUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
		{
			return this._userManager.GetUsersByIdUsingFilters(filterGroup);
		}

		public IEnumerable<User> GetUsersUsingFilters(AdvancedFilterGroup<UserSearchableProperties, UsingRule, string> filterGroup)
		{
			return this._userManager.GetUsersUsingFilters(filterGroup);
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		public ImportResults<ImportUserDTO> ImportUser(ImportUserDTO user)
		{
			return this._userManager.ImportUser(user);
		}

		/// <summary>
		/// Unlike the import and update operations, the remove and delete operations declare no
		/// transaction scope of their own.
		/// </summary>
		public void RemoveUser(int userId)
		{
			this._userManager.RemoveUser(userId);
		}

		public void RemoveUsers(IEnumerable<int> userIds)
		{
			this._userManager.RemoveUsers(userIds);
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		public User UpdatePortraitForUser(User user, Media media)
		{
			return this._userManager.UpdatePortraitForUser(user, media);
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		public User UpdateUser(User user)
		{
			return this._userManager.UpdateUser(user);
		}

		public IEnumerable<ExportUserDTO> GetUsersForExport()
		{
			return _userManager.GetUsersForExport();
		}
	}
}

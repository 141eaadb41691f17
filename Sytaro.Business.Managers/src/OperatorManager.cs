/*
 * Manages operator accounts, roles, role claims and organization membership on top of ASP.NET
 * Identity stores that MEF injects into a single shared instance. Account and role operations
 * build a fresh OperatorUserManager or OperatorRoleManager over the imported stores, usually
 * inside ExecuteFaultHandledOperation. Private mappers convert between Identity entities and the
 * business Operator and OperatorRole types. Most changes are then recorded through the imported
 * audit log service. Claim and organization queries instead open their own SytaroIdentityDbContext
 * for each call and dispose it before returning. Operator id 1, the current caller and role id 1
 * are refused for deletion, and the mappers' CanDelete flags follow the same rule.
 */
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Exceptions;
using Sytaro.Data.Contexts;
using Sytaro.Repositories;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Sytaro.Security.Identity.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using OperatorRole = Sytaro.Business.Entities.OperatorRole;

namespace Sytaro.Business.Managers
{
	/// <summary>
	/// With CreationPolicy.Shared the container hands every importer one instance, so the imported
	/// stores and services below are shared by all callers of this manager.
	/// </summary>
	[Export(typeof(OperatorManager))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class OperatorManager : ManagerBase, IRoleClaimsProvider, ILoggable
	{
		/// <summary>
		/// Filled by MEF import, or directly by the two-argument constructor; every user manager in
		/// this class is built over this store.
		/// </summary>
		[Import]
		private OperatorUserStore _operatorUserStore;

		/// <summary>
		/// Filled by MEF import, or directly by the two-argument constructor; every role manager in
		/// this class is built over this store.
		/// </summary>
		[Import]
		private OperatorRoleStore _operatorRoleStore;

		/// <summary>
		/// Receives an EventCodes value and the affected business entity after operator and role
		/// changes.
		/// </summary>
		[Import]
		private Business.Contracts.ServiceContracts.IAuditLogService _auditLogManager;

		/// <summary>
		/// Only assigned by import; used to reach the organization repository that supplies the
		/// master organization for new operators and new roles.
		/// </summary>
		[Import]
		private IRemovableDataRepositoryFactory _removableRepositoryFactory;

		/// <summary>
		/// Used by MEF composition; the imported fields are assigned after this constructor runs.
		/// </summary>
		public OperatorManager() : base()
		{
			Console.WriteLine("OperatorManager()");
		}

		/// <summary>
		/// Assigns the two stores directly; the audit service and repository factory still depend
		/// on MEF import.
		/// </summary>
		public OperatorManager(OperatorUserStore operatorUserStore,
			OperatorRoleStore operatorRoleStore) : base()
		{
			Console.WriteLine("OperatorManager (OperatorUserStore operatorUserStore, OperatorRoleStore operatorRoleStore)");
			_operatorUserStore = operatorUserStore;
			_operatorRoleStore = operatorRoleStore;
		}

		/// <summary>
		/// Builds the strict manager used by ChangePassword, UpdateOperator and the non-bypass path
		/// of AdminChangePassword: user names may contain non-alphanumeric characters, emails need
		/// not be unique, passwords must pass SytaroPasswordValidator and are hashed with the
		/// Argon2 hasher.
		/// </summary>
		private OperatorUserManager CreateConfiguredOperatorUserManager()
		{
			var manager = new OperatorUserManager(_operatorUserStore);
			manager.UserValidator = new UserValidator<OperatorUser, int>(manager)
			{
				AllowOnlyAlphanumericUserNames = false,
				RequireUniqueEmail = false
			};
			manager.PasswordValidator = new SytaroPasswordValidator();
			manager.PasswordHasher = new SytaroArgon2PasswordHasher();
			return manager;
		}

		/// <summary>
		/// Creates a user manager specifically for admin password reset that bypasses strict password complexity validation.
		/// This allows administrators to set passwords that may not meet normal complexity requirements.
		/// </summary>
		/// <returns>Configured OperatorUserManager with relaxed validation for admin password resets</returns>
		private OperatorUserManager CreateAdminPasswordResetManager()
		{
			var logger = LoggerManager.GetLogger(typeof(OperatorManager));
			this.Log(new LogEntry(LoggingEventType.Trace, "CreateAdminPasswordResetManager: Creating manager with minimal password validation", null));

			var manager = new OperatorUserManager(_operatorUserStore);
			// Same user rules as the strict manager, so only the password rules differ between the
			// two factories.
			manager.UserValidator = new UserValidator<OperatorUser, int>(manager)
			{
				AllowOnlyAlphanumericUserNames = false,
				RequireUniqueEmail = false
			};

			// Use a minimal password validator that bypasses complexity rules
			manager.PasswordValidator = new PasswordValidator
			{
				RequiredLength = 1,
				RequireNonLetterOrDigit = false,
				RequireDigit = false,
				RequireLowercase = false,
				RequireUppercase = false
			};

			// Still use the same password hasher to maintain security and compatibility
			manager.PasswordHasher = new SytaroArgon2PasswordHasher();

			this.Log(new LogEntry(LoggingEventType.Trace, "CreateAdminPasswordResetManager: Manager created with minimal validation rules", null));

			return manager;
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "read")]
		public Operator GetOperatorUser(int operatorUserId)
		{
			// Blocks on the async lookup; because it goes through Task.Result, a missing operator
			// reaches the caller as an AggregateException wrapping the NotFoundException. Several
			// audit calls below use this method, so they throw for an unknown id.
			return GetOperatorAsync(operatorUserId).Result;
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "read")]
		public async Task<Operator> GetOperatorAsync(int operatorUserId)
		{
			// The store returns null when no user has this id, which is turned into
			// NotFoundException below.
			var ou = await _operatorUserStore.FindByIdAsync(operatorUserId);

			if (ou == null)
			{
				throw new NotFoundException("An operator with the supplied ID was not found");
			}

			return OperatorMapper(ou);
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "read")]
		public async Task<string> GetOperatorUserNameAsync(Guid operatorUserGuid)
		{
			// Only the UserName column is projected, so a null result means no user row matched
			// the GUID.
			var username = await _operatorUserStore.Users
				.Where(u => u.OperatorUserGuid == operatorUserGuid)
				.Select(u => u.UserName)
				.FirstOrDefaultAsync();

			if (username == null)
			{
				throw new NotFoundException("An operator with the supplied OperatorUserGuid was not found");
			}

			return username;
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "read")]
		public async Task<IEnumerable<SimpleGuidKeyValuePair>> GetAllOperatorsAsSimpleGuidKeyValuePairAsync()
		{
			// Runs the synchronous query on a thread-pool thread rather than using an async EF
			// query.
			return await Task.Run(() => GetOperatorsAsSimpleGuidKeyValuePair());
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "read")]
		public IEnumerable<SimpleGuidKeyValuePair> GetOperatorsAsSimpleGuidKeyValuePair()
		{
			// ToList loads every user before mapping; the returned Select is lazy over that
			// in-memory list, so mapping runs when the caller enumerates. CanDelete is not
			// computed here.
			var operatorList = _operatorUserStore.Users.ToList();
			return operatorList.Select(ou => SimpleGuidKeyValuePairMapper(ou));
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "read")]
		public IEnumerable<Operator> GetOperators()
		{
			// Read before the lambda and passed to the mapper so that the caller's own row and id
			// 1 come back with CanDelete false.
			int currentId = System.Security.Claims.ClaimsPrincipal.Current.Identity.PreferredUserId();
			return ExecuteFaultHandledOperation(() =>
			{
				var operatorList = _operatorUserStore.Users.ToList();
				return operatorList.Select(ou => OperatorMapper(ou, currentId));
			});
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "create")]
		public Operator RegisterOperator(Operator newOperator, string password)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				// Built without the validator and hasher settings of
				// CreateConfiguredOperatorUserManager, so Create uses whatever OperatorUserManager
				// sets up by itself.
				var manager = new OperatorUserManager(_operatorUserStore);
				var newUser = new OperatorUser();
				// Copies only the profile fields; the password is passed to Create, which hashes
				// it.
				UpdateOperatorMapper(newOperator, ref newUser);
				var result = manager.Create(newUser, password);
				if (result.Succeeded)
				{
					// The audit entry records the submitted entity, which does not yet carry the
					// database-assigned id.
					_auditLogManager.LogEvent(EventCodes.OPERATOR_CREATE, newOperator);
					// Re-read by name to obtain the stored user with its generated Id, which the
					// organization link needs.
					var operatorUser = manager.FindByName(newOperator.UserName);
					if (operatorUser != null)
					{
						var operatorOrganizationRepository = _removableRepositoryFactory.GetRepository<IOperatorOrganizationRepository>();

						// A new identity context is created for the master-organization lookup,
						// and the new user is then linked to that organization through the store.
						var masterOrganization = operatorOrganizationRepository.GetMasterOrganization(SytaroIdentityDbContext.Create());

						_operatorUserStore.CreateOrganizationOperatorUser(operatorUser.Id, masterOrganization.OperatorOrganizationGuid);

						return OperatorMapper(operatorUser);
					}
				}

				// Reached when Create fails or the user cannot be re-read; the IdentityResult
				// errors are not returned to the caller.
				return null;
			});
		}

		/// <summary>
		/// Change an operator's password using the standard password change process.
		/// This method can be used by operators to change their own password.
		/// </summary>
		/// <param name="operatorUserId">The id of the operator that will have its password changed</param>
		/// <param name="oldPassword">The current password of the operator</param>
		/// <param name="newPassword">The new password to set for the operator</param>
		/// <returns>Result indicating success or failure with error messages</returns>
		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "update")]
		public GenericResult ChangePassword(int operatorUserId, string oldPassword, string newPassword)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				this.Log(new LogEntry(LoggingEventType.Information, $"ChangePassword started for operator {operatorUserId}", null));
				// ChangePassword verifies oldPassword against the stored hash and validates
				// newPassword with SytaroPasswordValidator before storing the new hash.
				var manager = CreateConfiguredOperatorUserManager();

				// Change the password
				var result = manager.ChangePassword(operatorUserId, oldPassword, newPassword);

				// If successful, log which algorithm the password hash uses
				if (result.Succeeded)
				{
					this.Log(new LogEntry(LoggingEventType.Information, $"ChangePassword succeeded for operator {operatorUserId}", null));

					// Get the updated user and check the password hash format
					var operatorUser = manager.FindById(operatorUserId);
					if (operatorUser != null && !string.IsNullOrEmpty(operatorUser.PasswordHash))
					{
						// Check if hash is Argon2 format (starts with 0x01)
						var hashBytes = Convert.FromBase64String(operatorUser.PasswordHash);
						// Only a first byte of 0x01 or 0x00 produces a log line; any other first
						// byte is logged as neither.
						if (hashBytes.Length > 0 && hashBytes[0] == 0x01)
						{
							this.Log(new LogEntry(LoggingEventType.Information, $"Password hash updated to Argon2 for operator {operatorUserId}", null));
						}
						else if (hashBytes.Length > 0 && hashBytes[0] == 0x00)
						{
							this.Log(new LogEntry(LoggingEventType.Information, $"Password hash remains PBKDF2 for operator {operatorUserId}", null));
						}
					}
				}
				else
				{
					// IdentityResult.Errors holds plain strings, so joining gives one readable
					// line such as "Incorrect password., Passwords must have at least one digit."
					var errorMessage = string.Join(", ", result.Errors);
					this.Log(new LogEntry(LoggingEventType.Error, $"ChangePassword failed for operator {operatorUserId}. Errors: {errorMessage}", null));
				}

				// Logged whether the change succeeded or not; GetOperatorUser throws here if the
				// id does not exist.
				_auditLogManager.LogEvent(EventCodes.OPERATOR_UPDATE, GetOperatorUser(operatorUserId));

				return ResultConverter(result);
			});
		}

		/// <summary>
		/// Reset an operator's password using the administrative password reset process.
		/// Uses relaxed validation rules to allow administrators to set passwords that may not meet normal complexity requirements.
		/// </summary>
		/// <param name="operatorUserId">The id of the operator that will have its password reset</param>
		/// <param name="newPassword">The new password to set for the operator</param>
		/// <param name="bypassValidation">If true, bypasses strict password validation rules for admin override</param>
		/// <returns>Result indicating success or failure with error messages</returns>
		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "changepassword")]
		public GenericResult AdminChangePassword(int operatorUserId, string newPassword, bool bypassValidation = false)
		{
			// This log line is written before ExecuteFaultHandledOperation, so it appears even if
			// the wrapper itself fails.
			this.Log(new LogEntry(LoggingEventType.Information, $"AdminChangePassword started for operator {operatorUserId}, bypassValidation: {bypassValidation}", null));

			return ExecuteFaultHandledOperation(() =>
			{
				// The catch only logs and rethrows, leaving the handling of the exception to
				// ExecuteFaultHandledOperation.
				try
				{
					// Validate input parameters
					if (operatorUserId <= 0)
					{
						// Ids of zero or less are rejected before any store access.
						this.Log(new LogEntry(LoggingEventType.Error, $"AdminChangePassword failed: Invalid operatorUserId {operatorUserId}", null));
						return GenericResult.Failed("Invalid operator user ID");
					}

					if (string.IsNullOrEmpty(newPassword))
					{
						this.Log(new LogEntry(LoggingEventType.Error, $"AdminChangePassword failed: New password is null or empty for operator {operatorUserId}", null));
						// Checked here because the relaxed validator's RequiredLength of 1 would
						// otherwise be the only guard against an empty password.
						return GenericResult.Failed("New password cannot be null or empty");
					}

					this.Log(new LogEntry(LoggingEventType.Trace, $"AdminChangePassword: Creating operator user manager with bypassValidation={bypassValidation}", null));

					// Create manager with appropriate password validation settings
					var manager = bypassValidation ? CreateAdminPasswordResetManager() : CreateConfiguredOperatorUserManager();

					// With bypassValidation true a one-character password such as "a" passes; with
					// false the same password must satisfy SytaroPasswordValidator, and
					// ResetPassword reports the failure in its result.
					this.Log(new LogEntry(LoggingEventType.Trace, "AdminChangePassword: Setting up data protection provider", null));

					// Set up data protection provider for password reset token
					var provider = new Microsoft.Owin.Security.DataProtection.DpapiDataProtectionProvider("SytaroACS");
					// GeneratePasswordResetToken requires a UserTokenProvider and throws without
					// one; the DPAPI-protected token is generated and consumed within this same
					// call, never leaving the method.
					manager.UserTokenProvider = new Microsoft.AspNet.Identity.Owin.DataProtectorTokenProvider<OperatorUser, int>(
						provider.Create("UserToken"));

					this.Log(new LogEntry(LoggingEventType.Trace, $"AdminChangePassword: Generating password reset token for operator {operatorUserId}", null));

					// The reset token stands in for the old password, letting an administrator set
					// a new one without knowing the current one.
					var passwordResetToken = manager.GeneratePasswordResetToken(operatorUserId);

					if (string.IsNullOrEmpty(passwordResetToken))
					{
						this.Log(new LogEntry(LoggingEventType.Error, $"AdminChangePassword failed: Failed to generate reset token for operator {operatorUserId}", null));
						return GenericResult.Failed("Failed to generate password reset token");
					}

					this.Log(new LogEntry(LoggingEventType.Trace, $"AdminChangePassword: Logging audit event for operator {operatorUserId}", null));

					// Log the audit event
					_auditLogManager.LogEvent(EventCodes.OPERATOR_UPDATE, GetOperatorUser(operatorUserId));

					this.Log(new LogEntry(LoggingEventType.Trace, $"AdminChangePassword: Attempting to reset password for operator {operatorUserId}", null));

					// Perform the password reset
					var result = manager.ResetPassword(operatorUserId, passwordResetToken, newPassword);

					if (result.Succeeded)
					{
						this.Log(new LogEntry(LoggingEventType.Information, $"AdminChangePassword succeeded for operator {operatorUserId}", null));

						// Verify the password hash is using the correct algorithm
						var operatorUser = manager.FindById(operatorUserId);
						if (operatorUser != null && !string.IsNullOrEmpty(operatorUser.PasswordHash))
						{
							var hashBytes = Convert.FromBase64String(operatorUser.PasswordHash);
							if (hashBytes.Length > 0 && hashBytes[0] == 0x01)
							{
								this.Log(new LogEntry(LoggingEventType.Information, $"Password hash updated to Argon2 for operator {operatorUserId}", null));
							}
							else if (hashBytes.Length > 0 && hashBytes[0] == 0x00)
							{
								this.Log(new LogEntry(LoggingEventType.Information, $"Password hash remains PBKDF2 for operator {operatorUserId}", null));
							}
						}
					}
					else
					{
						var errorMessage = string.Join(", ", result.Errors);
						this.Log(new LogEntry(LoggingEventType.Error, $"AdminChangePassword failed for operator {operatorUserId}. Errors: {errorMessage}", null));
					}

					// Failure errors are copied into the GenericResult so the caller sees the
					// validator messages.
					var genericResult = ResultConverter(result);

					this.Log(new LogEntry(LoggingEventType.Trace, $"AdminChangePassword: Converted result for operator {operatorUserId} - Success: {genericResult.Succeeded}, Errors: {string.Join(", ", genericResult.Errors)}", null));

					return genericResult;
				}
				catch (Exception ex)
				{
					this.Log(new LogEntry(LoggingEventType.Error, $"AdminChangePassword threw exception for operator {operatorUserId}, bypassValidation: {bypassValidation}", ex));
					throw;
				}
			});
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "update")]
		public Operator UpdateOperator(Operator o)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = CreateConfiguredOperatorUserManager();
				// If no user has this id the result is null and the mapper's first assignment
				// throws inside the wrapper.
				var existingUser = manager.FindById(o.OperatorUserId);
				var user = existingUser;
				// Only the six profile fields are overwritten; password hash, lockout data and
				// other stored values carry over from the loaded user.
				UpdateOperatorMapper(o, ref user);
				// Update runs the configured UserValidator; a validation failure returns null
				// without an audit entry.
				var result = manager.Update(user);
				if (!result.Succeeded)
				{
					return null;
				}
				// Re-read so the returned Operator reflects what was stored, while the audit entry
				// records the submitted entity.
				var updatedOperatorUser = manager.FindById(o.OperatorUserId);

				_auditLogManager.LogEvent(EventCodes.OPERATOR_UPDATE, o);

				return OperatorMapper(updatedOperatorUser);
			});
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "delete")]
		public void DeleteOperator(int operatorUserId)
		{
			ExecuteFaultHandledOperation(() =>
			{
				var currentId = System.Security.Claims.ClaimsPrincipal.Current.Identity.PreferredUserId();
				// Example: a caller with id 5 deleting 5 or 1 gets InvalidOperationException;
				// deleting 7 proceeds.
				if (operatorUserId != currentId && operatorUserId != 1)
				{
					var manager = new OperatorUserManager(_operatorUserStore);
					var operatorUser = manager.FindById(operatorUserId);
					// Audited before deletion because GetOperatorUser cannot find the operator
					// once it is removed.
					_auditLogManager.LogEvent(EventCodes.OPERATOR_REMOVE, GetOperatorUser(operatorUserId));
					manager.Delete(operatorUser);
				}
				else
				{
					throw new InvalidOperationException("Cannot delete current user or default administrator");
				}
			});
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "delete")]
		public void DeleteOperatorRole(int operatorRoleId)

		{
			ExecuteFaultHandledOperation(() =>
			{
				// Role id 1 is refused, as the exception message names it the default role;
				// SimpleRoleMapper sets CanDelete false for the same id.
				if (operatorRoleId != 1)
				{
					var manager = new OperatorRoleManager(_operatorRoleStore);
					var operatorRole = manager.FindById(operatorRoleId);
					// Mapped before Delete so the audit entry captures the role's name and
					// description.
					_auditLogManager.LogEvent(EventCodes.OPERATORROLE_REMOVE, SimpleRoleMapper(operatorRole));
					manager.Delete(operatorRole);
				}
				else
				{
					throw new InvalidOperationException("Cannot delete default role");
				}
			});
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "read")]
		public bool UsernameExists(string userName)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorUserManager(_operatorUserStore);
				// FindByName returns null when no user has this name, giving false.
				var user = manager.FindByName(userName);
				return user != null;
			});
		}

		public IList<SimpleKeyValuePair> GetAllRoles()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorRoleManager(_operatorRoleStore);
				// The projection to key/value pairs runs inside the database query, and ToList
				// materializes it before returning.
				var result = manager.Roles.Select(
					x => new SimpleKeyValuePair()
					{
						Key = x.Id,
						Value = x.Name
					}).ToList();
				return result;
			});
		}

		public IList<string> GetOperatorsOperatorRoles(int operatorUserId)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorUserManager(_operatorUserStore);
				// Returns role names, the same strings AddRole and RemoveRole expect.
				return manager.GetRoles(operatorUserId);
			});
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "create")]
		public GenericResult AddRole(int operatorUserId, string selectedRole)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorUserManager(_operatorUserStore);
				// Roles are addressed by name; a missing role or an existing membership shows up
				// as a failed result, and the audit entry is written either way.
				var result = manager.AddToRole(operatorUserId, selectedRole);
				_auditLogManager.LogEvent(EventCodes.OPERATOR_UPDATE, GetOperatorUser(operatorUserId));
				return ResultConverter(result);
			});
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "delete")]
		public GenericResult RemoveRole(int operatorUserId, string selectedRole)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorUserManager(_operatorUserStore);
				// Roles are addressed by name; the audit entry is written whether or not the
				// removal succeeded.
				var result = manager.RemoveFromRole(operatorUserId, selectedRole);
				_auditLogManager.LogEvent(EventCodes.OPERATOR_UPDATE, GetOperatorUser(operatorUserId));
				return ResultConverter(result);
			});
		}

		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "delete")]
		public GenericResult RemoveRoles(int operatorUserId, string[] roles)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorUserManager(_operatorUserStore);
				// Removes every role in the array in one call; the audit entry is written
				// regardless of the result.
				var result = manager.RemoveFromRoles(operatorUserId, roles);
				_auditLogManager.LogEvent(EventCodes.OPERATOR_UPDATE, GetOperatorUser(operatorUserId));
				return ResultConverter(result);
			});
		}

		public IEnumerable<OperatorRole> GetOperatorRoles()
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorRoleManager(_operatorRoleStore);
				// Materialized before mapping; the returned Select maps lazily when enumerated.
				var roles = manager.Roles.ToList();
				return roles.Select(x => SimpleRoleMapper(x));
			});
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "update")]
		public OperatorRole UpdateOperatorRole(OperatorRole operatorRole)
		{
			return ExecuteFaultHandledOperation(() =>
			{
				var manager = new OperatorRoleManager(_operatorRoleStore);

				// A non-zero EntityId selects the update path; zero creates a new role. A null
				// argument also takes the create path, where the mapper dereferences it and
				// throws.
				if (operatorRole != null && operatorRole.EntityId != 0)
				{
					var currentRole = manager.FindById(operatorRole.EntityId);
					// Only name, description, code name and display name change; the role's
					// organization stays as stored.
					UpdateOperatorRoleMapper(operatorRole, ref currentRole);
					var result = manager.Update(currentRole);
					if (!result.Succeeded)
					{
						// A failed update returns null with no audit entry.
						return null;
					}
					var updatedRole = manager.FindById(operatorRole.EntityId);
					var updatedOperatorRole = SimpleRoleMapper(updatedRole);
					_auditLogManager.LogEvent(EventCodes.OPERATORROLE_UPDATE, updatedOperatorRole);
					return updatedOperatorRole;
				}
				else
				{
					// New roles are always attached to the master organization, matching what
					// RegisterOperator does for new operators.
					var newRole = new Security.Identity.OperatorRole();
					UpdateOperatorRoleMapper(operatorRole, ref newRole);

					var operatorOrganizationRepository = _removableRepositoryFactory.GetRepository<IOperatorOrganizationRepository>();

					var masterOrganization = operatorOrganizationRepository.GetMasterOrganization(SytaroIdentityDbContext.Create());


					newRole.OrganizationGuid = masterOrganization.OperatorOrganizationGuid;

					newRole.OperatorOrganizationId = masterOrganization.OperatorOrganizationId;


					var result = manager.Create(newRole);

					if (result.Succeeded)
					{
						// Re-read by name to obtain the generated Id for the returned entity and
						// the audit entry.
						var operatorRoleAdded = manager.FindByName(newRole.Name);
						if (operatorRoleAdded != null)
						{
							var thisOperatorRole = SimpleRoleMapper(operatorRoleAdded);
							_auditLogManager.LogEvent(EventCodes.OPERATORROLE_CREATE, thisOperatorRole);
							return thisOperatorRole;
						}
					}

					return null;
				}
			});
		}

		/// <summary>
		/// currentUserId defaults to 0, so without it only id 1 is marked undeletable. Example with
		/// caller 5: user 5 gives CanDelete false, user 1 false, user 7 true.
		/// </summary>
		private Operator OperatorMapper(OperatorUser operatorUser, int currentUserId = 0)
		{
			var result = new Operator()
			{
				OperatorUserId = operatorUser.Id,
				OperatorUserGuid = operatorUser.OperatorUserGuid,
				FirstName = operatorUser.FirstName,
				LastName = operatorUser.LastName,
				UserName = operatorUser.UserName,
				Notes = operatorUser.Notes,
				Email = operatorUser.Email,
				PhoneNumber = operatorUser.PhoneNumber,
				AccessFailedCount = operatorUser.AccessFailedCount,
				LockoutEnabled = operatorUser.LockoutEnabled,
				CanDelete = operatorUser.Id != currentUserId && operatorUser.Id != 1
			};

			return result;
		}

		/// <summary>
		/// CanDelete mirrors DeleteOperatorRole, which refuses role id 1.
		/// </summary>
		private OperatorRole SimpleRoleMapper(Security.Identity.OperatorRole identityOperatorRole)
		{
			var result = new OperatorRole()
			{
				Name = identityOperatorRole.Name,
				Description = identityOperatorRole.Description,
				OperatorRoleId = identityOperatorRole.Id,
				CanDelete = identityOperatorRole.Id != 1
			};

			return result;
		}

		/// <summary>
		/// Copies profile fields only, so the same mapper serves both new and existing users
		/// without touching credentials or ids.
		/// </summary>
		private void UpdateOperatorMapper(Operator o, ref OperatorUser operatorUser)
		{
			operatorUser.UserName = o.UserName;
			operatorUser.Email = o.Email;
			operatorUser.PhoneNumber = o.PhoneNumber;
			operatorUser.FirstName = o.FirstName;
			operatorUser.LastName = o.LastName;
			operatorUser.Notes = o.Notes;
		}

		/// <summary>
		/// DisplayName is read from the identity role's Name assigned two lines earlier, so Name,
		/// CodeName and DisplayName all end up equal to the entity's Name.
		/// </summary>
		private void UpdateOperatorRoleMapper(OperatorRole operatorRoleEntity, ref Security.Identity.OperatorRole operatorRoleIdentity)
		{
			operatorRoleIdentity.Name = operatorRoleEntity.Name;
			operatorRoleIdentity.Description = operatorRoleEntity.Description;
			operatorRoleIdentity.CodeName = operatorRoleEntity.Name;
			operatorRoleIdentity.DisplayName = operatorRoleIdentity.Name;
		}

		/// <summary>
		/// Success becomes a plain successful GenericResult; failure carries every Identity error
		/// string.
		/// </summary>
		public GenericResult ResultConverter(IdentityResult identityResult)
		{
			if (identityResult.Succeeded)
			{
				return new GenericResult(true);
			}
			else
			{
				return GenericResult.Failed(identityResult.Errors.ToArray());
			}
		}

		/// <summary>
		/// Keyed by the operator GUID rather than the integer id, with the user name as the display
		/// value.
		/// </summary>
		private SimpleGuidKeyValuePair SimpleGuidKeyValuePairMapper(OperatorUser operatorUser)
		{
			var result = new SimpleGuidKeyValuePair()
			{
				Key = operatorUser.OperatorUserGuid,
				Value = operatorUser.UserName
			};

			return result;
		}

		/// <summary>
		/// Returns the role's stored claims, looked up by role name; for "SytaroAdministrator" the
		/// module, command action and MPD claim sets are appended with no duplicate removal.
		/// </summary>
		public IEnumerable<Claim> GetClaimsForRole(string role)
		{
			using (var context = new SytaroIdentityDbContext())
			{
				var moduleClaims = context.OperatorRoleClaims.Include(r => r.Role).Where(x => x.Role.Name == role).ToList();
				var claims = moduleClaims.Select(x => x.Claim).ToList();

				// If this is the admin role, add all automatic claims
				if (role == "SytaroAdministrator")
				{
					Console.WriteLine("Adding automatic admin claims for role " + role);
					// Add module model claims
					claims.AddRange(SytaroClaimTypes.ModuleClaims.AllModuleManageClaims);

					// Add command action claims
					claims.AddRange(SytaroClaimTypes.CommandActionClaims.AllCommandActionClaims);

					// Add MPD claims
					claims.AddRange(SytaroClaimTypes.MpdClaims.AllMpdClaims);
					Console.WriteLine(string.Format("Total claims for admin role: {0}", claims.Count));
				}

				// The list is fully built before the context is disposed, so callers can enumerate
				// it after return.
				return claims;
			}
		}

		public IEnumerable<Claim> GetOperatorRoleClaimsForRole(int roleId)
		{
			using (var context = new SytaroIdentityDbContext())
			{
				// Same as GetClaimsForRole but keyed by role id; a second query looks up the role
				// name to decide whether the administrator claim sets are added.
				var moduleClaims = context.OperatorRoleClaims.Include(r => r.Role).Where(x => x.Role.Id == roleId).ToList();
				var claims = moduleClaims.Select(x => x.Claim).ToList();

				// Check if this is the admin role by looking up the role name
				var role = context.Roles.FirstOrDefault(r => r.Id == roleId);
				if (role != null && role.Name == "SytaroAdministrator")
				{
					Console.WriteLine("Adding automatic admin claims for role " + role.Name);
					// Add module model claims
					claims.AddRange(SytaroClaimTypes.ModuleClaims.AllModuleManageClaims);

					// Add command action claims
					claims.AddRange(SytaroClaimTypes.CommandActionClaims.AllCommandActionClaims);

					// Add MPD claims
					claims.AddRange(SytaroClaimTypes.MpdClaims.AllMpdClaims);
					Console.WriteLine(string.Format("Total claims for admin role: {0}", claims.Count));
					// Writes each claim type to the console for diagnostics; the returned list is
					// unaffected.
					foreach (Claim x in claims)
					{
						Console.WriteLine("  Claim.Type " + x.Type);
					}
				}
				else
				{
					Console.WriteLine(string.Format("Claims for role id {0}", roleId));
					foreach (Claim x in claims)
					{
						Console.WriteLine("  Claim.Type " + x.Type);
					}
				}

				return claims;
			}
		}

		public List<Guid> GetAllOrganizationGuids()
		{
			using (var context = new SytaroIdentityDbContext())
			{
				// Returns every organization GUID regardless of hierarchy or assignment.
				return context.OperatorOrganizations.Select(x => x.OperatorOrganizationGuid).ToList();
			}
		}

		public IEnumerable<Guid> GetAssignedOrganizationGuids(int operatorUserId)
		{
			using (var context = new SytaroIdentityDbContext())
			{
				// A query, not a list; each ToList call on it below runs a new database query.
				var allOrgs = context.OperatorOrganizations;
				var orgGuids = new List<Guid>();
				// Read in full before the loop: the database (PostgreSQL) runs one query at a time
				// on a connection, and the loop queries the organizations again.
				var assignedOrgs = context.OrganizationOperatorUsers.Include(x => x.OperatorOrganization).
						Where(x => x.OperatorUserId == operatorUserId).
						Select(y => y.OperatorOrganization.OperatorOrganizationGuid).ToList();
				// For each organization directly assigned to the operator, its GUID and its whole
				// subtree are added to the result.
				foreach (var org in assignedOrgs)
				{
					orgGuids.Add(org);
					GetDecendantGuids(org, allOrgs.ToList(), ref orgGuids);
				}
				return orgGuids;
			}
		}

		public List<Guid> GetParentAndDecendentsGuids(Guid parentGuid)
		{
			// The result starts with parentGuid and continues depth-first. Example: A has children
			// B and C, and B has child D; the result is A, B, D, C, with siblings in the order the
			// list holds them.
			var orgGuids = new List<Guid>();
			using (var context = new SytaroIdentityDbContext())
			{
				var allOrgs = context.OperatorOrganizations;
				GetDecendantGuids(parentGuid, allOrgs.ToList(), ref orgGuids);
				return orgGuids;
			}
		}

		private void GetDecendantGuids(Guid parentGuid, List<OperatorOrganization> organizations, ref List<Guid> orgGuids)
		{
			// The organization is located by ItemGuid, and its children are those whose ParentId
			// equals its OperatorOrganizationId; First throws InvalidOperationException when no
			// organization has that ItemGuid.
			orgGuids.Add(parentGuid);
			if (organizations.Count(x => x.ParentId == organizations.First(y => y.ItemGuid == parentGuid).OperatorOrganizationId) > 0)
			{
				var orgChildren = organizations.Where(x => x.ParentId == organizations.First(y => y.ItemGuid == parentGuid).OperatorOrganizationId);
				foreach (var childOrg in orgChildren) GetDecendantGuids(childOrg.ItemGuid, organizations, ref orgGuids);
			}
		}

		[OperationBehavior(TransactionScopeRequired = true)]
		[ClaimPermission(
			System.Security.Permissions.SecurityAction.Demand,
			Resource = "operators",
			Operation = "create")]
		public void SaveRoleClaims(IEnumerable<Claim> moduleRoleClaims, int operatorRoleId)
		{
			// Makes the role's stored claims equal the given set, matching on type and value.
			// Example: stored {a:read, b:write} and input {b:write, c:read} remove a:read, add
			// c:read and leave b:write untouched.
			var currentClaims = new List<Tuple<OperatorRoleClaim, bool>>();

			var currentRoleClaims = new List<OperatorRoleClaim>();

			using (var context = new SytaroIdentityDbContext())
			{
				currentRoleClaims = context.OperatorRoleClaims.Where(x => x.Role.Id == operatorRoleId).ToList();

				// Each stored claim is paired with whether the input still contains it.
				currentClaims = currentRoleClaims.Select(x => new Tuple<OperatorRoleClaim, bool>(x, HasClaim(moduleRoleClaims, x))).ToList();

				foreach (var claim in currentClaims)
				{
					// Remove only marks the row for deletion; nothing is written until
					// SaveChanges.
					if (!claim.Item2) context.OperatorRoleClaims.Remove(claim.Item1);
				}

				foreach (var claim in moduleRoleClaims)
				{
					// Compared against the claims that were stored when the method began, so
					// existing matches are not added a second time.
					var foundClaim = currentClaims.Where(x => (x.Item1.ClaimType == claim.Type && x.Item1.ClaimValue == claim.Value)).FirstOrDefault();

					if (foundClaim == null)
					{
						context.OperatorRoleClaims.Add(new OperatorRoleClaim() { ClaimType = claim.Type, ClaimValue = claim.Value, RoleId = operatorRoleId });
					}
				}

				// All removals and additions are written in one SaveChanges call.
				context.SaveChanges();
			}
		}

		private bool HasClaim(IEnumerable<Claim> claims, OperatorRoleClaim claim)
		{
			// True when any input claim has both the same type and the same value as the stored
			// claim.
			return claims.Where(x => claim.ClaimType == x.Type
				   && claim.ClaimValue == x.Value).FirstOrDefault() != null;
		}
	}
}

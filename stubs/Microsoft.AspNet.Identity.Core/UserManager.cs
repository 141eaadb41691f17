// Stand-in for ASP.NET Identity's UserManager (Microsoft.AspNet.Identity.Core is not served):
// creates, finds, updates and deletes users, sets and checks their passwords, handles their roles
// and password reset tokens, through the store it is given. The synchronous members block on the
// asynchronous ones, whose stores here complete at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public class UserManager<TUser, TKey> : IDisposable
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        private const string ResetPasswordPurpose = "ResetPassword";
        private bool _disposed;

        /// <summary>
        /// A new manager checks user names with UserValidator, wants passwords of 6 characters or
        /// more and hashes them with PasswordHasher; callers may replace any of the three.
        /// </summary>
        public UserManager(IUserStore<TUser, TKey> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
            UserValidator = new UserValidator<TUser, TKey>(this);
            PasswordValidator = new PasswordValidator { RequiredLength = 6 };
            PasswordHasher = new PasswordHasher();
        }

        protected internal IUserStore<TUser, TKey> Store { get; set; }

        public IIdentityValidator<TUser> UserValidator { get; set; }

        public IIdentityValidator<string> PasswordValidator { get; set; }

        public IPasswordHasher PasswordHasher { get; set; }

        public IUserTokenProvider<TUser, TKey> UserTokenProvider { get; set; }

        public virtual IQueryable<TUser> Users
        {
            get { return Store.Users; }
        }

        public virtual async Task<IdentityResult> CreateAsync(TUser user, string password)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            var result = await UpdatePasswordAsync(user, password);
            if (!result.Succeeded)
            {
                return result;
            }
            result = await ValidateUserAsync(user);
            if (!result.Succeeded)
            {
                return result;
            }
            await Store.CreateAsync(user);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> UpdateAsync(TUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            var result = await ValidateUserAsync(user);
            if (!result.Succeeded)
            {
                return result;
            }
            await Store.UpdateAsync(user);
            return IdentityResult.Success;
        }

        public virtual async Task<IdentityResult> DeleteAsync(TUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            await Store.DeleteAsync(user);
            return IdentityResult.Success;
        }

        public virtual Task<TUser> FindByIdAsync(TKey userId)
        {
            return Store.FindByIdAsync(userId);
        }

        public virtual Task<TUser> FindByNameAsync(string userName)
        {
            if (userName == null)
            {
                throw new ArgumentNullException(nameof(userName));
            }
            return Store.FindByNameAsync(userName);
        }

        public virtual Task<TUser> FindByEmailAsync(string email)
        {
            if (email == null)
            {
                throw new ArgumentNullException(nameof(email));
            }
            return Store.FindByEmailAsync(email);
        }

        /// <summary>
        /// A right password whose hash the hasher asks to renew gets a new hash at once.
        /// </summary>
        public virtual async Task<bool> CheckPasswordAsync(TUser user, string password)
        {
            if (user == null)
            {
                return false;
            }
            var verification = PasswordHasher.VerifyHashedPassword(await Store.GetPasswordHashAsync(user), password);
            if (verification == PasswordVerificationResult.SuccessRehashNeeded)
            {
                await Store.SetPasswordHashAsync(user, PasswordHasher.HashPassword(password));
                await Store.UpdateAsync(user);
            }
            return verification != PasswordVerificationResult.Failed;
        }

        public virtual async Task<IdentityResult> ChangePasswordAsync(TKey userId, string currentPassword, string newPassword)
        {
            var user = await FindUserAsync(userId);
            var verification = PasswordHasher.VerifyHashedPassword(await Store.GetPasswordHashAsync(user), currentPassword);
            if (verification == PasswordVerificationResult.Failed)
            {
                return IdentityResult.Failed("Incorrect password.");
            }
            var result = await UpdatePasswordAsync(user, newPassword);
            return result.Succeeded ? await UpdateAsync(user) : result;
        }

        public virtual async Task<string> GeneratePasswordResetTokenAsync(TKey userId)
        {
            var user = await FindUserAsync(userId);
            return await TokenProvider().GenerateAsync(ResetPasswordPurpose, this, user);
        }

        public virtual async Task<IdentityResult> ResetPasswordAsync(TKey userId, string token, string newPassword)
        {
            var user = await FindUserAsync(userId);
            if (!await TokenProvider().ValidateAsync(ResetPasswordPurpose, token, this, user))
            {
                return IdentityResult.Failed("Invalid token.");
            }
            var result = await UpdatePasswordAsync(user, newPassword);
            return result.Succeeded ? await UpdateAsync(user) : result;
        }

        public virtual async Task<string> GetSecurityStampAsync(TKey userId)
        {
            return await Store.GetSecurityStampAsync(await FindUserAsync(userId));
        }

        public virtual async Task<IdentityResult> AddToRoleAsync(TKey userId, string role)
        {
            var user = await FindUserAsync(userId);
            if (ContainsRole(await Store.GetRolesAsync(user), role))
            {
                return IdentityResult.Failed("User already in role.");
            }
            await Store.AddToRoleAsync(user, role);
            return await UpdateAsync(user);
        }

        public virtual async Task<IdentityResult> RemoveFromRoleAsync(TKey userId, string role)
        {
            var user = await FindUserAsync(userId);
            if (!ContainsRole(await Store.GetRolesAsync(user), role))
            {
                return IdentityResult.Failed("User is not in role.");
            }
            await Store.RemoveFromRoleAsync(user, role);
            return await UpdateAsync(user);
        }

        /// <summary>
        /// Removes nothing unless the user is in every one of the roles.
        /// </summary>
        public virtual async Task<IdentityResult> RemoveFromRolesAsync(TKey userId, params string[] roles)
        {
            var user = await FindUserAsync(userId);
            var userRoles = await Store.GetRolesAsync(user);
            if (roles.Any(role => !ContainsRole(userRoles, role)))
            {
                return IdentityResult.Failed("User is not in role.");
            }
            foreach (var role in roles)
            {
                await Store.RemoveFromRoleAsync(user, role);
            }
            return await UpdateAsync(user);
        }

        public virtual async Task<IList<string>> GetRolesAsync(TKey userId)
        {
            return await Store.GetRolesAsync(await FindUserAsync(userId));
        }

        /// <summary>
        /// The user's id, name, roles and own claims, under the given authentication type.
        /// </summary>
        public virtual async Task<ClaimsIdentity> CreateIdentityAsync(TUser user, string authenticationType)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            var identity = new ClaimsIdentity(authenticationType, ClaimTypes.Name, ClaimTypes.Role);
            identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, Convert.ToString(user.Id, CultureInfo.InvariantCulture)));
            identity.AddClaim(new Claim(ClaimTypes.Name, user.UserName));
            foreach (var role in await Store.GetRolesAsync(user))
            {
                identity.AddClaim(new Claim(ClaimTypes.Role, role));
            }
            identity.AddClaims(await Store.GetClaimsAsync(user));
            return identity;
        }

        public IdentityResult Create(TUser user, string password)
        {
            return CreateAsync(user, password).GetAwaiter().GetResult();
        }

        public IdentityResult Update(TUser user)
        {
            return UpdateAsync(user).GetAwaiter().GetResult();
        }

        public IdentityResult Delete(TUser user)
        {
            return DeleteAsync(user).GetAwaiter().GetResult();
        }

        public TUser FindById(TKey userId)
        {
            return FindByIdAsync(userId).GetAwaiter().GetResult();
        }

        public TUser FindByName(string userName)
        {
            return FindByNameAsync(userName).GetAwaiter().GetResult();
        }

        public IdentityResult ChangePassword(TKey userId, string currentPassword, string newPassword)
        {
            return ChangePasswordAsync(userId, currentPassword, newPassword).GetAwaiter().GetResult();
        }

        public string GeneratePasswordResetToken(TKey userId)
        {
            return GeneratePasswordResetTokenAsync(userId).GetAwaiter().GetResult();
        }

        public IdentityResult ResetPassword(TKey userId, string token, string newPassword)
        {
            return ResetPasswordAsync(userId, token, newPassword).GetAwaiter().GetResult();
        }

        public IdentityResult AddToRole(TKey userId, string role)
        {
            return AddToRoleAsync(userId, role).GetAwaiter().GetResult();
        }

        public IdentityResult RemoveFromRole(TKey userId, string role)
        {
            return RemoveFromRoleAsync(userId, role).GetAwaiter().GetResult();
        }

        public IdentityResult RemoveFromRoles(TKey userId, params string[] roles)
        {
            return RemoveFromRolesAsync(userId, roles).GetAwaiter().GetResult();
        }

        public IList<string> GetRoles(TKey userId)
        {
            return GetRolesAsync(userId).GetAwaiter().GetResult();
        }

        internal Task<string> GetEmailAsync(TUser user)
        {
            return Store.GetEmailAsync(user);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_disposed)
            {
                Store.Dispose();
                _disposed = true;
            }
        }

        private async Task<TUser> FindUserAsync(TKey userId)
        {
            var user = await FindByIdAsync(userId);
            if (user == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "UserId not found: {0}.", userId));
            }
            return user;
        }

        /// <summary>
        /// Checks the password with PasswordValidator, then stores its hash and a new security
        /// stamp, which ends every token given out before.
        /// </summary>
        private async Task<IdentityResult> UpdatePasswordAsync(TUser user, string password)
        {
            if (PasswordValidator != null)
            {
                var result = await PasswordValidator.ValidateAsync(password);
                if (!result.Succeeded)
                {
                    return result;
                }
            }
            await Store.SetPasswordHashAsync(user, PasswordHasher.HashPassword(password));
            await Store.SetSecurityStampAsync(user, Guid.NewGuid().ToString());
            return IdentityResult.Success;
        }

        private async Task<IdentityResult> ValidateUserAsync(TUser user)
        {
            return UserValidator == null ? IdentityResult.Success : await UserValidator.ValidateAsync(user);
        }

        private IUserTokenProvider<TUser, TKey> TokenProvider()
        {
            if (UserTokenProvider == null)
            {
                throw new NotSupportedException("No IUserTokenProvider is registered.");
            }
            return UserTokenProvider;
        }

        private static bool ContainsRole(IEnumerable<string> roles, string role)
        {
            return roles.Any(x => string.Equals(x, role, StringComparison.OrdinalIgnoreCase));
        }
    }
}

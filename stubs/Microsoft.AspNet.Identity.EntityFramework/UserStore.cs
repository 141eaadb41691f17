// Stand-in for ASP.NET Identity's UserStore (Microsoft.AspNet.Identity.EntityFramework is not
// served): keeps users, their password hashes, security stamps, roles and claims in an Entity
// Framework 6 context. Every change is saved at once; user and role names match without regard to
// case.
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class UserStore<TUser, TRole, TKey, TUserLogin, TUserRole, TUserClaim> : IUserStore<TUser, TKey>
        where TUser : IdentityUser<TKey, TUserLogin, TUserRole, TUserClaim>
        where TRole : IdentityRole<TKey, TUserRole>
        where TKey : IEquatable<TKey>
        where TUserLogin : IdentityUserLogin<TKey>, new()
        where TUserRole : IdentityUserRole<TKey>, new()
        where TUserClaim : IdentityUserClaim<TKey>, new()
    {
        private bool _disposed;

        public UserStore(DbContext context)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public DbContext Context { get; private set; }

        /// <summary>
        /// When set, disposing the store disposes the context too.
        /// </summary>
        public bool DisposeContext { get; set; }

        public IQueryable<TUser> Users
        {
            get { return Context.Set<TUser>(); }
        }

        public virtual Task CreateAsync(TUser user)
        {
            Context.Set<TUser>().Add(Required(user));
            Context.SaveChanges();
            return Task.FromResult(0);
        }

        public virtual Task UpdateAsync(TUser user)
        {
            var entry = Context.Entry(Required(user));
            if (entry.State == EntityState.Detached)
            {
                Context.Set<TUser>().Attach(user);
                entry.State = EntityState.Modified;
            }
            Context.SaveChanges();
            return Task.FromResult(0);
        }

        public virtual Task DeleteAsync(TUser user)
        {
            if (Context.Entry(Required(user)).State == EntityState.Detached)
            {
                Context.Set<TUser>().Attach(user);
            }
            Context.Set<TUser>().Remove(user);
            Context.SaveChanges();
            return Task.FromResult(0);
        }

        public virtual Task<TUser> FindByIdAsync(TKey userId)
        {
            return Task.FromResult(Context.Set<TUser>().Find(userId));
        }

        public virtual Task<TUser> FindByNameAsync(string userName)
        {
            var name = userName.ToUpper(CultureInfo.InvariantCulture);
            return Task.FromResult(Context.Set<TUser>().FirstOrDefault(u => u.UserName.ToUpper() == name));
        }

        public virtual Task<TUser> FindByEmailAsync(string email)
        {
            var address = email.ToUpper(CultureInfo.InvariantCulture);
            return Task.FromResult(Context.Set<TUser>().FirstOrDefault(u => u.Email.ToUpper() == address));
        }

        public virtual Task<string> GetEmailAsync(TUser user)
        {
            return Task.FromResult(Required(user).Email);
        }

        public virtual Task<string> GetPasswordHashAsync(TUser user)
        {
            return Task.FromResult(Required(user).PasswordHash);
        }

        public virtual Task SetPasswordHashAsync(TUser user, string passwordHash)
        {
            Required(user).PasswordHash = passwordHash;
            return Task.FromResult(0);
        }

        public virtual Task<string> GetSecurityStampAsync(TUser user)
        {
            return Task.FromResult(Required(user).SecurityStamp);
        }

        public virtual Task SetSecurityStampAsync(TUser user, string stamp)
        {
            Required(user).SecurityStamp = stamp;
            return Task.FromResult(0);
        }

        /// <summary>
        /// Adds the row only; the manager's update saves it.
        /// </summary>
        public virtual Task AddToRoleAsync(TUser user, string roleName)
        {
            var role = FindRole(roleName);
            if (role == null)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Role {0} does not exist.", roleName));
            }
            Context.Set<TUserRole>().Add(new TUserRole { UserId = Required(user).Id, RoleId = role.Id });
            return Task.FromResult(0);
        }

        /// <summary>
        /// Removes the row only; the manager's update saves it.
        /// </summary>
        public virtual Task RemoveFromRoleAsync(TUser user, string roleName)
        {
            var role = FindRole(roleName);
            if (role != null)
            {
                var userId = Required(user).Id;
                var roleId = role.Id;
                var userRole = Context.Set<TUserRole>().FirstOrDefault(ur => ur.UserId.Equals(userId) && ur.RoleId.Equals(roleId));
                if (userRole != null)
                {
                    Context.Set<TUserRole>().Remove(userRole);
                }
            }
            return Task.FromResult(0);
        }

        public virtual Task<IList<string>> GetRolesAsync(TUser user)
        {
            var userId = Required(user).Id;
            IList<string> names = (from userRole in Context.Set<TUserRole>()
                                   where userRole.UserId.Equals(userId)
                                   join role in Context.Set<TRole>() on userRole.RoleId equals role.Id
                                   select role.Name).ToList();
            return Task.FromResult(names);
        }

        public virtual Task<IList<Claim>> GetClaimsAsync(TUser user)
        {
            var userId = Required(user).Id;
            IList<Claim> claims = Context.Set<TUserClaim>()
                .Where(uc => uc.UserId.Equals(userId))
                .ToList()
                .Select(uc => new Claim(uc.ClaimType, uc.ClaimValue))
                .ToList();
            return Task.FromResult(claims);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !_disposed && DisposeContext)
            {
                Context.Dispose();
            }
            _disposed = true;
        }

        private TRole FindRole(string roleName)
        {
            var name = roleName.ToUpper(CultureInfo.InvariantCulture);
            return Context.Set<TRole>().FirstOrDefault(r => r.Name.ToUpper() == name);
        }

        private static TUser Required(TUser user)
        {
            return user ?? throw new ArgumentNullException(nameof(user));
        }
    }
}

// Stand-in for ASP.NET Identity's RoleManager (Microsoft.AspNet.Identity.Core is not served):
// creates, finds, updates and deletes roles through the store it is given. Role names must be
// given and unique.
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public class RoleManager<TRole, TKey> : IDisposable
        where TRole : class, IRole<TKey>
        where TKey : IEquatable<TKey>
    {
        private bool _disposed;

        public RoleManager(IRoleStore<TRole, TKey> store)
        {
            Store = store ?? throw new ArgumentNullException(nameof(store));
        }

        protected IRoleStore<TRole, TKey> Store { get; private set; }

        public virtual IQueryable<TRole> Roles
        {
            get { return Store.Roles; }
        }

        public virtual async Task<IdentityResult> CreateAsync(TRole role)
        {
            var result = await ValidateRoleAsync(role);
            if (result.Succeeded)
            {
                await Store.CreateAsync(role);
            }
            return result;
        }

        public virtual async Task<IdentityResult> UpdateAsync(TRole role)
        {
            var result = await ValidateRoleAsync(role);
            if (result.Succeeded)
            {
                await Store.UpdateAsync(role);
            }
            return result;
        }

        public virtual async Task<IdentityResult> DeleteAsync(TRole role)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            await Store.DeleteAsync(role);
            return IdentityResult.Success;
        }

        public virtual Task<TRole> FindByIdAsync(TKey roleId)
        {
            return Store.FindByIdAsync(roleId);
        }

        public virtual Task<TRole> FindByNameAsync(string roleName)
        {
            if (roleName == null)
            {
                throw new ArgumentNullException(nameof(roleName));
            }
            return Store.FindByNameAsync(roleName);
        }

        public IdentityResult Create(TRole role)
        {
            return CreateAsync(role).GetAwaiter().GetResult();
        }

        public IdentityResult Update(TRole role)
        {
            return UpdateAsync(role).GetAwaiter().GetResult();
        }

        public IdentityResult Delete(TRole role)
        {
            return DeleteAsync(role).GetAwaiter().GetResult();
        }

        public TRole FindById(TKey roleId)
        {
            return FindByIdAsync(roleId).GetAwaiter().GetResult();
        }

        public TRole FindByName(string roleName)
        {
            return FindByNameAsync(roleName).GetAwaiter().GetResult();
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

        private async Task<IdentityResult> ValidateRoleAsync(TRole role)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }
            if (string.IsNullOrWhiteSpace(role.Name))
            {
                return IdentityResult.Failed("Name cannot be null or empty.");
            }
            var owner = await Store.FindByNameAsync(role.Name);
            if (owner != null && !owner.Id.Equals(role.Id))
            {
                return IdentityResult.Failed(string.Format(CultureInfo.CurrentCulture, "Name {0} is already taken.", role.Name));
            }
            return IdentityResult.Success;
        }
    }
}

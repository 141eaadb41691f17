// Stand-in for ASP.NET Identity's RoleStore (Microsoft.AspNet.Identity.EntityFramework is not
// served): keeps roles in an Entity Framework 6 context, saving every change at once. Role names
// match without regard to case.
using System;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class RoleStore<TRole, TKey, TUserRole> : IRoleStore<TRole, TKey>
        where TRole : IdentityRole<TKey, TUserRole>
        where TUserRole : IdentityUserRole<TKey>
    {
        private bool _disposed;

        public RoleStore(DbContext context)
        {
            Context = context ?? throw new ArgumentNullException(nameof(context));
        }

        public DbContext Context { get; private set; }

        /// <summary>
        /// When set, disposing the store disposes the context too.
        /// </summary>
        public bool DisposeContext { get; set; }

        public IQueryable<TRole> Roles
        {
            get { return Context.Set<TRole>(); }
        }

        public virtual Task CreateAsync(TRole role)
        {
            Context.Set<TRole>().Add(Required(role));
            Context.SaveChanges();
            return Task.FromResult(0);
        }

        public virtual Task UpdateAsync(TRole role)
        {
            var entry = Context.Entry(Required(role));
            if (entry.State == EntityState.Detached)
            {
                Context.Set<TRole>().Attach(role);
                entry.State = EntityState.Modified;
            }
            Context.SaveChanges();
            return Task.FromResult(0);
        }

        public virtual Task DeleteAsync(TRole role)
        {
            if (Context.Entry(Required(role)).State == EntityState.Detached)
            {
                Context.Set<TRole>().Attach(role);
            }
            Context.Set<TRole>().Remove(role);
            Context.SaveChanges();
            return Task.FromResult(0);
        }

        public virtual Task<TRole> FindByIdAsync(TKey roleId)
        {
            return Task.FromResult(Context.Set<TRole>().Find(roleId));
        }

        public virtual Task<TRole> FindByNameAsync(string roleName)
        {
            var name = roleName.ToUpper(CultureInfo.InvariantCulture);
            return Task.FromResult(Context.Set<TRole>().FirstOrDefault(r => r.Name.ToUpper() == name));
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

        private static TRole Required(TRole role)
        {
            return role ?? throw new ArgumentNullException(nameof(role));
        }
    }
}

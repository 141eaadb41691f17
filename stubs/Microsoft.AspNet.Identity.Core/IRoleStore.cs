// Stand-in for ASP.NET Identity's role store interfaces (Microsoft.AspNet.Identity.Core is not
// served): what the role manager needs of the storage behind it.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IRoleStore<TRole, in TKey> : IDisposable
        where TRole : IRole<TKey>
    {
        IQueryable<TRole> Roles { get; }

        Task CreateAsync(TRole role);

        Task UpdateAsync(TRole role);

        Task DeleteAsync(TRole role);

        Task<TRole> FindByIdAsync(TKey roleId);

        Task<TRole> FindByNameAsync(string roleName);
    }
}

// Stand-in for ASP.NET Identity's user store interfaces (Microsoft.AspNet.Identity.Core is not
// served): what the user manager needs of the storage behind it, in one interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IUserStore<TUser, in TKey> : IDisposable
        where TUser : class, IUser<TKey>
    {
        IQueryable<TUser> Users { get; }

        Task CreateAsync(TUser user);

        Task UpdateAsync(TUser user);

        Task DeleteAsync(TUser user);

        Task<TUser> FindByIdAsync(TKey userId);

        Task<TUser> FindByNameAsync(string userName);

        Task<TUser> FindByEmailAsync(string email);

        Task<string> GetEmailAsync(TUser user);

        Task<string> GetPasswordHashAsync(TUser user);

        Task SetPasswordHashAsync(TUser user, string passwordHash);

        Task<string> GetSecurityStampAsync(TUser user);

        Task SetSecurityStampAsync(TUser user, string stamp);

        Task AddToRoleAsync(TUser user, string roleName);

        Task RemoveFromRoleAsync(TUser user, string roleName);

        Task<IList<string>> GetRolesAsync(TUser user);

        Task<IList<Claim>> GetClaimsAsync(TUser user);
    }
}

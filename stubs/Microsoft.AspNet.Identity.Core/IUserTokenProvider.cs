// Stand-in for ASP.NET Identity's IUserTokenProvider (Microsoft.AspNet.Identity.Core is not
// served): makes and checks tokens such as password reset tokens.
using System;
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IUserTokenProvider<TUser, TKey>
        where TUser : class, IUser<TKey>
        where TKey : IEquatable<TKey>
    {
        Task<string> GenerateAsync(string purpose, UserManager<TUser, TKey> manager, TUser user);

        Task<bool> ValidateAsync(string purpose, string token, UserManager<TUser, TKey> manager, TUser user);
    }
}

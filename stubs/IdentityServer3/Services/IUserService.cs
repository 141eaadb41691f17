// Stands in for IdentityServer3's IUserService (the package is not served): the users the token endpoint signs in.
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace IdentityServer3.Core.Services
{
    public interface IUserService
    {
        /// <summary>The subject (user id) of the user with this name and password, or null.</summary>
        Task<string> AuthenticateLocalAsync(string username, string password);

        /// <summary>The user's claims ("sub", "name", "preferred_username", "role" ...).</summary>
        Task<IEnumerable<Claim>> GetProfileDataAsync(string subject);

        /// <summary>Whether the user may still get tokens, e.g. with a refresh token.</summary>
        Task<bool> IsActiveAsync(string subject);
    }
}

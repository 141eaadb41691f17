// Stands in for IdentityServer3's IScopeStore (the package is not served).
using System.Collections.Generic;
using System.Threading.Tasks;
using IdentityServer3.Core.Models;

namespace IdentityServer3.Core.Services
{
    public interface IScopeStore
    {
        Task<IEnumerable<Scope>> FindScopesAsync(IEnumerable<string> scopeNames);

        /// <summary>All scopes, or only those shown in the discovery document.</summary>
        Task<IEnumerable<Scope>> GetScopesAsync(bool publicOnly = true);
    }
}

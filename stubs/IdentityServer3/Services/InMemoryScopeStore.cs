// Stands in for IdentityServer3's in-memory scope store (the package is not served). A scope listed twice counts once.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IdentityServer3.Core.Models;

namespace IdentityServer3.Core.Services.InMemory
{
    public class InMemoryScopeStore : IScopeStore
    {
        private readonly List<Scope> _scopes;

        public InMemoryScopeStore(IEnumerable<Scope> scopes)
        {
            _scopes = scopes.GroupBy(scope => scope.Name).Select(group => group.First()).ToList();
        }

        public Task<IEnumerable<Scope>> FindScopesAsync(IEnumerable<string> scopeNames)
        {
            return Task.FromResult<IEnumerable<Scope>>(_scopes.Where(scope => scopeNames.Contains(scope.Name)).ToList());
        }

        public Task<IEnumerable<Scope>> GetScopesAsync(bool publicOnly = true)
        {
            return Task.FromResult<IEnumerable<Scope>>(_scopes.Where(scope => !publicOnly || scope.ShowInDiscoveryDocument).ToList());
        }
    }
}

// Stands in for IdentityServer3's in-memory factory extensions (the package is not served).
using System.Collections.Generic;
using IdentityServer3.Core.Models;
using IdentityServer3.Core.Services;
using IdentityServer3.Core.Services.InMemory;

namespace IdentityServer3.Core.Configuration
{
    public static class IdentityServerServiceFactoryExtensions
    {
        public static IdentityServerServiceFactory UseInMemoryClients(this IdentityServerServiceFactory factory, IEnumerable<Client> clients)
        {
            factory.ClientStore = new Registration<IClientStore>(new InMemoryClientStore(clients));
            return factory;
        }

        public static IdentityServerServiceFactory UseInMemoryScopes(this IdentityServerServiceFactory factory, IEnumerable<Scope> scopes)
        {
            factory.ScopeStore = new Registration<IScopeStore>(new InMemoryScopeStore(scopes));
            return factory;
        }
    }
}

using System.Collections.Generic;
using IdentityServer3.Core.Configuration;
using IdentityServer3.Core.Models;
using IdentityServer3.Core.Services;

namespace Sytaro.Security.IdentityServer
{
    static class IdentityServerFactoryExtensions
    {
        /// <summary>
        /// The clients given, the scopes of Scopes.Get and the CORS policy of CorsPolicyProvider over
        /// the clients' AllowedCorsOrigins.
        /// </summary>
        public static IdentityServerServiceFactory Configure(this IdentityServerServiceFactory factory, string scopeSecret, IEnumerable<Client> clients)
        {
            factory.UseInMemoryClients(clients);
            factory.UseInMemoryScopes(Scopes.Get(scopeSecret));
            factory.CorsPolicyService = new Registration<ICorsPolicyService>(new CorsPolicyProvider(clients));
            return factory;
        }
    }
}

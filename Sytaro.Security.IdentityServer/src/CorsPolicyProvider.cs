using IdentityServer3.Core.Models;
using IdentityServer3.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Security.IdentityServer
{
    /// <summary>
    /// Provides a custom CORS (Cross-Origin Resource Sharing) policy service.
    /// </summary>
    public class CorsPolicyProvider : ICorsPolicyService
    {
        private readonly IEnumerable<Client> _clients;

        /// <summary>
        /// Initializes a new instance of the CorsPolicyProvider class over the clients whose
        /// AllowedCorsOrigins name the allowed origins.
        /// </summary>
        public CorsPolicyProvider(IEnumerable<Client> clients)
        {
            _clients = clients;
        }

        /// <summary>
        /// Determines whether the specified origin is allowed.
        /// </summary>
        /// <param name="origin">The website origin to check.</param>
        /// <returns>True if a client names the origin in its AllowedCorsOrigins; otherwise, false.</returns>
        public async Task<bool> IsOriginAllowedAsync(string origin)
        {
            return _clients.Any(client => client.AllowedCorsOrigins.Contains(origin, StringComparer.OrdinalIgnoreCase));
        }
    }
}

using IdentityServer3.Core.Services;
using System.Threading.Tasks;

namespace Sytaro.Security.IdentityServer
{
    /// <summary>
    /// Provides a custom CORS (Cross-Origin Resource Sharing) policy service.
    /// </summary>
    public class CorsPolicyProvider : ICorsPolicyService
    {
        /// <summary>
        /// Initializes a new instance of the CorsPolicyProvider class.
        /// </summary>
        public CorsPolicyProvider()
        {
        }

        /// <summary>
        /// Determines whether the specified origin is allowed.
        /// </summary>
        /// <param name="origin">The website origin to check.</param>
        /// <returns>True if the origin is allowed; otherwise, false.</returns>
        public async Task<bool> IsOriginAllowedAsync(string origin)
        {
            // Every origin is accepted; the argument is never inspected, so null or empty origins
            // also return true.
            return true;
        }
    }
}

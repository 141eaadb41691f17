using System.Security.Claims;
using System.Security.Permissions;

namespace Sytaro.Security
{
    /// <summary>
    /// Base Claims Authorization Manager which always returns TRUE for all checks.
    /// </summary>
    public class TestSytaroClaimsAuthorizationManager : ClaimsAuthorizationManager
    {
        /// <summary>
        /// This nested type differs from SytaroClaimsAuthorizationManager.LocalClaimsPrincipal and
        /// gets no bypass there.
        /// </summary>
        public class LocalClaimsPrincipal : ClaimsPrincipal
        {
            /// <summary>
            /// Simple base constructor
            /// </summary>
            public LocalClaimsPrincipal() { }
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override bool CheckAccess(AuthorizationContext context)
        {
            // Grants every request whatever the principal, action or resource.
            return true;
        }
    }
}

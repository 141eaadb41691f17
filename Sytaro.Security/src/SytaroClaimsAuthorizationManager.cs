using System;
using System.IdentityModel.Services;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Security.Permissions;

namespace Sytaro.Security
{
    /// <summary>
    /// This class controls what content the user has access to,
    /// based on the claims of the principal.
    /// </summary>
    public class SytaroClaimsAuthorizationManager : ClaimsAuthorizationManager
    {
        /// <summary>
        /// A principal of this type skips every check in CheckAccess, including authentication.
        /// </summary>
        public class LocalClaimsPrincipal : ClaimsPrincipal
        {
            /// <summary>
            /// Simple base constructor
            /// </summary>
            public LocalClaimsPrincipal() { }
        }

        /// <summary>
        /// makes a decision about what to allow to which claims
        /// has the full claim context, giving access to all claims about the principal, the action and the resource
        /// </summary>
        /// <param name="context">claim context</param>
        /// <returns>true if authorization is go, or false if denied</returns>
        public override bool CheckAccess(AuthorizationContext context)
        {
            // Een LocalClaimsPrincipal krijgt direct toegang.
            if (context.Principal is LocalClaimsPrincipal)
            {
                return true;
            }

            // Identity moet geauthentiseerd zijn
            if (!context.Principal.Identity.IsAuthenticated)
            {
                return false;
            }

            // Only the first action is considered. Its type must equal the OperationType that
            // ClaimPermissionAttribute sets by default.
            var action = context.Action.FirstOrDefault();
            if (action == null || !action.Type.Equals("http://application/claims/authorization/action"))
            {
                return false;
            }

            {
                var operation = action.Value;

                // Every resource must pass. An empty resource list grants access.
                foreach (var resources in context.Resource)
                {
                    var requiredClaimName = SytaroClaimTypes.ResourceActionClaimType(resources.Value, operation);

                    // This HasClaim overload matches on the claim type only. The claim value is
                    // ignored.
                    if (!context.Principal.HasClaim(requiredClaimName))
                    {
                        if (operation == "read" ||
                            operation == "delete" ||
                            operation == "update" ||
                            operation == "create")
                        {
                            // For read, create, update and delete, a module "manage" claim also
                            // grants access for this resource. The remaining resources are still
                            // checked.
                            requiredClaimName = SytaroClaimTypes.ModuleActionClaimType(resources.Value, "manage");

                            if (context.Principal.HasClaim(requiredClaimName)) continue;

                            // allow both built-in and server registrated client claims
                            if (!requiredClaimName.StartsWith("client_"))
                            {
                                requiredClaimName = "client_" + requiredClaimName;
                                if (context.Principal.HasClaim(requiredClaimName)) continue;
                            }
                        }
                        else
                        {
                            // allow both built-in and server registrated client claims
                            if (!requiredClaimName.StartsWith("client_"))
                            {
                                requiredClaimName = "client_" + requiredClaimName;
                                if (context.Principal.HasClaim(requiredClaimName)) continue;
                            }
                        }
                        // Denies on the first resource for which none of the accepted claim names
                        // is present.
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

using System.Collections.Generic;
using System.IdentityModel.Services;
using System.Linq;
using System.Security.Claims;

namespace Sytaro.Security.Identity
{
    /// <summary>
    /// Adds role-based claims. Administrators get every module, command action and MPD claim,
    /// scoped to all organizations. Everyone else gets their roles' claims, scoped to the
    /// organizations assigned to them.
    /// </summary>
    public class SytaroClaimsAuthenticationManager : ClaimsAuthenticationManager
    {
        private static object syncLock = new object();

        private IRoleClaimsProvider _roleClaimsProvider;

        /// <summary>
        /// Extend the authentication manager of WSFederation so we can do our own thing
        /// </summary>
        /// <param name="roleClaimsProvider">Concrete implementor of IRoleClaimsProvider that will be used to query for the claims associated with a role</param>
        public SytaroClaimsAuthenticationManager(IRoleClaimsProvider roleClaimsProvider)
        {
            _roleClaimsProvider = roleClaimsProvider;
        }

        /// <summary>
        /// Implementation of Authenticate that adds claims to the incoming ClaimsPrincipal based
        /// on the user's assigned roles.  This uses the provided interface IRoleClaimsProvider as
        /// a generic means of getting the claims without knowing the underlying data source.
        /// </summary>
        /// <param name="resourceName">The WS-Fed resource string.  Currently, this implementation ignores the resource string</param>
        /// <param name="incomingPrincipal">The incoming ClaimsPrincipal that has been passed through the STS</param>
        /// <returns>A ClaimsPrincipal with the additional role and/or module claims</returns>
        public override ClaimsPrincipal Authenticate(string resourceName, ClaimsPrincipal incomingPrincipal)
        {
            // The lock object is static, so Authenticate calls run one at a time across every
            // instance.
            lock (syncLock)
            {
                ClaimsPrincipal outgoingPrincipal = null;

                outgoingPrincipal = incomingPrincipal;

                // A null or unauthenticated principal is returned unchanged.
                if (outgoingPrincipal != null && outgoingPrincipal.Identity.IsAuthenticated)
                {
                    // This is an explicit cast, so an identity that is not a ClaimsIdentity throws
                    // InvalidCastException.
                    var identity = (ClaimsIdentity)outgoingPrincipal.Identity;
                    var assignedRoles = (identity.Roles().ToList());

                    if (_roleClaimsProvider != null)
                    {
                        // Check if user has admin role (case-insensitive)
                        bool isAdmin = incomingPrincipal.IsInRole(SytaroConstants.AdminRole) ||
                                      assignedRoles.Any(r => r.Equals(SytaroConstants.AdminRole, System.StringComparison.OrdinalIgnoreCase));
                        
                        // The admin branch replaces the per-role lookup, so an admin's other roles
                        // are never queried through the provider.
                        if (isAdmin)
                        {
                            var adminClaims = new List<Claim>();

                            adminClaims.AddRange(SytaroClaimTypes.ModuleClaims.AllModuleManageClaims);
                            adminClaims.AddRange(SytaroClaimTypes.CommandActionClaims.AllCommandActionClaims);
                            adminClaims.AddRange(SytaroClaimTypes.MpdClaims.AllMpdClaims);


                            if (adminClaims != null && adminClaims.Any())
                            {
                                // Admin claims carry every organization guid the provider knows,
                                // not just the assigned ones.
                                System.Guid[] assignedOrgs = (_roleClaimsProvider.GetAllOrganizationGuids()).ToArray<System.Guid>();

                                var modifiedClaims = new List<Claim>();
                                foreach (var oClaim in adminClaims)
                                {
                                    modifiedClaims.Add(ClaimHelper.AddProperty_OrganizationGuids(oClaim, assignedOrgs));
                                }

                                identity = identity.AddUniqueClaims(modifiedClaims);                               

                                // Dependants are looked up from the organization-stamped copies in
                                // modifiedClaims, not from the originals in adminClaims.
                                foreach (var claim in modifiedClaims)
                                {
                                    //modify for the dependant claims
                                    IEnumerable<Claim> cResult = SytaroClaimTypes.ClaimDependencies.GetDependantClaimsForOrganization(claim);
                                    if (cResult != null && cResult.Count() > 0)
                                    {
                                        identity = identity.AddUniqueClaims(cResult);
                                    }
                                }
                                
                            }
                        }
                        else
                        {
                            // Each role costs two provider queries: one for its claims and one for
                            // the user's assigned organizations.
                            foreach (string role in identity.Roles())
                            {
                                // Get the claims for each role, update with OrganizationGuids that the User is allowed to access, and add to the identity
                                List<Claim> result = (from r in _roleClaimsProvider.GetClaimsForRole(role)
                                                      select r).ToList();
                                
                                if (result != null && result.Any())
                                {
                                    var modifiedClaims = new List<Claim>();
                                    IEnumerable<System.Guid> assignedOrgs = _roleClaimsProvider.GetAssignedOrganizationGuids(identity.PreferredUserId());
                                    foreach (var oClaim in result)
                                    {
                                        ClaimHelper.AddProperty_OrganizationGuids(oClaim, assignedOrgs.ToArray<System.Guid>());
                                    }
                                    identity = identity.AddUniqueClaims(result);

                                    foreach (var claim in result)
                                    {
                                        //modify for the dependant claims
                                        List<Claim> cResult = (SytaroClaimTypes.ClaimDependencies.GetDependantClaimsForOrganization(claim)).ToList();
                                        if (cResult != null && cResult.Count() > 0)
                                        {
                                            identity = identity.AddUniqueClaims(cResult);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // This is always the same principal instance that was passed in, never a new one.
                return outgoingPrincipal;
            }
        }
    }
}

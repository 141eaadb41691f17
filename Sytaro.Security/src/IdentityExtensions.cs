/*
 * Extension methods that read user names, ids, roles and operator-role objects from identities and
 * principals. They also test principals for claims, the administrator role and organization GUIDs,
 * and merge claims into an identity. GetValue and GetValues underlie the name and role lookups.
 * OperatorRoleValueObjects relies on ClaimHelper to parse claim values, and
 * HasClaimAndOrganizationGuid hands the GUID test to ClaimHelper.ContainsOrganizationGuids.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IdentityModel.Services;
using System.Linq;
using System.Security.Claims;
using System.Security.Principal;

namespace Sytaro.Security
{
    public static class IdentityExtensions
    {
        private static object syncLock = new object();

        /// <summary>
        /// Throws ArgumentNullException for a null identity. Returns null when the identity is not
        /// a ClaimsIdentity or has no preferred_username claim.
        /// </summary>
        public static string PreferredUserName (this IIdentity identity)
        {
            var claimsIdentity = identity.AsClaimsIdentity();
            return claimsIdentity?.GetValue("preferred_username");
        }

        /// <summary>
        /// Reads a numeric user id from Name. A null identity, a null name or a non-numeric name
        /// gives 0, because TryParse leaves 0 on failure.
        /// </summary>
        public static int PreferredUserId (this IIdentity identity)
        {
            int userId = 0;
            if (identity != null)
                int.TryParse(identity.Name, out userId);
            return userId;
        }

        /// <summary>
        /// Values of all claims whose type equals the identity's RoleClaimType.
        /// </summary>
        public static IEnumerable<string> Roles(this ClaimsIdentity identity)
        {
            return identity.GetValues(identity.RoleClaimType);
        }

        /// <summary>
        /// Parses the Value of each OperatorRoleVO claim, one list entry per claim; an entry is
        /// null when that claim's Value is null.
        /// </summary>
        public static List<OperatorRoleValue> OperatorRoleValueObjects(this ClaimsIdentity identity)
        {
           List<OperatorRoleValue> operatorRoleValues = new List<OperatorRoleValue>();
            foreach (Claim claim in identity.Claims.Where(x => x.Type == SytaroClaimTypes.ResourceClaims.OperatorRoleVO.Type).ToList())
            {
                operatorRoleValues.Add(claim.GetOperatorRoleValues());
            }
            return operatorRoleValues;
        }

        /// <summary>
        /// Returns the first matching claim's value, or null when no claim has exactly this type.
        /// </summary>
        public static string GetValue(this ClaimsIdentity identity, string type)
        {
            if (!identity.HasClaim(x => string.Equals(x.Type, type))) return null;
            return identity.FindFirst(type).Value;
        }

        /// <summary>
        /// Returns an empty sequence rather than null when nothing matches.
        /// </summary>
        public static IEnumerable<string> GetValues(this ClaimsIdentity identity, string type)
        {
            if (!identity.HasClaim(x => string.Equals(x.Type, type))) return new string[] { };
            return identity.FindAll(type).Select(x => x.Value);
        }

        /// <summary>
        /// A null identity throws; a non-claims identity becomes null, which PreferredUserName
        /// passes on through null-conditional access.
        /// </summary>
        private static ClaimsIdentity AsClaimsIdentity(this IIdentity identity)
        {
            if (identity == null)
            {
                throw new ArgumentNullException("identity");
            }
            return identity as ClaimsIdentity;
        }

        public static bool HasClaim(this ClaimsPrincipal user, string type)
        {
            if (user != null)
            {
                return user.HasClaim(x => x.Type == type);
            }

            return false;
        }

        /// <summary>
        /// First asks IsInRole. Then it scans every claim for the value SytaroAdministrator in any
        /// letter case, under either the WS role type or the short role type. A role claim whose
        /// type differs from the identity's RoleClaimType therefore still counts.
        /// </summary>
        public static bool IsSytaroAdministrator(this ClaimsPrincipal user)
        {
            if (user == null)
            {
                return false;
            }

            // Check de 'simpele' role claim
            if (user.IsInRole("SytaroAdministrator"))
            {
                return true;
            }

            // Check de expliciete rol-claim (Basic of uit identity-server)
            return user.Claims.Any(c =>
                string.Equals(c.Value, "SytaroAdministrator", StringComparison.OrdinalIgnoreCase) &&
                (c.Type == "http://schemas.microsoft.com/ws/2008/06/identity/claims/role" ||
                 c.Type == "role"));
        }


        /// <summary>
        /// True when at least one claim of the type holds every given GUID. With no GUIDs, or no
        /// claim of the type, the result is false.
        /// </summary>
        public static bool HasClaimAndOrganizationGuid(
            this ClaimsPrincipal user, string type, params Guid[] organizationGuids)
        {
            if (user != null)
            {
                bool hasClaim = user.Claims.Any(x => x.Type == type);

                if (hasClaim)
                {
                    // Each claim of this type is checked; one matching claim is enough.
                    foreach (var claim in user.Claims.Where(x => x.Type == type))
                        if (ClaimHelper.ContainsOrganizationGuids(claim, organizationGuids)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds each claim only when the identity has no claim of that type yet, counting claims
        /// added earlier in this loop. So of two input claims with the same type, only the first is
        /// kept. The passed identity is changed and returned.
        /// </summary>
        public static ClaimsIdentity AddUniqueClaims(
            this ClaimsIdentity claimsIdentity,
            IEnumerable<Claim> claims)
        {
            ClaimsIdentity localClaimsIdentity = null;
            IEnumerable<Claim> localClaims = null;

            localClaimsIdentity = claimsIdentity;
            localClaims = claims;

            foreach (Claim claim in localClaims)
            {
                if (localClaimsIdentity.Claims.Any(x => x.Type == claim.Type))
                { }
                else
                {
                    localClaimsIdentity.AddClaim(claim);
                }
            }
            return localClaimsIdentity;
        }
    }
}

/*
 * Builds the scopes IdentityServer protects: the standard OpenID Connect scopes plus two resource
 * scopes.
 */
using System.Collections.Generic;
using IdentityServer3.Core.Models;

namespace Sytaro.Security.IdentityServer
{
    /// <summary>
    /// Scopes define the API/resources you want to protect. Clients can request access to scopes.
    /// Access tokens may be issued for one or multiple scopes.
    /// </summary>
    static class Scopes
    {
        /// <summary>
        /// The adminservices scope keeps scopeSecret only as its Sha256 hash, stays out of the
        /// discovery document and includes all user claims. The scope_api_full scope has no secret
        /// and is advertised.
        /// </summary>
        public static IEnumerable<Scope> Get(string scopeSecret)
        {
            // A new list is built on each call. The scope_api_full name must match the string
            // WebAPIClientStore checks when it decides which clients get API claims.
            return new List<Scope>
            {
                // standard identity provider scopes
                StandardScopes.OpenId,
                StandardScopes.Profile,
                StandardScopes.Email,
                StandardScopes.Phone,
                StandardScopes.Email,
                StandardScopes.Roles,
                StandardScopes.OfflineAccess,

                new Scope
                {
                    Name = "adminservices",
                    DisplayName = "Admin Services",
                    Type = ScopeType.Resource,

                    ScopeSecrets = new List<Secret>
                    {
                        new Secret(scopeSecret.Sha256())
                    },

                    AllowUnrestrictedIntrospection = true,
                    IncludeAllClaimsForUser = true,
                    ShowInDiscoveryDocument = false
                },

                new Scope
                {
                    Name = "scope_api_full",
                    DisplayName = "Full API Access Scope",
                    ShowInDiscoveryDocument = true,
                    IncludeAllClaimsForUser = true,
                    AllowUnrestrictedIntrospection = true,
                    Type = ScopeType.Resource
                }
            };
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using IdentityServer3.Core.Models;

namespace Sytaro.Security.IdentityServer
{
    /// <summary>
    /// The built-in clients. The desktop client signs operators in with their password and calls
    /// the WCF services (scope adminservices).
    /// </summary>
    static class Clients
    {
        public static IEnumerable<Client> Get(string clientSecret)
        {
            return new List<Client>
            {
                new Client
                {
                    ClientId = "landelin",
                    ClientName = "QuaviVia LandeLin",
                    Flow = Flows.ResourceOwner,
                    ClientSecrets = new List<Secret>
                    {
                        new Secret(clientSecret.Sha256())
                    },
                    AllowedScopes = new List<string>
                    {
                        "openid",
                        "profile",
                        "roles",
                        "adminservices",
                        "offline_access"
                    }
                }
            };
        }

        /// <summary>
        /// The claims of a Web API client with full API access: every module, read and manage, and
        /// every door command.
        /// </summary>
        public static List<Claim> BuildAPIClaims()
        {
            return SytaroClaimTypes.ModuleClaims.AllModuleReadClaims
                .Concat(SytaroClaimTypes.ModuleClaims.AllModuleManageClaims)
                .Concat(SytaroClaimTypes.CommandActionClaims.AllCommandActionClaims)
                .SelectMany(claim => new[] { claim }.Concat(SytaroClaimTypes.ClaimDependencies.GetDependantClaims(claim)))
                .GroupBy(claim => claim.Type)
                .Select(group => new Claim(group.Key, group.First().Value))
                .ToList();
        }
    }
}

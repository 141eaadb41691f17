// Stands in for IdentityServer3's Client (the package is not served): an application allowed to ask for tokens.
// WebAPIClients.json holds a list of these, e.g.
// [{ "ClientId": "erp", "ClientName": "ERP", "ClientSecrets": [{ "Value": "secret" }], "Flow": "ClientCredentials",
//    "AllowedScopes": ["scope_api_full"] }].
using System.Collections.Generic;
using System.Security.Claims;

namespace IdentityServer3.Core.Models
{
    public class Client
    {
        public string ClientId { get; set; }

        public string ClientName { get; set; }

        public bool Enabled { get; set; } = true;

        /// <summary>Hashed with Sha256.</summary>
        public List<Secret> ClientSecrets { get; set; } = new List<Secret>();

        public Flows Flow { get; set; }

        public List<string> AllowedScopes { get; set; } = new List<string>();

        /// <summary>Origins (scheme, host and port) whose pages may call the endpoints from a browser.</summary>
        public List<string> AllowedCorsOrigins { get; set; } = new List<string>();

        /// <summary>Claims every access token of this client carries.</summary>
        public List<Claim> Claims { get; set; } = new List<Claim>();

        /// <summary>Seconds an access token lives.</summary>
        public int AccessTokenLifetime { get; set; } = 3600;
    }
}

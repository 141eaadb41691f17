// Stands in for IdentityServer3.AccessTokenValidation's options (the package is not served).
using System.Collections.Generic;
using Microsoft.Owin.Security;

namespace IdentityServer3.AccessTokenValidation
{
    public class IdentityServerBearerTokenAuthenticationOptions : AuthenticationOptions
    {
        public IdentityServerBearerTokenAuthenticationOptions()
            : base("Bearer")
        {
        }

        /// <summary>The identity server's base address; its discovery document is at /.well-known/openid-configuration.</summary>
        public string Authority { get; set; }

        /// <summary>A token must carry at least one of these scopes; none means any scope.</summary>
        public IEnumerable<string> RequiredScopes { get; set; } = new string[0];

        public ValidationMode ValidationMode { get; set; } = ValidationMode.Local;
    }
}

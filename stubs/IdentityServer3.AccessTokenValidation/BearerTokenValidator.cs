// Part of the stand-in for IdentityServer3.AccessTokenValidation (the package is not served): checks a JWT access
// token's signature, issuer, audience ("{issuer}/resources"), lifetime and scopes against the authority's discovery
// document and keys, read through Microsoft.IdentityModel.Protocols.OpenIdConnect.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace IdentityServer3.AccessTokenValidation
{
    public class BearerTokenValidator
    {
        private readonly IdentityServerBearerTokenAuthenticationOptions _options;
        private readonly ConfigurationManager<OpenIdConnectConfiguration> _configuration;
        private readonly JwtSecurityTokenHandler _handler = new JwtSecurityTokenHandler { MapInboundClaims = false };

        public BearerTokenValidator(IdentityServerBearerTokenAuthenticationOptions options)
        {
            _options = options;
            var authority = options.Authority.TrimEnd('/');
            _configuration = new ConfigurationManager<OpenIdConnectConfiguration>(
                authority + "/.well-known/openid-configuration",
                new OpenIdConnectConfigurationRetriever(),
                new HttpDocumentRetriever { RequireHttps = authority.StartsWith("https:", StringComparison.OrdinalIgnoreCase) });
        }

        /// <summary>The token's principal, or null when the token does not pass.</summary>
        public async Task<ClaimsPrincipal> ValidateAsync(string token)
        {
            try
            {
                return await ValidateOnceAsync(token);
            }
            catch (SecurityTokenSignatureKeyNotFoundException)
            {
                // The server may have a new key since the keys were read.
                _configuration.RequestRefresh();
                try
                {
                    return await ValidateOnceAsync(token);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private async Task<ClaimsPrincipal> ValidateOnceAsync(string token)
        {
            var configuration = await _configuration.GetConfigurationAsync(CancellationToken.None);
            var parameters = new TokenValidationParameters
            {
                ValidIssuer = configuration.Issuer,
                ValidAudience = configuration.Issuer.TrimEnd('/') + "/resources",
                IssuerSigningKeys = configuration.SigningKeys,
                AuthenticationType = _options.AuthenticationType,
                NameClaimType = "name",
                RoleClaimType = "role"
            };
            var principal = _handler.ValidateToken(token, parameters, out _);
            var scopes = principal.FindAll("scope").Select(claim => claim.Value).ToList();
            if (_options.RequiredScopes.Any() && !_options.RequiredScopes.Any(scopes.Contains))
                return null;
            return principal;
        }
    }
}

/*
 * Carries an access token inside a SAML 2.0 assertion and validates it on the receiving side.
 * WrapAccessToken stores the token as an "accessToken" attribute of a new assertion. The handler's
 * ValidateToken pulls it back out with UnwrapAccessToken and checks it against the token service's
 * introspection endpoint. The claims that come back become the caller's identity.
 * TokenServiceConfiguration derives every endpoint address from a single authority base.
 */
using IdentityModel.Client;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IdentityModel.Policy;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Xml.Linq;

namespace Sytaro.Security
{
    public class TokenServiceConfiguration
    {
        private string _authority;

        public TokenServiceConfiguration(string authorityUrl)
        {
            _authority = authorityUrl;
            // Appending a missing slash lets each endpoint be a plain concatenation, so an
            // authority "A" and "A/" both yield "A/connect/token". A null authorityUrl fails here
            // with a NullReferenceException.
            if (!_authority.EndsWith("/"))
            {
                _authority += "/";
            }
        }
        public string DiscoveryEndpoint
        {
            get { return _authority + ".well-known/openid-configuration"; }
        }

        public string AuthorizeEndpoint
        {
            get { return _authority + "connect/authorize"; }
        }

        public string LogoutEndpoint
        {
            get { return _authority + "connect/endsession"; }
        }

        public string TokenEndpoint
        {
            get { return _authority + "connect/token"; }
        }

        public string UserInfoEndpoint
        {
            get { return _authority + "connect/userinfo"; }
        }

        public string IdentityTokenValidationEndpoint
        {
            get { return _authority + "connect/identitytokenvalidation"; }
        }

        public string TokenRevocationEndpoint
        {
            get { return _authority + "connect/revocation"; }
        }

        public string IntrospectionEndpoint
        {
            get { return _authority + "connect/introspect"; }
        }
    }

    /// <summary>
    /// Sends scope and scopeSecret as the client credentials of each introspection request.
    /// </summary>
    public class SytaroSecurityTokenHandler : Saml2SecurityTokenHandler
    {
        private readonly TokenServiceConfiguration _configuration;
        private readonly string _scope;
        private readonly string _scopeSecret;

        public SytaroSecurityTokenHandler(string authorityUrl, string scope, string scopeSecret)            
        {
            _configuration = new TokenServiceConfiguration(authorityUrl);
            _scope = scope;
            _scopeSecret = scopeSecret;
        }

        public override ReadOnlyCollection<ClaimsIdentity> ValidateToken(SecurityToken token)
        {
            // Unwrapping happens outside the try block, so a token that is not a
            // Saml2SecurityToken throws its ArgumentException without the console log. Validation
            // failures are logged and then rethrown unchanged.
            var accessToken = UnwrapAccessToken(token);

            try
            {
                var identity = ValidateAccessToken(accessToken);
                return new ReadOnlyCollection<ClaimsIdentity>(new List<ClaimsIdentity> { identity });
            }
            catch (Exception ex)
            {
                Console.WriteLine("ValidateToken error: " + ex.Message);
                throw;
            }
        }

        private ClaimsIdentity ValidateAccessToken(string accessToken)
        {
            // A new HttpClient and IntrospectionClient are built on every call, and .Result blocks
            // the calling thread until the response arrives.
            IntrospectionClient client = new IntrospectionClient(
                new HttpClient(),
                new IntrospectionClientOptions { Address = _configuration.IntrospectionEndpoint, ClientId = _scope, ClientSecret = _scopeSecret });

            var response = client.Introspect(accessToken).Result;

            if (response.IsError)
            {
                Console.WriteLine("!!!    ValidateAccessToken Error    !!!");
                Console.WriteLine(response.Error);
                // Throw a meaningful exception so upstream logic can handle it
                throw new SecurityTokenValidationException(response.Error);
            }
            // A response without an error can still report an inactive token, so both cases must
            // be checked before any claims are trusted.
            if (!response.IsActive)
            {
                // The access token is not valid - throw a meaningful exception
                throw new SecurityTokenValidationException("Access token is not active.");
            }

            // Only each claim's type and value are carried over. "sub" becomes the name claim type
            // and "role" the role claim type of the identity.
            var claims = response.Claims.Select(x => new Claim(x.Type, x.Value));
            return new ClaimsIdentity(claims, "AccessToken", "sub", "role");
        }
            
    /// <summary>
    /// The access token becomes the only subject claim, which the handler emits as an assertion
    /// attribute. The assertion is turned into token XML, parsed, and passed through ToXmlElement.
    /// It is valid from local now for one hour, with no proof token or references.
    /// </summary>
    public static GenericXmlSecurityToken WrapAccessToken(string accessToken)
        {
            var wrappingClaims = new ClaimsIdentity("saml");
            wrappingClaims.AddClaim(new Claim("accessToken", accessToken));

            var d = new SecurityTokenDescriptor
            {
                TokenType = "urn:oasis:names:tc:SAML:2.0:assertion",
                TokenIssuerName = "urn:wrappedaccesstoken",
                Subject = wrappingClaims
            };

            var handler = new Saml2SecurityTokenHandler();
            var wrappingToken = handler.CreateToken(d);
            
            return new GenericXmlSecurityToken(
                XElement.Parse(wrappingToken.ToTokenXmlString()).ToXmlElement(),
                null,
                DateTime.Now,
                DateTime.Now.AddHours(1),
                null,null,null);
        }        
        public static string UnwrapAccessToken(SecurityToken token)
        {
            var saml = token as Saml2SecurityToken;
            if (saml == null)
            {
                throw new ArgumentException("SecurityToken is not a Saml2SecurityToken");
            }

            // If there is no attribute statement or no "accessToken" attribute, FirstOrDefault or
            // SingleOrDefault return null and the next member access throws. Two matching
            // attributes make SingleOrDefault throw, and an attribute holding more than one value
            // makes Single throw.
            var attributeStatement = saml.Assertion.Statements.OfType<Saml2AttributeStatement>().FirstOrDefault();

            var accessTokenAttribute = attributeStatement.Attributes.SingleOrDefault(
                sa => sa.Name.Equals("accessToken", StringComparison.OrdinalIgnoreCase));

            return accessTokenAttribute.Values.Single();
        }

    }

}

/*
 * Supplies IdentityManager's current access token, wrapped as a GenericXmlSecurityToken by
 * SytaroSecurityTokenHandler. The async path refreshes the token when it is null or empty. The
 * sync path never refreshes and throws InvalidAccessTokenException when the token is null.
 */
using System;
using System.IdentityModel.Tokens;
using System.Threading.Tasks;
using Sytaro.Core.Exceptions;
using Sytaro.Core.ServiceModel;
using Sytaro.Security;

namespace Sytaro.LandeLin.Identity
{
    public class SecurityTokenProvider : ISecurityTokenProvider
    {

        private GenericXmlSecurityToken _currentToken;

        public async Task<GenericXmlSecurityToken> GetSecurityTokenAsync()
        {
            var token = IdentityManager.Instance.AccessToken;

            if (string.IsNullOrEmpty(token))
            {
                try
                {
                    var newToken = await IdentityManager.Instance.RefreshAccessTokenAsync();

                    return SytaroSecurityTokenHandler.WrapAccessToken(newToken);
                }
                catch (InvalidAccessTokenException)
                {
                    // Rethrows unchanged, so a failed refresh reaches the caller with its original
                    // stack trace.
                    throw;
                }
            }
            else
                return SytaroSecurityTokenHandler.WrapAccessToken(token);
        }

        public GenericXmlSecurityToken GetSecurityToken()
        {
            var token = IdentityManager.Instance.AccessToken;

            if (token == null)
            {
                throw new InvalidAccessTokenException("A logon session does not exist or has expired.");
            }

            return SytaroSecurityTokenHandler.WrapAccessToken(token);
        }

        /// <summary>
        /// True once the current UTC time reaches ValidTo; at exactly ValidTo the token already
        /// counts as expired.
        /// </summary>
        private bool IsTokenExpired(GenericXmlSecurityToken token)
        {
            return DateTime.UtcNow >= token.ValidTo;
        }
    }
}

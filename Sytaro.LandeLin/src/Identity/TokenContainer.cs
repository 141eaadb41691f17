using System;
using IdentityModel.Client;

namespace Sytaro.LandeLin.Identity
{
    /// <summary>
    /// Snapshot of one token response, with its expiry fixed at construction time.
    /// </summary>
    internal class TokenContainer
    {
        private readonly TokenResponse _tokenResponse;
        private readonly DateTime _accessTokenExpiration;

        /// <summary>
        /// Example: ExpiresIn 3600 gives an expiry 3599 seconds after construction. ExpiresIn 0
        /// yields an expiry already in the past, so the token counts as expired at once.
        /// </summary>
        public TokenContainer(TokenResponse tokenResponse)
        {
            _tokenResponse = tokenResponse;

            // Get the expiry time of the access token from the TokenResponse. Note that we need to subtract 1 second as
            // tokens expiring after exactly the number of seconds in the ExpiresIn value seem to still be working. If we
            // don't do this then the AccessTokenIsExpired method can return false.
            _accessTokenExpiration = DateTime.Now.AddSeconds(_tokenResponse.ExpiresIn - 1);
        }

        public DateTime AccessTokenExpiration
        {
            get { return _accessTokenExpiration; }
        }

        /// <summary>
        /// Uses local time like the constructor, so both sides of the comparison come from the same
        /// clock.
        /// </summary>
        public bool AccessTokenIsExpired
        {
            get { return _accessTokenExpiration < DateTime.Now; }
        }

        public string AccessToken
        {
            get { return _tokenResponse.AccessToken; }
        }

        public string RefreshToken
        {
            get { return _tokenResponse.RefreshToken; }
        }
    }
}

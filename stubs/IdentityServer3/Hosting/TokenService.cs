// Part of the stand-in for IdentityServer3 (the package is not served): signs access tokens as RS256 JWTs with a key
// made when the server starts, publishes that key, reads its own tokens back and keeps the refresh tokens it hands
// out. Tokens of an earlier run are not valid after a restart.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;

namespace IdentityServer3.Core.Hosting
{
    public class TokenService
    {
        private static readonly TimeSpan RefreshTokenLifetime = TimeSpan.FromDays(30);

        private readonly RsaSecurityKey _key;
        private readonly RSAParameters _publicKey;
        private readonly JwtSecurityTokenHandler _handler = new JwtSecurityTokenHandler { MapInboundClaims = false };
        private readonly ConcurrentDictionary<string, RefreshToken> _refreshTokens = new ConcurrentDictionary<string, RefreshToken>();

        public TokenService()
        {
            using (var rsa = new RSACryptoServiceProvider(2048))
            {
                _publicKey = rsa.ExportParameters(false);
                _key = new RsaSecurityKey(rsa.ExportParameters(true));
            }
            using (var sha = SHA256.Create())
                _key.KeyId = Base64UrlEncoder.Encode(sha.ComputeHash(_publicKey.Modulus)).Substring(0, 16);
        }

        /// <summary>An access token for audience "{issuer}/resources".</summary>
        public string CreateAccessToken(string issuer, IEnumerable<Claim> claims, int lifetimeSeconds)
        {
            var now = DateTime.UtcNow;
            return _handler.CreateEncodedJwt(new SecurityTokenDescriptor
            {
                Issuer = issuer,
                Audience = issuer + "/resources",
                Subject = new ClaimsIdentity(claims),
                IssuedAt = now,
                NotBefore = now,
                Expires = now.AddSeconds(lifetimeSeconds),
                SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.RsaSha256)
            });
        }

        /// <summary>The claims of a token this server signed and that has not expired, or null.</summary>
        public ClaimsPrincipal ReadAccessToken(string token)
        {
            try
            {
                return _handler.ValidateToken(token, new TokenValidationParameters
                {
                    IssuerSigningKey = _key,
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    RoleClaimType = "role",
                    NameClaimType = "name"
                }, out _);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The key set published at /.well-known/jwks.</summary>
        public JObject KeySet()
        {
            return new JObject
            {
                ["keys"] = new JArray(new JObject
                {
                    ["kty"] = "RSA",
                    ["use"] = "sig",
                    ["alg"] = "RS256",
                    ["kid"] = _key.KeyId,
                    ["e"] = Base64UrlEncoder.Encode(_publicKey.Exponent),
                    ["n"] = Base64UrlEncoder.Encode(_publicKey.Modulus)
                })
            };
        }

        public string CreateRefreshToken(string clientId, string subject, IEnumerable<string> scopes)
        {
            var bytes = new byte[32];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            var handle = Base64UrlEncoder.Encode(bytes);
            _refreshTokens[handle] = new RefreshToken(clientId, subject, scopes, DateTime.UtcNow + RefreshTokenLifetime);
            return handle;
        }

        /// <summary>Takes the refresh token out (each is used once); null when unknown, expired or of another client.</summary>
        public RefreshToken TakeRefreshToken(string handle, string clientId)
        {
            if (handle == null || !_refreshTokens.TryGetValue(handle, out var token) || token.ClientId != clientId)
                return null;
            _refreshTokens.TryRemove(handle, out _);
            return token.Expires > DateTime.UtcNow ? token : null;
        }
    }
}

// Part of the stand-in for IdentityServer3 (the package is not served): what a refresh token stands for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace IdentityServer3.Core.Hosting
{
    public class RefreshToken
    {
        public RefreshToken(string clientId, string subject, IEnumerable<string> scopes, DateTime expires)
        {
            ClientId = clientId;
            Subject = subject;
            Scopes = scopes.ToList();
            Expires = expires;
        }

        public string ClientId { get; }

        public string Subject { get; }

        public IReadOnlyList<string> Scopes { get; }

        public DateTime Expires { get; }
    }
}

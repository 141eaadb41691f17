// Stands in for IdentityServer3's Scope (the package is not served): what a token gives access to.
using System.Collections.Generic;

namespace IdentityServer3.Core.Models
{
    public class Scope
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public ScopeType Type { get; set; } = ScopeType.Resource;

        /// <summary>Hashed with Sha256; the scope authenticates with one of them at the introspection endpoint.</summary>
        public List<Secret> ScopeSecrets { get; set; } = new List<Secret>();

        /// <summary>The scope may introspect tokens that were not issued for it.</summary>
        public bool AllowUnrestrictedIntrospection { get; set; }

        /// <summary>Access tokens for this scope carry all the user's claims.</summary>
        public bool IncludeAllClaimsForUser { get; set; }

        public bool ShowInDiscoveryDocument { get; set; } = true;
    }
}

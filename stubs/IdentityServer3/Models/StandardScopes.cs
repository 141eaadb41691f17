// Stands in for IdentityServer3's StandardScopes (the package is not served): the OpenID Connect scopes.
namespace IdentityServer3.Core.Models
{
    public static class StandardScopes
    {
        public static Scope OpenId => Identity("openid");

        public static Scope Profile => Identity("profile");

        public static Scope Email => Identity("email");

        public static Scope Phone => Identity("phone");

        public static Scope Roles => Identity("roles");

        /// <summary>Asks for a refresh token.</summary>
        public static Scope OfflineAccess => new Scope { Name = "offline_access", Type = ScopeType.Resource };

        private static Scope Identity(string name)
        {
            return new Scope { Name = name, Type = ScopeType.Identity };
        }
    }
}

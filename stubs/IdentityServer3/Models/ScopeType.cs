// Stands in for IdentityServer3's ScopeType (the package is not served).
namespace IdentityServer3.Core.Models
{
    public enum ScopeType
    {
        /// <summary>Claims about the user, read at the user info endpoint.</summary>
        Identity,

        /// <summary>An API; its access tokens can be introspected with the scope's secret.</summary>
        Resource
    }
}

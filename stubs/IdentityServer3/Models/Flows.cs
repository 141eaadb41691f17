// Stands in for IdentityServer3's Flows (the package is not served): the grants a client may use at the token
// endpoint.
namespace IdentityServer3.Core.Models
{
    public enum Flows
    {
        /// <summary>A user's name and password ("password" grant), with refresh tokens when offline_access is asked for.</summary>
        ResourceOwner,

        /// <summary>The client on its own behalf ("client_credentials" grant).</summary>
        ClientCredentials
    }
}

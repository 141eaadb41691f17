// Stands in for IdentityServer3.AccessTokenValidation's ValidationMode (the package is not served). The code uses
// Local: a token is a JWT checked here against the authority's published keys.
namespace IdentityServer3.AccessTokenValidation
{
    public enum ValidationMode
    {
        Local
    }
}

// Stands in for Microsoft.Owin's AuthenticationManager (the Microsoft.Owin package is not served): the sign-in side
// of a request; nothing here signs in by cookie, so it has no members beyond the interface.
namespace Microsoft.Owin.Security
{
    public class OwinAuthenticationManager : IAuthenticationManager
    {
    }
}

// Stands in for Microsoft.Owin.Security's AuthenticationMode (the package is not served): whether an authentication
// middleware sets the request's user on every request (Active) or only when asked (Passive).
namespace Microsoft.Owin.Security
{
    public enum AuthenticationMode
    {
        Active,
        Passive
    }
}

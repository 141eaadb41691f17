// Stand-in for ASP.NET Identity's DefaultAuthenticationTypes (Microsoft.AspNet.Identity.Core is
// not served): the authentication type names given to identities.
namespace Microsoft.AspNet.Identity
{
    public static class DefaultAuthenticationTypes
    {
        public const string ApplicationCookie = "ApplicationCookie";
    }
}

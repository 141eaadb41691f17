// Stand-in for System.Security.Claims.ClaimsAuthenticationManager (Windows Identity Foundation, part
// of the .NET Framework's System.IdentityModel; Mono's System.IdentityModel lacks it). Merged into a
// copy of Mono's System.IdentityModel.dll at build time, for run time only (see
// System.IdentityModel.Stub.csproj). Only the members the project calls.
namespace System.Security.Claims
{
    /// <summary>
    /// Turns the principal that arrives with a request into the one the application works with.
    /// This base hands the incoming principal on unchanged; the project's manager adds its claims.
    /// </summary>
    public class ClaimsAuthenticationManager
    {
        public virtual ClaimsPrincipal Authenticate(string resourceName, ClaimsPrincipal incomingPrincipal)
        {
            return incomingPrincipal;
        }
    }
}

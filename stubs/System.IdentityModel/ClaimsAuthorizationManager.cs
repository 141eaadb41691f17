// Stand-in for System.Security.Claims.ClaimsAuthorizationManager (Windows Identity Foundation, part
// of the .NET Framework's System.IdentityModel; Mono's System.IdentityModel lacks it). Merged into a
// copy of Mono's System.IdentityModel.dll at build time, for run time only (see
// System.IdentityModel.Stub.csproj). Only the members the project calls.
namespace System.Security.Claims
{
    /// <summary>
    /// Decides whether the principal of an AuthorizationContext may perform its action on its
    /// resource. This base grants every request; the project's managers override CheckAccess.
    /// </summary>
    public class ClaimsAuthorizationManager
    {
        public virtual bool CheckAccess(AuthorizationContext context)
        {
            return true;
        }
    }
}

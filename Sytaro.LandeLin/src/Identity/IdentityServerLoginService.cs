/*
 * Signs a user in through the shared IdentityManager singleton, then checks that the resulting
 * principal is authenticated and belongs to the requested user. Only after both checks pass does
 * it register the principal, and a PermissionService built from it, as constants in the dependency
 * resolver, so that later lookups get the signed-in user's data. A failed check throws before any
 * registration, so whatever was registered earlier stays in place.
 */
using System;
using Sytaro.Security;
using ReactiveUI;
using Splat;
using System.IdentityModel.Claims;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Identity
{
    public class IdentityServerLoginService : ILoginService, IEnableLogger
    {
        private readonly IMutableDependencyResolver _resolver;
        private readonly IScreen _screen;

        public IdentityServerLoginService(IMutableDependencyResolver resolver, IScreen screen)
        {
            _resolver = resolver;
            _screen = screen;
        }

        public async Task<ClaimsPrincipal> AuthenticateUserAsync(string userName, string password, string domain = "")
        {
            this.Log().Debug($"[IdentityServerLoginService] AuthenticateUserAsync START for user: {userName}");

            // The principal is not returned by this call; it is read afterwards from the
            // singleton's CurrentPrincipal state.
            await IdentityManager.Instance.SignInAsync(userName, password);
            var principal = IdentityManager.Instance.CurrentPrincipal;
            
            this.Log().Debug($"[IdentityServerLoginService] Retrieved principal: {principal?.Identity?.Name}, Authenticated: {principal?.Identity?.IsAuthenticated}, Claims: {principal?.Claims?.Count() ?? 0}");
            
            // CRITICAL: Verify sign-in succeeded and has valid principal
            if (principal == null || !principal.Identity.IsAuthenticated)
            {
                var errorMsg = "Sign in completed but principal is not authenticated.";
                this.Log().Error($"[IdentityServerLoginService] ERROR: {errorMsg}");
                throw new InvalidOperationException(errorMsg);
            }
            
            // CRITICAL: Check if the principal username matches the login username
            // If a different user somehow gets logged in (auto-login race, etc.), throw an error
            var principalUsername = principal.FindFirst(System.IdentityModel.Claims.ClaimTypes.Name)?.Value 
                                 ?? principal.FindFirst("preferred_username")?.Value 
                                 ?? principal.Identity.Name;
            
            // The name is taken from the Name claim first, then "preferred_username", then
            // Identity.Name. For example, a principal carrying only preferred_username "bob"
            // passes for userName "Bob" because the comparison ignores case. If all three are null
            // or empty, the match check is skipped.
            this.Log().Debug($"[IdentityServerLoginService] Principal username from claims: {principalUsername}");
            
            // Only validate if the claims contain a username (some auth flows might not)
            if (!string.IsNullOrEmpty(principalUsername) && 
                !string.Equals(principalUsername, userName, StringComparison.OrdinalIgnoreCase))
            {
                var errorMsg = $"Sign in completed but principal username '{principalUsername}' doesn't match login username '{userName}'. This indicates stale cached principal data.";
                this.Log().Error($"[IdentityServerLoginService] ERROR: {errorMsg}");
                throw new InvalidOperationException(errorMsg);
            }
            
            this.Log().Debug($"[IdentityServerLoginService] Principal validation successful");
            
            // Update ClaimsPrincipal binding
            _resolver.RegisterConstant(principal, typeof(ClaimsPrincipal));
            
            // Create permission service
            IPermissionService permissionService = new PermissionService(_screen, principal);
            // Splat's generic RegisterConstant registers under the static type, and the variable
            // is declared as IPermissionService, so lookups for IPermissionService resolve to this
            // instance.
            _resolver.RegisterConstant(permissionService);
            
            RefreshViewModels();

            // This is the same instance that was just registered as ClaimsPrincipal.
            return principal;
        }

        private void RefreshViewModels()
        {
            var permissonService = Locator.Current.GetService<IPermissionService>();
        }
    }
}

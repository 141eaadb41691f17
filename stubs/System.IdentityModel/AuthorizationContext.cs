// Stand-in for System.Security.Claims.AuthorizationContext (Windows Identity Foundation, part of the
// .NET Framework's System.IdentityModel; Mono's System.IdentityModel lacks it). Merged into a copy of
// Mono's System.IdentityModel.dll at build time, for run time only (see
// System.IdentityModel.Stub.csproj). Only the members the project calls.
using System.Collections.ObjectModel;

namespace System.Security.Claims
{
    /// <summary>
    /// One authorization request for a ClaimsAuthorizationManager: the principal asking, the claims
    /// that name the resource it asks for and the claims that name the action it wants to perform.
    /// </summary>
    public class AuthorizationContext
    {
        private readonly ClaimsPrincipal _principal;
        private readonly Collection<Claim> _resource;
        private readonly Collection<Claim> _action;

        /// <summary>
        /// A plain resource name and action name each become one claim of type ClaimTypes.Name.
        /// </summary>
        public AuthorizationContext(ClaimsPrincipal principal, string resource, string action)
            : this(principal,
                new Collection<Claim> { new Claim(ClaimTypes.Name, resource) },
                new Collection<Claim> { new Claim(ClaimTypes.Name, action) })
        {
        }

        public AuthorizationContext(ClaimsPrincipal principal, Collection<Claim> resource, Collection<Claim> action)
        {
            if (principal == null)
            {
                throw new ArgumentNullException(nameof(principal));
            }
            if (resource == null)
            {
                throw new ArgumentNullException(nameof(resource));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            _principal = principal;
            _resource = resource;
            _action = action;
        }

        /// <summary>
        /// The principal (subject) whose access is being decided.
        /// </summary>
        public ClaimsPrincipal Principal => _principal;

        /// <summary>
        /// The claims that name the resource; usually one.
        /// </summary>
        public Collection<Claim> Resource => _resource;

        /// <summary>
        /// The claims that name the action on the resource; usually one.
        /// </summary>
        public Collection<Claim> Action => _action;
    }
}

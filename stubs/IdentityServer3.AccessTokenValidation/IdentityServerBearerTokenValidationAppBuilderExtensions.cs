// Stands in for IdentityServer3.AccessTokenValidation's UseIdentityServerBearerTokenAuthentication (the package is not
// served): a request with a valid "Authorization: Bearer" token runs as the token's principal; any other request goes
// on without one.
using System;
using IdentityServer3.AccessTokenValidation;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Owin
{
    public static class IdentityServerBearerTokenValidationAppBuilderExtensions
    {
        public static IAppBuilder UseIdentityServerBearerTokenAuthentication(this IAppBuilder app, IdentityServerBearerTokenAuthenticationOptions options)
        {
            if (string.IsNullOrEmpty(options.Authority))
                throw new ArgumentException("Authority must be set", nameof(options));
            var validator = new BearerTokenValidator(options);

            return app.Use(new Func<AppFunc, AppFunc>(next => async environment =>
            {
                var request = new OwinContext(environment).Request;
                var authorization = request.GetHeader("Authorization");
                if (options.AuthenticationMode == AuthenticationMode.Active
                    && authorization != null
                    && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                {
                    var principal = await validator.ValidateAsync(authorization.Substring("Bearer ".Length).Trim());
                    if (principal != null)
                        request.User = principal;
                }
                await next(environment);
            }));
        }
    }
}

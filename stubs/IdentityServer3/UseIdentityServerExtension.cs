// Stands in for IdentityServer3's UseIdentityServer (the package is not served): serves the identity server at the
// branch's path base.
using System;
using IdentityServer3.Core.Configuration;
using IdentityServer3.Core.Hosting;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Owin
{
    public static class UseIdentityServerExtension
    {
        public static IAppBuilder UseIdentityServer(this IAppBuilder app, IdentityServerOptions options)
        {
            if (options?.Factory?.UserService == null || options.Factory.ClientStore == null || options.Factory.ScopeStore == null)
                throw new ArgumentException("The factory needs a user service, a client store and a scope store", nameof(options));
            return app.Use(new Func<AppFunc, AppFunc>(next => new IdentityServerMiddleware(next, options).Invoke));
        }
    }
}

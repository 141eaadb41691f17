// Stands in for IdentityManager's UseIdentityManager (the package is not served): at the branch's path base,
// GET api/users and GET api/roles list the users and roles as JSON, for requests from this machine.
using System;
using System.Threading.Tasks;
using IdentityManager;
using IdentityManager.Configuration;
using Microsoft.Owin;
using Newtonsoft.Json;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Owin
{
    public static class IdentityManagerAppBuilderExtensions
    {
        public static IAppBuilder UseIdentityManager(this IAppBuilder app, IdentityManagerOptions options)
        {
            if (options?.Factory?.IdentityManagerService == null)
                throw new ArgumentException("The factory needs an identity manager service", nameof(options));

            return app.Use(new Func<AppFunc, AppFunc>(next => async environment =>
            {
                var context = new OwinContext(environment);
                if (!context.Request.IsLocal || (options.SecurityConfiguration.RequireSsl && !context.Request.IsSecure))
                {
                    context.Response.StatusCode = 403;
                    return;
                }
                var path = context.Request.Path.TrimEnd('/');
                if (context.Request.Method != "GET" || (path != "/api/users" && path != "/api/roles"))
                {
                    await next(environment);
                    return;
                }
                using (var scope = new DependencyScope(options.Factory))
                {
                    var service = scope.Resolve<IIdentityManagerService>();
                    object result = path == "/api/users" ? (object)await service.QueryUsersAsync() : await service.QueryRolesAsync();
                    context.Response.ContentType = "application/json; charset=utf-8";
                    await context.Response.WriteAsync(JsonConvert.SerializeObject(result));
                }
            }));
        }
    }
}

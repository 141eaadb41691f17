// Stands in for Microsoft.Owin.Cors's UseCors (the package is not served): a cross-origin request gets the CORS
// headers that allow it, and a preflight request is answered here.
using System;
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.Cors;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Owin
{
    public static class CorsExtensions
    {
        public static IAppBuilder UseCors(this IAppBuilder app, CorsOptions options)
        {
            return app.Use(new Func<AppFunc, AppFunc>(next => environment =>
            {
                var context = new OwinContext(environment);
                var origin = context.Request.GetHeader("Origin");
                if (origin == null)
                    return next(environment);

                var headers = context.Response.Headers;
                headers["Access-Control-Allow-Origin"] = new[] { origin };
                headers["Access-Control-Allow-Credentials"] = new[] { "true" };
                var requestedMethod = context.Request.GetHeader("Access-Control-Request-Method");
                if (context.Request.Method != "OPTIONS" || requestedMethod == null)
                    return next(environment);

                headers["Access-Control-Allow-Methods"] = new[] { requestedMethod };
                var requestedHeaders = context.Request.GetHeader("Access-Control-Request-Headers");
                if (requestedHeaders != null)
                    headers["Access-Control-Allow-Headers"] = new[] { requestedHeaders };
                context.Response.StatusCode = 200;
                return Task.FromResult(0);
            }));
        }
    }
}

// Stands in for Microsoft.Owin's Map extension (the Microsoft.Owin package is not served): a request whose path
// starts with pathMatch goes to the branch, with pathMatch moved from the path to the path base.
using System;
using System.Collections.Generic;
using Microsoft.Owin;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Owin
{
    public static class MapExtensions
    {
        /// <summary>pathMatch is "/segment[/segment]" or empty (every request).</summary>
        public static IAppBuilder Map(this IAppBuilder app, string pathMatch, Action<IAppBuilder> configuration)
        {
            pathMatch = pathMatch ?? string.Empty;
            if (pathMatch.EndsWith("/", StringComparison.Ordinal))
                throw new ArgumentException("The path must not end with a '/'", nameof(pathMatch));

            var branchBuilder = app.New();
            configuration(branchBuilder);
            var branch = (AppFunc)branchBuilder.Build(typeof(AppFunc));

            return app.Use(new Func<AppFunc, AppFunc>(next => async environment =>
            {
                var request = new OwinContext(environment).Request;
                var path = request.Path;
                var matches = path.StartsWith(pathMatch, StringComparison.OrdinalIgnoreCase)
                    && (path.Length == pathMatch.Length || path[pathMatch.Length] == '/');
                if (!matches)
                {
                    await next(environment);
                    return;
                }

                var pathBase = request.PathBase;
                request.PathBase = pathBase + pathMatch;
                request.Path = path.Substring(pathMatch.Length);
                try
                {
                    await branch(environment);
                }
                finally
                {
                    request.PathBase = pathBase;
                    request.Path = path;
                }
            }));
        }
    }
}

// Stands in for Microsoft.Owin's AppBuilder (the Microsoft.Owin package is not served): keeps the middleware in the
// order it is added and builds them into one AppFunc; a request that no middleware answers gets 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Owin;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Microsoft.Owin.Builder
{
    public class AppBuilder : IAppBuilder
    {
        private readonly List<Func<AppFunc, AppFunc>> _middleware = new List<Func<AppFunc, AppFunc>>();

        public AppBuilder()
            : this(new Dictionary<string, object>())
        {
        }

        private AppBuilder(IDictionary<string, object> properties)
        {
            Properties = properties;
        }

        public IDictionary<string, object> Properties { get; }

        /// <summary>Takes a Func&lt;AppFunc, AppFunc&gt;: it gets the rest of the pipeline and gives its own step.</summary>
        public IAppBuilder Use(object middleware, params object[] args)
        {
            var step = middleware as Func<AppFunc, AppFunc>;
            if (step == null)
                throw new NotSupportedException("Only Func<AppFunc, AppFunc> middleware is supported: " + middleware);
            _middleware.Add(step);
            return this;
        }

        public object Build(Type returnType)
        {
            if (returnType != typeof(AppFunc))
                throw new NotSupportedException("Only AppFunc can be built: " + returnType);
            AppFunc app = NotFound;
            foreach (var step in Enumerable.Reverse(_middleware))
                app = step(app);
            return app;
        }

        public IAppBuilder New()
        {
            return new AppBuilder(Properties);
        }

        private static Task NotFound(IDictionary<string, object> environment)
        {
            environment["owin.ResponseStatusCode"] = 404;
            return Task.FromResult(0);
        }
    }
}

// Stands in for Microsoft.Owin.Hosting's WebApp (the package is not served): builds the application from its startup
// and serves it with HttpListenerServer until the returned object is disposed.
using System;
using Microsoft.Owin.Builder;
using Owin;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        /// <summary>TStartup's public Configuration(IAppBuilder) method configures the application.</summary>
        public static IDisposable Start<TStartup>(StartOptions options)
        {
            var startup = Activator.CreateInstance<TStartup>();
            var configuration = typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) })
                ?? throw new MissingMethodException(typeof(TStartup).FullName, "Configuration");
            return Start(options, app => configuration.Invoke(startup, new object[] { app }));
        }

        public static IDisposable Start(StartOptions options, Action<IAppBuilder> startup)
        {
            var builder = new AppBuilder();
            builder.Properties["host.Addresses"] = options.Urls;
            startup(builder);
            return new HttpListenerServer(options.Urls, (AppFunc)builder.Build(typeof(AppFunc)));
        }
    }
}

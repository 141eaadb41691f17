// Stands in for Microsoft.AspNet.WebApi.Owin's UseWebApi (the package is not served): adds Web API to the OWIN
// pipeline through an HttpServer over the configuration.
using System;
using System.Web.Http;
using System.Web.Http.Owin;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Owin
{
    public static class WebApiAppBuilderExtensions
    {
        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            var server = new HttpServer(configuration);
            return builder.Use(new Func<AppFunc, AppFunc>(next => new HttpMessageHandlerAdapter(next, server).Invoke));
        }
    }
}

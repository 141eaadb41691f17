/*
 * Turns on attribute routing, so the Route and RoutePrefix attributes on controllers define the
 * API's URLs.
 */
using System.Web.Http;
using Swashbuckle.Application;

namespace Sytaro.QuaviVia.WebAPI.Controllers
{
    public static class QuaviViaApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Enable attribute routing
            config.MapHttpAttributeRoutes();
        }
    }
}

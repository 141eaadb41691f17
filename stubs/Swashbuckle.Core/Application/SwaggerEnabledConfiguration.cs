// Stands in for Swashbuckle's SwaggerEnabledConfiguration (the package is not served): adds the page at
// swagger/ui/index ("swagger" leads there).
using System;
using System.Web.Http;

namespace Swashbuckle.Application
{
    public class SwaggerEnabledConfiguration
    {
        private readonly HttpConfiguration _httpConfig;
        private readonly SwaggerDocsConfig _docsConfig;

        public SwaggerEnabledConfiguration(HttpConfiguration httpConfig, SwaggerDocsConfig docsConfig)
        {
            _httpConfig = httpConfig;
            _docsConfig = docsConfig;
        }

        public void EnableSwaggerUi(Action<SwaggerUiConfig> configure)
        {
            configure(new SwaggerUiConfig());
            var handler = new SwaggerUiHandler(_docsConfig.Version);
            _httpConfig.Routes.MapHttpRoute("swagger_ui", "swagger/ui/{*assetPath}", null, null, handler);
            _httpConfig.Routes.MapHttpRoute("swagger_ui_shortcut", "swagger", null, null, handler);
        }
    }
}

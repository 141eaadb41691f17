// Stands in for Swashbuckle's SwaggerUiConfig (the package is not served); the page has no settings.
namespace Swashbuckle.Application
{
    public class SwaggerUiConfig
    {
    }
}

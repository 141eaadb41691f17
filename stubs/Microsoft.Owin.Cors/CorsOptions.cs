// Stands in for Microsoft.Owin.Cors's CorsOptions (the package is not served). The code uses only AllowAll: every
// origin, method and header, with credentials.
namespace Microsoft.Owin.Cors
{
    public class CorsOptions
    {
        public static CorsOptions AllowAll { get; } = new CorsOptions();
    }
}

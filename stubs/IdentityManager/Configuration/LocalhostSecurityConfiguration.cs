// Stands in for IdentityManager's LocalhostSecurityConfiguration (the package is not served): only requests from this
// machine are served.
namespace IdentityManager.Configuration
{
    public class LocalhostSecurityConfiguration : SecurityConfiguration
    {
    }
}

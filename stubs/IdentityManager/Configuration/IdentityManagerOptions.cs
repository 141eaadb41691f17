// Stands in for IdentityManager's IdentityManagerOptions (the package is not served).
namespace IdentityManager.Configuration
{
    public class IdentityManagerOptions
    {
        public IdentityManagerServiceFactory Factory { get; set; }

        public SecurityConfiguration SecurityConfiguration { get; set; } = new LocalhostSecurityConfiguration();
    }
}

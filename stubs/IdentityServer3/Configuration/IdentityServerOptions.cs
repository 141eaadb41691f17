// Stands in for IdentityServer3's IdentityServerOptions (the package is not served).
namespace IdentityServer3.Core.Configuration
{
    public class IdentityServerOptions
    {
        public IdentityServerServiceFactory Factory { get; set; }

        /// <summary>Requests over plain http are refused.</summary>
        public bool RequireSsl { get; set; } = true;
    }
}

// Stands in for Microsoft.Owin.Security's AuthenticationOptions (the package is not served): the settings every
// authentication middleware shares.
namespace Microsoft.Owin.Security
{
    public abstract class AuthenticationOptions
    {
        protected AuthenticationOptions(string authenticationType)
        {
            AuthenticationType = authenticationType;
        }

        /// <summary>The authentication type of the identities the middleware makes, e.g. "Bearer".</summary>
        public string AuthenticationType { get; set; }

        public AuthenticationMode AuthenticationMode { get; set; } = AuthenticationMode.Active;
    }
}

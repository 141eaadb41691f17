// Stands in for IdentityManager's SecurityConfiguration (the package is not served): who may use the tool.
namespace IdentityManager.Configuration
{
    public abstract class SecurityConfiguration
    {
        /// <summary>Requests over plain http are refused.</summary>
        public bool RequireSsl { get; set; } = true;
    }
}

// Stands in for Ignite.SharpNetSH's NetSH entry point (the package is not served). There is no netsh or HTTP.sys
// here: the commands keep the URL reservations and SSL certificate bindings in HttpConfigurationStore.
namespace Ignite.SharpNetSH
{
    public static class NetSH
    {
        /// <summary>netsh's command contexts, e.g. NetSH.CMD.Http.Show.UrlAcl(url).</summary>
        public static CmdAction CMD { get; } = new CmdAction();
    }
}

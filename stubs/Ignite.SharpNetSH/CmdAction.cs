// Stands in for Ignite.SharpNetSH's top command context (the package is not served).
namespace Ignite.SharpNetSH
{
    public class CmdAction
    {
        /// <summary>The "netsh http" context.</summary>
        public HttpAction Http { get; } = new HttpAction();
    }
}

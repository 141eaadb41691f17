// Stands in for Ignite.SharpNetSH's "netsh http delete" commands (the package is not served): they remove the entry
// from HttpConfigurationStore; a missing entry gives error 2, as netsh does.
using System.Linq;

namespace Ignite.SharpNetSH
{
    public class DeleteAction
    {
        /// <summary>Removes the binding of ipPort or hostNameAddressPort, and the port's certificate files once no binding uses the port.</summary>
        public IResponse SSLCert(string ipPort = null, string hostNameAddressPort = null)
        {
            return HttpConfigurationStore.Change<IResponse>(store =>
            {
                var removed = store.SslCertificateBindings.RemoveAll(b => HttpConfigurationStore.SameAddress(b.IpPort, ipPort) || HttpConfigurationStore.SameAddress(b.HostnamePort, hostNameAddressPort));
                if (removed == 0)
                    return new CommandResponse(2, "SSL Certificate deletion failed, Error: 2\nThe system cannot find the file specified.");

                var port = HttpConfigurationStore.Port(ipPort ?? hostNameAddressPort);
                if (!store.SslCertificateBindings.Any(b => HttpConfigurationStore.Port(b.IpPort ?? b.HostnamePort) == port))
                    HttpConfigurationStore.DeleteListenerCertificate(port);
                return new CommandResponse(0, "SSL Certificate successfully deleted");
            });
        }

        public IResponse UrlAcl(string url)
        {
            return HttpConfigurationStore.Change<IResponse>(store =>
            {
                if (store.UrlReservations.RemoveAll(r => HttpConfigurationStore.SameUrl(r.Url, url)) == 0)
                    return new CommandResponse(2, "Url reservation delete failed, Error: 2\nThe system cannot find the file specified.");
                return new CommandResponse(0, "URL reservation successfully deleted");
            });
        }
    }
}

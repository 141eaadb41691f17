// Stands in for Ignite.SharpNetSH's "netsh http add" commands (the package is not served): they record the entry
// in HttpConfigurationStore, and an SSL binding also hands its certificate to Mono's HttpListener for that port.
using System;

namespace Ignite.SharpNetSH
{
    public class AddAction
    {
        /// <summary>
        /// Binds the certificate with certificateHash in certificateStoreName to ipPort or hostnamePort. An address
        /// already bound gives error 183; a certificate that is not in the store with its private key, error 1312.
        /// The other netsh options are taken and play no part here.
        /// </summary>
        public IResponse SSLCert(string ipPort, string hostnamePort, string certificateHash, string certificateStoreName,
            string sslCtlIdentifier, string sslCtlStoreName, Guid appId, bool? verifyClientCertRevocation,
            bool? verifyRevocationWithCachedClientCertOnly, bool? usageCheck, uint? revocationFreshnessTime,
            uint? urlRetrievalTimeout, bool? dsMapperUsage, bool? clientCertNegotiation)
        {
            return HttpConfigurationStore.Change<IResponse>(store =>
            {
                if (store.SslCertificateBindings.Exists(b => HttpConfigurationStore.SameAddress(b.IpPort, ipPort) || HttpConfigurationStore.SameAddress(b.HostnamePort, hostnamePort)))
                    return new CommandResponse(183, "SSL Certificate add failed, Error: 183\nCannot create a file when that file already exists.");

                var certificate = HttpConfigurationStore.FindCertificate(certificateHash, certificateStoreName);
                if (certificate == null)
                    return new CommandResponse(1312, "SSL Certificate add failed, Error: 1312\nA specified logon session does not exist. It may already have been terminated.");

                HttpConfigurationStore.WriteListenerCertificate(HttpConfigurationStore.Port(ipPort ?? hostnamePort), certificate);
                store.SslCertificateBindings.Add(new SslCertificateBinding
                {
                    IpPort = ipPort,
                    HostnamePort = hostnamePort,
                    CertificateHash = certificateHash,
                    CertificateStoreName = certificateStoreName,
                    ApplicationId = appId
                });
                return new CommandResponse(0, "SSL Certificate successfully added");
            });
        }

        /// <summary>Reserves url for user (listen right); a url already reserved gives error 183.</summary>
        public IResponse UrlAcl(string url, string user)
        {
            return HttpConfigurationStore.Change<IResponse>(store =>
            {
                if (store.UrlReservations.Exists(r => HttpConfigurationStore.SameUrl(r.Url, url)))
                    return new CommandResponse(183, "Url reservation add failed, Error: 183\nCannot create a file when that file already exists.");
                store.UrlReservations.Add(new UrlReservation { Url = url, User = user, Listen = true });
                return new CommandResponse(0, "URL reservation successfully added");
            });
        }
    }
}

// Part of the stand-in for Ignite.SharpNetSH (the package is not served): one "netsh http add sslcert" entry.
using System;

namespace Ignite.SharpNetSH
{
    public class SslCertificateBinding
    {
        public string IpPort { get; set; }

        public string HostnamePort { get; set; }

        public string CertificateHash { get; set; }

        public string CertificateStoreName { get; set; }

        public Guid ApplicationId { get; set; }
    }
}

// Stands in for Ignite.SharpNetSH's "netsh http show" commands (the package is not served): they read
// HttpConfigurationStore and give each entry as a record with the field names netsh prints.
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Ignite.SharpNetSH
{
    public class ShowAction
    {
        /// <summary>
        /// The SSL binding of ipPort or hostNameAddressPort, or all of them when neither is given. Like netsh, a
        /// binding that is not there gives exit code 1.
        /// </summary>
        public IResponse SSLCert(string ipPort = null, string hostNameAddressPort = null)
        {
            return HttpConfigurationStore.Change<IResponse>(store =>
            {
                var all = ipPort == null && hostNameAddressPort == null;
                var bindings = store.SslCertificateBindings
                    .Where(b => all || HttpConfigurationStore.SameAddress(b.IpPort, ipPort) || HttpConfigurationStore.SameAddress(b.HostnamePort, hostNameAddressPort))
                    .Select(ToRecord)
                    .ToList();
                if (!all && bindings.Count == 0)
                    return new CommandResponse(1, "SSL Certificate show failed, Error: 2\nThe system cannot find the file specified.", new List<dynamic>());
                return new CommandResponse(0, "SSL Certificate bindings:\n" + string.Join("\n", bindings.Select(b => (string)b.CertificateHash)), bindings);
            });
        }

        /// <summary>The reservation of url; an unreserved url gives an empty list, as netsh prints nothing.</summary>
        public IResponse UrlAcl(string url = null)
        {
            return HttpConfigurationStore.Change<IResponse>(store =>
            {
                var reservations = store.UrlReservations
                    .Where(r => url == null || HttpConfigurationStore.SameUrl(r.Url, url))
                    .Select(ToRecord)
                    .ToList();
                return new CommandResponse(0, "URL Reservations:\n" + string.Join("\n", reservations.Select(r => (string)r.ReservedURL)), reservations);
            });
        }

        private static dynamic ToRecord(SslCertificateBinding binding)
        {
            IDictionary<string, object> record = new ExpandoObject();
            if (binding.IpPort != null)
                record["IPPort"] = binding.IpPort;
            if (binding.HostnamePort != null)
                record["HostnamePort"] = binding.HostnamePort;
            record["CertificateHash"] = binding.CertificateHash;
            record["ApplicationID"] = "{" + binding.ApplicationId + "}";
            record["CertificateStoreName"] = binding.CertificateStoreName;
            return record;
        }

        private static dynamic ToRecord(UrlReservation reservation)
        {
            dynamic user = new ExpandoObject();
            user.User = reservation.User;
            user.Listen = reservation.Listen ? "Yes" : "No";
            user.Delegate = reservation.Delegate ? "Yes" : "No";
            dynamic record = new ExpandoObject();
            record.ReservedURL = reservation.Url;
            record.User = user;
            return record;
        }
    }
}

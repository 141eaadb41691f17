using System;
using Ignite.SharpNetSH;
using Serilog;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Sytaro.Core.Common;

namespace Sytaro.Certificates
{
    /// <summary> Network Configuration Class </summary>
    public static class NetworkConfiguration
    {
        /// <summary>
        /// Detects if the OS is running on an OS lower than Windows 8/server 2012
        /// </summary>
        /// <returns>True if running a OS lower than Win8/ Server 2012</returns>
        public static bool IsLegacyOS()
        {
            // For example, 6.1 gives true (6 ≤ 6 and 1 < 2), 6.2 gives false, and 10.0 gives false
            // because its major part is above 6.
            return
                (Environment.OSVersion.Version.Major <= 6 && Environment.OSVersion.Version.Minor < 2);
        }
        // SSL
        /// <summary>
        /// Get the certificate binding information for a specified address on the machine.
        /// </summary>
        /// <param name="address">Address for the binding</param>
        /// <returns>GetCertificateBindingResponse</returns>
        public static GetCertificateBindingResponse GetCertificateBinding(Uri address)
        {
            Log.Information("address.HostNameType: {0} ", address.HostNameType);
            IResponse response;
            if (address.HostNameType == UriHostNameType.IPv4 || address.HostNameType == UriHostNameType.IPv6)
            {
                Log.Information("Get response with IP port {0}", address.Authority);
                response = NetSH.CMD.Http.Show.SSLCert(address.Authority);
            }
            else
            {
                if (IsLegacyOS())
                {
                    Log.Information("Legacy OS: Get response with ip 0.0.0.0 port {0}", address.Authority);
                    response = NetSH.CMD.Http.Show.SSLCert(ipPort: "0.0.0.0:" + address.Port);
                }
                else
                {
                    Log.Information("Get response with hostname port {0}", address.Authority);
                    response = NetSH.CMD.Http.Show.SSLCert(hostNameAddressPort: address.Authority);
                }
            }
            // Exit codes 0 and 1 both go on to GetCertificateBindingResponse; any other code is
            // logged and thrown.
            if (response.ExitCode != 0 && response.ExitCode != 1)
            {
                Log.Error("Unexpected response while retrieving certificate binding for port. Exit Code:{ExitCode}, Response:{Response}", response.ExitCode, response.Response);
                throw new Exception($"Unexpected response while retrieving certificate binding for port.\nExit Code:{response.ExitCode}, Response:{response.Response}");
            }

            return new GetCertificateBindingResponse(response);
        }

        public static GetCertificateBindingsResponse GetCertificateBindings(Guid applicationId)
        {

            // All bindings are listed, and the exit code is not checked here; the listing and the
            // application id are both passed to GetCertificateBindingsResponse.
            var response = NetSH.CMD.Http.Show.SSLCert();
            return new GetCertificateBindingsResponse(response, applicationId);
        }

        public static IGenericResponse DeleteCertificateBinding(Uri address)
        {
            Log.Information("Deleting SSL certificate binding for address: {Authority}", address.Authority);
            if (address.HostNameType == UriHostNameType.IPv4 || address.HostNameType == UriHostNameType.IPv6)
            {
                var response = NetSH.CMD.Http.Delete.SSLCert(ipPort: address.Authority);
                // The delete result is wrapped without checking its exit code, so callers must
                // read ExitCode or IsNormalExit themselves.
                return new NetworkConfigResponse(response);
            }
            else
            {
                var response = IsLegacyOS()
                    ? NetSH.CMD.Http.Delete.SSLCert(ipPort: "0.0.0.0:" + address.Port)
                    : NetSH.CMD.Http.Delete.SSLCert(hostNameAddressPort: address.Authority);
                return new NetworkConfigResponse(response);
            }
        }
        /// <summary>
        /// Ensures a certificate binding exists for the specified address. If one doesn't exist, it will add it.
        /// If one exists, it will log a warning when its certificate hash differs from the expected one.
        /// </summary>
        public static void EnsureCertificateBinding(Uri address, Guid applicationId, string certificateHash)
        {
            Log.Information("Ensuring SSL certificate binding exists for address: {Authority}", address.Authority);
            try
            {
                var bindingResponse = GetCertificateBinding(address);
                // With no binding the certificate is added; an existing binding is never replaced.
                if(!bindingResponse.PortHasBinding) //No binding found, add it
                {
                    Log.Information("No certificate binding found for address {Authority}, adding new binding.", address.Authority);
                    AddCertificateBinding(address, applicationId, certificateHash);
                }
                else
                {
                    Log.Information("Certificate binding already exists for address {Authority} with certificate hash {CertificateHash}", address.Authority, bindingResponse.CertificateHash);
                    // The hashes are compared ignoring case, so a difference only in letter case
                    // raises no warning. A real mismatch is only logged, and the old binding
                    // stays.
                    if (!string.Equals(bindingResponse.CertificateHash, certificateHash, StringComparison.OrdinalIgnoreCase))
                    {
                        Log.Warning("Existing certificate binding for address {Authority} uses different certificate hash {ExistingHash} than requested {RequestedHash}",
                            address.Authority, bindingResponse.CertificateHash, certificateHash);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error while ensuring certificate binding for address {Authority}", address.Authority);
                // The bare rethrow keeps the original stack trace after logging.
                throw;
            }
        }
        public static void AddCertificateBinding(Uri address, Guid applicationId, string certificateHash)
        {
            Log.Information("Adding SSL certificate binding for port. Address: {Authority}, Certificate Thumbprint: {certificateHash}", address.Authority, certificateHash);
            // The store is never opened; only its name is passed to netsh as the certificate
            // store.
            var certificateStore = new X509Store(StoreName.My);
            IResponse response;
            if (address.HostNameType == UriHostNameType.IPv4 || address.HostNameType == UriHostNameType.IPv6)
            {
                // Either the first argument (ip:port) or the second (hostname:port) is set,
                // matching the key forms GetCertificateBinding looks up.
                response = NetSH.CMD.Http.Add.SSLCert(address.Authority, null, certificateHash, certificateStore.Name, null, null, applicationId, null, null, null, null, null, null, true);
            }
            else
            {
                if (IsLegacyOS())
                {
                    response = NetSH.CMD.Http.Add.SSLCert($"0.0.0.0:{address.Port}", null, certificateHash, certificateStore.Name, null, null, applicationId, null, null, null, null, null, null, true);
                }
                else
                {
                    response = NetSH.CMD.Http.Add.SSLCert(null, address.Authority, certificateHash, certificateStore.Name, null, null, applicationId, null, null, null, null, null, null, true);
                }
            }
            // Unlike GetCertificateBinding, any exit that is not normal fails here.
            if (!response.IsNormalExit)
            {
                Log.Error("Unexpected response while binding SSL certificate to port. Exit Code:{ExitCode}, Response:{Response}", response.ExitCode, response.Response);
                throw new Exception($"Unexpected response while binding SSL certificate to port.\nExit Code:{response.ExitCode}, Response:{response.Response}");
            }
        }
        public static GetUrlReservationResponse GetUrlReservation(string url)
        {
            var response = NetSH.CMD.Http.Show.UrlAcl(url);
            if (!response.IsNormalExit)
            {
                Log.Error("Unexpected response while retrieving URL reservation. Exit Code:{ExitCode}, Response:{Response}", response.ExitCode, response.Response);
                throw new Exception($"Unexpected response while retrieving URL reservation.\nExit Code:{response.ExitCode}, Response:{response.Response}");
            }

            // Only a normal exit reaches GetUrlReservationResponse.
            return new GetUrlReservationResponse(response);
        }
        public static void AddUrlReservation(string url, string user)
        {
            Log.Information("Adding URL reservation. URL: {url}, User: {user}", url, user);
            // A failure is logged and raised as an Exception carrying the exit code and output.
            var response = NetSH.CMD.Http.Add.UrlAcl(url, user);
            if (!response.IsNormalExit)
            {
                Log.Error("Unexpected response while adding URL reservation. Exit Code:{ExitCode}, Response:{Response}", response.ExitCode, response.Response);
                throw new Exception($"Unexpected response while adding URL reservation.\nExit Code:{response.ExitCode}, Response:{response.Response}");
            }
        }
        public static void DeleteUrlReservation(string url)
        {
            Log.Information("Deleting URL reservation. URL: {url}", url);
            // A failure is logged and raised as an Exception carrying the exit code and output.
            var response = NetSH.CMD.Http.Delete.UrlAcl(url);
            if (!response.IsNormalExit)
            {
                Log.Error("Unexpected response while deleting URL reservation. Exit Code:{ExitCode}, Response:{Response}", response.ExitCode, response.Response);
                throw new Exception($"Unexpected response while deleting URL reservation.\nExit Code:{response.ExitCode}, Response:{response.Response}");
            }
        }

    }
}

// Part of the stand-in for Ignite.SharpNetSH (the package is not served). HTTP.sys keeps its URL reservations and
// SSL bindings in the machine's configuration; here they are kept in a JSON file in Mono's HttpListener folder
// (~/.config/.mono/httplistener). A bound certificate is also written there as {port}.cer and {port}.pvk, the
// files Mono's HttpListener reads to serve https on that port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace Ignite.SharpNetSH
{
    public class HttpConfigurationStore
    {
        private static readonly object sync = new object();

        public static string Folder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");

        private static string FilePath => Path.Combine(Folder, "netsh-http.json");

        public List<UrlReservation> UrlReservations { get; set; } = new List<UrlReservation>();

        public List<SslCertificateBinding> SslCertificateBindings { get; set; } = new List<SslCertificateBinding>();

        /// <summary>
        /// Loads the store, lets the change run and saves it again, under one lock: the file is locked (fcntl, through
        /// FileStream.Lock) while it is read and written, as the server and other programs change it at the same time.
        /// </summary>
        public static T Change<T>(Func<HttpConfigurationStore, T> change)
        {
            lock (sync)
            {
                Directory.CreateDirectory(Folder);
                using (var file = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    while (!TryLock(file))
                        Thread.Sleep(20);
                    var store = JsonConvert.DeserializeObject<HttpConfigurationStore>(new StreamReader(file, Encoding.UTF8, true, 4096, true).ReadToEnd()) ?? new HttpConfigurationStore();
                    var result = change(store);
                    file.SetLength(0);
                    file.Position = 0;
                    using (var writer = new StreamWriter(file, new UTF8Encoding(false), 4096, true))
                        writer.Write(JsonConvert.SerializeObject(store, Formatting.Indented));
                    return result;
                }
            }
        }

        private static bool TryLock(FileStream file)
        {
            try
            {
                file.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static bool SameUrl(string a, string b)
        {
            return string.Equals(a?.TrimEnd('/'), b?.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);
        }

        public static bool SameAddress(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The certificate with its private key, from the LocalMachine store of that name, else the CurrentUser one.</summary>
        public static X509Certificate2 FindCertificate(string certificateHash, string certificateStoreName)
        {
            var storeName = string.IsNullOrEmpty(certificateStoreName) ? "My" : certificateStoreName;
            foreach (var location in new[] { StoreLocation.LocalMachine, StoreLocation.CurrentUser })
            {
                var store = new X509Store(storeName, location);
                try
                {
                    store.Open(OpenFlags.ReadOnly);
                    var certificate = store.Certificates.Cast<X509Certificate2>()
                        .FirstOrDefault(c => string.Equals(c.Thumbprint, certificateHash, StringComparison.OrdinalIgnoreCase) && c.HasPrivateKey);
                    if (certificate != null)
                        return certificate;
                }
                finally
                {
                    store.Close();
                }
            }
            return null;
        }

        /// <summary>Writes the certificate and its key for Mono's HttpListener on that port.</summary>
        public static void WriteListenerCertificate(int port, X509Certificate2 certificate)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, port + ".cer"), certificate.Export(X509ContentType.Cert));

            var csp = new RSACryptoServiceProvider();
            csp.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
            var keyBlob = csp.ExportCspBlob(true);
            using (var writer = new BinaryWriter(File.Create(Path.Combine(Folder, port + ".pvk"))))
            {
                // PVK header: magic, reserved, key type (key exchange), not encrypted, no salt, blob length.
                writer.Write(0xb0b5f11eu);
                writer.Write(0u);
                writer.Write(1u);
                writer.Write(0u);
                writer.Write(0u);
                writer.Write((uint)keyBlob.Length);
                writer.Write(keyBlob);
            }
        }

        public static void DeleteListenerCertificate(int port)
        {
            File.Delete(Path.Combine(Folder, port + ".cer"));
            File.Delete(Path.Combine(Folder, port + ".pvk"));
        }

        /// <summary>The port of "address:port", "[v6]:port" or "host:port".</summary>
        public static int Port(string addressPort)
        {
            return int.Parse(addressPort.Substring(addressPort.LastIndexOf(':') + 1));
        }
    }
}

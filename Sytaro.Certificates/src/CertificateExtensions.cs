/*
 * Turns a BouncyCastle certificate and its key pair into a .NET X509Certificate2 by writing both
 * into an in-memory PKCS#12 store and loading the saved bytes back. It also derives a display name
 * from a distinguished name, which serves as that store entry's alias.
 */
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using System;
using System.Collections;

namespace Sytaro.Certificates
{
    public static class CertificateExtensions
    {
        public static X509Certificate2 ToX509Certificate2(this X509Certificate certificate,
            AsymmetricCipherKeyPair subjectKeyPair, SecureRandom random, string? friendlyName = null)
        {
            var name = friendlyName ?? certificate.SubjectDN.CommonName();
            IDictionary attributes = new Hashtable();
            // The localKeyID attribute ties the key entry to the certificate through the public
            // key's subject key identifier.
            attributes.Add(PkcsObjectIdentifiers.Pkcs9AtLocalKeyID.Id, new SubjectKeyIdentifierStructure(subjectKeyPair.Public));
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry(name, new AsymmetricKeyEntry(subjectKeyPair.Private, attributes), new[] { new X509CertificateEntry(certificate) });

            using (var pfxDataStream = new MemoryStream())
            {
                // A fresh GUID protects the PKCS#12 bytes only for the save-and-reload round trip
                // below and is not returned.
                string temporaryExportPassword = Guid.NewGuid().ToString();
                store.Save(pfxDataStream, temporaryExportPassword.ToCharArray(), random);
                // The key is placed in the machine key set, kept after the object is released and
                // marked exportable.
                return new X509Certificate2(pfxDataStream.ToArray(), temporaryExportPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
            }
        }
        /// <summary>
        /// Returns the first CN value, so "CN=a, CN=b" gives "a"; a name with no CN, such as "O=x",
        /// comes back as the whole DN string.
        /// </summary>
        public static string CommonName(this X509Name name)
        {
            var cn = name.GetValueList(X509Name.CN);
            if (cn.Count > 0)
            {
                return (string) cn[0];
            }
            return name.ToString();
        }
    }
}

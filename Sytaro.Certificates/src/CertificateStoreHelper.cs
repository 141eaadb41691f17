/*
 * Looks up, adds and removes X.509 certificates in the My and Root stores of LocalMachine and
 * CurrentUser. Overloads that take no store name visit the stores in a fixed order and call the
 * single-store overloads. Each single-store overload opens its store and closes it in a finally
 * block, so no store stays open between calls. Subject searches combine the store's own
 * subject-name search, an extra wildcard search and a comparison of the CN part done by
 * HasCommonName. When the Mono.Runtime type exists, adding runs CompleteMonoStore and certificates
 * found by subject pass through WithMonoKey, and both name the key container through
 * MonoKeyContainer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Security;

namespace Sytaro.Certificates
{
    public static class CertificateStoreHelper
    {
        /// <summary>
        /// Adds to the LocalMachine My store, with the same true/false result as
        /// AddCertificateToStore.
        /// </summary>
        public static bool AddCertificateToMyStore(X509Certificate2 certificate)
        {
            return AddCertificateToStore(certificate, StoreName.My, StoreLocation.LocalMachine);
        }
        /// <summary>
        /// Adds to the LocalMachine Root store, with the same true/false result as
        /// AddCertificateToStore.
        /// </summary>
        public static bool AddCertificateToRootStore(X509Certificate2 certificate)
        {
            return AddCertificateToStore(certificate, StoreName.Root, StoreLocation.LocalMachine);
        }
        public static bool AddCertificateToStore(X509Certificate2 certificate, StoreName storeName, StoreLocation storeLocation)
        {
            bool result = false;
            X509Store store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadWrite);
                // With validOnly set to true, only certificates that pass validation count as
                // already present, so a stored copy that fails validation does not stop store.Add
                // below.
                var existingCerts = store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, true);
                if (existingCerts != null && existingCerts.Count > 0)
                {
                    // A duplicate returns the same false as a failure, so callers cannot tell the
                    // two apart.
                    result = false;
                }
                else
                {
                    store.Add(certificate);
                    // The Mono extras run only after store.Add has succeeded.
                    if (Type.GetType("Mono.Runtime") != null)
                        CompleteMonoStore(certificate, storeName, storeLocation);
                    result = true;
                }
            }
            catch (Exception)
            {
                // Any exception returns false, even one thrown by CompleteMonoStore after
                // store.Add has already stored the certificate.
                result = false;
            }
            finally
            {
                store.Close();
            }
            return result;
        }
        /// <summary>
        /// Mono's X509Store keeps neither the private key nor, for TLS, the trust in a root: it reads
        /// the key from the container named after the certificate's Mono hash, and its TLS trusts the
        /// roots of its new-format store. Both are written here, as PersistKeySet and the Root store
        /// do on Windows.
        /// </summary>
        private static void CompleteMonoStore(X509Certificate2 certificate, StoreName storeName, StoreLocation storeLocation)
        {
            // Mono.Security is bound by reflection and loaded only on this Mono path.
            var monoSecurity = Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            // The Mono certificate is built from the DER bytes, and its Hash property supplies the
            // key container name in MonoKeyContainer.
            var monoCertificate = Activator.CreateInstance(monoSecurity.GetType("Mono.Security.X509.X509Certificate"), certificate.RawData);
            if (certificate.HasPrivateKey)
            {
                using (var csp = new RSACryptoServiceProvider(MonoKeyContainer(monoCertificate, storeLocation, CspProviderFlags.NoFlags)))
                {
                    // Mono saves the key when PersistKeyInCsp is set, so the key is imported first.
                    csp.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
                    csp.PersistKeyInCsp = true;
                }
            }
            if (storeName == StoreName.Root)
            {
                // NewLocalMachine or NewCurrentUser is a static property, read with a null target
                // and chosen by the requested location.
                var stores = monoSecurity.GetType("Mono.Security.X509.X509StoreManager").GetProperty(storeLocation == StoreLocation.LocalMachine ? "NewLocalMachine" : "NewCurrentUser").GetValue(null);
                var trustedRoot = stores.GetType().GetProperty("TrustedRoot").GetValue(stores);
                // The Import overload is chosen by the Mono certificate's own type, so the
                // certificate built above is passed as it is.
                trustedRoot.GetType().GetMethod("Import", new[] { monoCertificate.GetType() }).Invoke(trustedRoot, new[] { monoCertificate });
            }
        }
        private static CspParameters MonoKeyContainer(object monoCertificate, StoreLocation storeLocation, CspProviderFlags flags)
        {
            var hash = (byte[])monoCertificate.GetType().GetProperty("Hash").GetValue(monoCertificate);
            // The hash bytes become uppercase hex without separators; for example, bytes 0x0A,
            // 0xFF give "0AFF". LocalMachine adds UseMachineKeyStore to the caller's flags, so
            // adding and reading use the same key store.
            return new CspParameters { KeyContainerName = BitConverter.ToString(hash).Replace("-", ""), Flags = flags | (storeLocation == StoreLocation.LocalMachine ? CspProviderFlags.UseMachineKeyStore : CspProviderFlags.NoFlags) };
        }
        /// <summary>
        /// Mono's X509Store hands the key in the certificate's container to its TLS library (BoringSSL) with D, DP,
        /// DQ and InverseQ zero-padded to full length; BoringSSL refuses such a number that is shorter than its
        /// field (about one key in twenty), and the certificate reads back without its key. The key is then taken
        /// from the container and joined to the certificate as a new certificate's is.
        /// </summary>
        private static X509Certificate2 WithMonoKey(X509Certificate2 certificate, StoreLocation storeLocation)
        {
            // A certificate that already carries its key is returned unchanged, and nothing is
            // loaded.
            if (certificate.HasPrivateKey)
                return certificate;
            var monoSecurity = Assembly.Load("Mono.Security, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
            var monoCertificate = Activator.CreateInstance(monoSecurity.GetType("Mono.Security.X509.X509Certificate"), certificate.RawData);
            try
            {
                // UseExistingKey makes the provider throw CryptographicException when the
                // container is absent, which the catch below turns into the plain certificate.
                using (var csp = new RSACryptoServiceProvider(MonoKeyContainer(monoCertificate, storeLocation, CspProviderFlags.UseExistingKey)))
                    return DotNetUtilities.FromX509Certificate(certificate).ToX509Certificate2(DotNetUtilities.GetRsaKeyPair(csp), new SecureRandom());
            }
            catch (CryptographicException)
            {
                // No key is kept for this certificate.
                return certificate;
            }
        }
        public static X509Certificate2 LoadCertificateBySubjectName(string subjectName, bool includeRoot = false, string preferredIssuer = null, bool keyRequired = false)
        {
            // The lookups are wrapped in delegates so that stores after the first hit are never
            // opened.
            var loaders = new List<Func<X509Certificate2>>();
            if (includeRoot)
            {
                loaders.Add(() => LoadCertificateBySubjectName(StoreName.Root, StoreLocation.LocalMachine, subjectName, preferredIssuer, keyRequired));

                loaders.Add(() => LoadCertificateBySubjectName(StoreName.Root, StoreLocation.CurrentUser, subjectName, preferredIssuer, keyRequired));
            }

            // keyRequired is applied to the Root lookups and the My lookups alike.
            loaders.Add(() => LoadCertificateBySubjectName(StoreName.My, StoreLocation.LocalMachine, subjectName, preferredIssuer, keyRequired));

            loaders.Add(() => LoadCertificateBySubjectName(StoreName.My, StoreLocation.CurrentUser, subjectName, preferredIssuer, keyRequired));

            // Order is Root LocalMachine, Root CurrentUser (only with includeRoot), then My
            // LocalMachine and My CurrentUser; the first non-null result wins.
            foreach (var loader in loaders)
            {
                var cert = loader();
                if (cert != null)
                    return cert;
            }

            return null;
        }

        public static X509Certificate2 LoadCertificateBySubjectName(StoreName storeName, StoreLocation storeLocation, string subjectName, string preferredIssuer = null, bool keyRequired = false)
        {
            // The per-store search also returns wildcard certificates, but the exact CN filter
            // below keeps only those whose CN equals subjectName, ignoring case.
            var certificates = FindCertificatesBySubjectName(storeName, storeLocation, subjectName);
            if (certificates.Count == 0)
                return null;

            var exactMatches = certificates
                .Cast<X509Certificate2>()
                .Where(x => x.Subject.HasCommonName(subjectName));

            // The issuer only narrows the set when at least one match has that issuer; otherwise
            // all exact matches stay.
            if (preferredIssuer != null && exactMatches.Any(x => x.Issuer.HasCommonName(preferredIssuer)))
            {
                exactMatches = exactMatches.Where(x => x.Issuer.HasCommonName(preferredIssuer));
            }

            if (keyRequired)
            {
                // This runs after the issuer narrowing, so if every preferred-issuer match lacks a
                // key, the result is null even when another issuer's match has one.
                exactMatches = exactMatches.Where(x => x.HasPrivateKey);
            }

            // When several certificates remain, the first in the store's enumeration order is
            // returned.
            return exactMatches.FirstOrDefault();
        }

        public static X509Certificate2Collection FindCertificatesBySubjectName(string subjectName, bool includeRoot = false, bool exactMatchOrWildcard = true)
        {
            var certificates = new X509Certificate2Collection();
            if (includeRoot)
            {
                certificates.AddRange(FindCertificatesBySubjectName(StoreName.Root, StoreLocation.LocalMachine, subjectName));
                certificates.AddRange(FindCertificatesBySubjectName(StoreName.Root, StoreLocation.CurrentUser, subjectName));
            }

            certificates.AddRange(FindCertificatesBySubjectName(StoreName.My, StoreLocation.LocalMachine, subjectName));
            certificates.AddRange(FindCertificatesBySubjectName(StoreName.My, StoreLocation.CurrentUser, subjectName));

            // The wildcard test only looks for "=*." anywhere in the subject, so which wildcard
            // certificates appear depends on the per-store wildcard search.
            return exactMatchOrWildcard
                ? new X509Certificate2Collection(
                    certificates
                    .Cast<X509Certificate2>()
                    .Where(cert => cert.Subject.HasCommonName(subjectName) || cert.SubjectName.Name.Contains("=*."))
                    .ToArray())
                : certificates;
        }
        public static X509Certificate2Collection FindCertificatesBySubjectName(StoreName storeName, StoreLocation storeLocation, string subjectName)
        {
            var store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                var certificates = store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false);
                // For "api.svc.local" there are three parts, so "*.svc.local" is also searched; a
                // two-part name such as "svc.local" gets no extra search.
                var subjectParts = subjectName.Split('.');
                var partsCount = subjectParts.Count();
                if (partsCount > 2)
                {
                    var wildcardSubject = $"*.{subjectParts[partsCount - 2]}.{subjectParts[partsCount-1]}";
                    var wildcardCerts = store.Certificates.Find(X509FindType.FindBySubjectName, wildcardSubject, false);
                    if(wildcardCerts != null)
                        certificates.AddRange(wildcardCerts);
                }
                if (Type.GetType("Mono.Runtime") != null)
                    return new X509Certificate2Collection(certificates.Cast<X509Certificate2>().Select(x => WithMonoKey(x, storeLocation)).ToArray());
                return certificates;
            }
            finally
            {
                store.Close();
            }
        }

        public static X509Certificate2Collection FindCertificatesByIssuer(string issuerName, bool includeRoot = false, bool exactMatch = true)
        {
            var certificates = new X509Certificate2Collection();
            if (includeRoot)
            {
                certificates.AddRange(FindCertificatesByIssuer(StoreName.Root, StoreLocation.LocalMachine, issuerName));
                certificates.AddRange(FindCertificatesByIssuer(StoreName.Root, StoreLocation.CurrentUser, issuerName));
            }

            certificates.AddRange(FindCertificatesByIssuer(StoreName.My, StoreLocation.LocalMachine, issuerName));
            certificates.AddRange(FindCertificatesByIssuer(StoreName.My, StoreLocation.CurrentUser, issuerName));

            return exactMatch
                ? new X509Certificate2Collection(
                    certificates
                    .Cast<X509Certificate2>()
                    .Where(cert => cert.Issuer.HasCommonName(issuerName))
                    .ToArray())
                : certificates;
        }

        public static X509Certificate2Collection FindCertificatesByIssuer(StoreName storeName, StoreLocation storeLocation, string issuerName)
        {
            var store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                // FindByIssuerName matches part of the name, not the whole of it; the exactMatch
                // filter in the overload above narrows this to a CN match.
                return store.Certificates.Find(X509FindType.FindByIssuerName, issuerName, false);
            }
            finally
            {
                store.Close();
            }
        }

        public static X509Certificate2 LoadCertificateByThumbprint(string thumbprint)
        {
            // Only the My stores are searched, LocalMachine first, then CurrentUser.
            var certificate = LoadCertificateByThumbprint(StoreName.My, StoreLocation.LocalMachine, thumbprint);
            if(certificate == null)
            {
                Serilog.Log.Information("Thumbprint not found in LocalMachine. Checking currentUser ");
                certificate = LoadCertificateByThumbprint(StoreName.My, StoreLocation.CurrentUser, thumbprint);
                if(certificate == null)
                    Serilog.Log.Warning("Thumbprint not found for CurrentUser either");
            }
            return certificate;
        }


        public static X509Certificate2 LoadCertificateByThumbprint(StoreName storeName, StoreLocation storeLocation, string thumbprint)
        {
            // Expired or untrusted certificates are still returned.
            const bool validOnly = false;

            var store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadOnly);

                var certificates = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, validOnly);
                if (certificates.Count >= 1)
                    return certificates[0];

                // If the store's search misses, each thumbprint is compared ignoring case, and a
                // hit is returned as a new X509Certificate2 built from the stored one.
                foreach (var certificate in store.Certificates.Cast<X509Certificate2>().Where(x => x.Thumbprint != null))
                {
                    if (certificate.Thumbprint.Equals(thumbprint, StringComparison.InvariantCultureIgnoreCase))
                        return new X509Certificate2(certificate);
                }
                return null;
            }
            finally
            {
                store.Close();
            }
        }

        public static void RemoveCertificate(X509Certificate2 certificate, bool includeRoot = false)
        {
            // Removal always covers both My stores, and covers the Root stores only with
            // includeRoot; an exception from any store stops the remaining removals.
            RemoveCertificate(StoreName.My, StoreLocation.LocalMachine, certificate);
            RemoveCertificate(StoreName.My, StoreLocation.CurrentUser, certificate);

            if (includeRoot)
            {
                RemoveCertificate(StoreName.Root, StoreLocation.LocalMachine, certificate);
                RemoveCertificate(StoreName.Root, StoreLocation.CurrentUser, certificate);
            }
        }
        public static void RemoveCertificate(StoreName storeName, StoreLocation storeLocation, X509Certificate2 certificate)
        {
            var store = new X509Store(storeName, storeLocation);
            try
            {
                store.Open(OpenFlags.ReadWrite);
                store.Remove(certificate);
            }
            finally
            {
                store.Close();
            }
        }
        /// <summary>
        /// For "CN=a.b.c, O=x" and commonName "A.B.C", the parts split on commas and trimmed give
        /// "CN=a.b.c", which matches ignoring case. A subject with more than one CN= part makes
        /// SingleOrDefault throw.
        /// </summary>
        private static bool HasCommonName(this string subject, string commonName)
        {
            var distNames = subject.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim());
            var cnName = distNames.SingleOrDefault(x => x.StartsWith("CN="));
            if (cnName == null)
                return false;

            return cnName.Equals("CN=" + commonName, StringComparison.OrdinalIgnoreCase);
        }
    }
}

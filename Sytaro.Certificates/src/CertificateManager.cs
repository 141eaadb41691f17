using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;

using Serilog;

using Sytaro.Certificates.Handlers;

namespace Sytaro.Certificates
{
	/// <summary>
    /// Provides methods to easily create and store root and server certificates.
    /// </summary>
    public static class CertificateManager
    {
        /// <summary>
        /// Used for both root and server signatures, so every signing key must be RSA.
        /// </summary>
        private const string signatureAlgorithm = "SHA256WithRSA";
        private const int keyStrength = 2048;

        private const string SytaroRootCertificateName = "Sytaro Root Certificate Authority";
        private const string SytaroServerCertificateFriendlyName = "Sytaro Server Certificate";

        private const int rootCertificateLifeSpanYears = 50;
        private const int serverCertificateLifeSpanYears = 50;

        /// <summary>
        /// Ensures that the specified port is available.
        /// If the port is already in use, the handler is consulted to determine how to proceed.
        /// 
        /// Returns true if the port is available or could be freed; false if it is in use and should not be freed.
        /// </summary>
        /// <param name="address">The address whose port is checked.</param>
        /// <param name="handler">The handler to be called when port is in use.</param>
        /// <returns>true if the port is now available; otherwise false.</returns>
        public static bool EnsurePortAvailbilty(Uri address, IPortAvailbiltyHandler handler)
        {

            // Authority gives host and port, for example "localhost:8443".
            Log.Information("Checking avaibility for port: {Authority}", address.Authority);

            var binding = NetworkConfiguration.GetCertificateBinding(address);

            // A port held by another certificate binding cannot be bound again until that binding
            // is removed, so the handler decides whether to take it over.
            if (binding.PortHasBinding)
            {

                var overwrite = handler.ShouldOverwritePortBinding(
                    address,
                    binding.ApplicationID,
                    binding.CertificateHash);

                if (!overwrite)
                {
                    Log.Information("Port is currently in use. Aborting.");
                    return false;
                }

                Log.Information("Port is currently in use. Removing the existing binding to free port.");
                // The delete response is not checked, so true is returned even if removal did not
                // succeed.
                var deleteBindingResponse = NetworkConfiguration.DeleteCertificateBinding(address);
                return true;
            }

            Log.Information("Port is free.");
            return true;


        }

        /// <summary>
        /// Adds a reservation only when none exists, so an existing reservation for another user is
        /// left unchanged.
        /// </summary>
        public static void EnsureUrlReservation(string url, string user)
        {
            var resevervationResponse = NetworkConfiguration.GetUrlReservation(url);

            if (!resevervationResponse.UrlIsReserved)
            {
                NetworkConfiguration.AddUrlReservation(url, user);
			}

		}

        /// <summary>
        /// Attempts to retrieve the existign server certificate for the specified host.
        /// </summary>
        /// <param name="host">The host to lookup.</param>
        /// <returns>The server certificate for the host if found; otherwise null.</returns>
        public static X509Certificate2? GetServerCertificate(string host)
        {

            // The certificate is matched by host subject and by having the Sytaro root as issuer,
            // so certificates from other issuers are ignored.
            return CertificateStoreHelper.LoadCertificateBySubjectName(host, false, SytaroRootCertificateName, false);
        }
        public static bool CheckServerCertificateHash(string hash)
        {

            var certificate = CertificateStoreHelper.LoadCertificateByThumbprint(hash);
            return certificate != null;
        }

        /// <summary>
        /// Retrieves the existing server certificate for the specified host or creates a new one if no certificate was found.
        /// The handler is called to help decide which actions should be taken when a certificate was found or no certificate was found.
        /// </summary>
        /// <param name="host">The host to lookup or create a certificate for.</param>
        /// <param name="handler">The handler to use for decisions on existing certificates and rootAuthority usage.</param>
        /// <returns>An existing server certificate or a newly created server certificate.</returns>
        public static X509Certificate2 GetOrCreateServerCertificate(string host, IGetServerCertificateHandler handler)
        {
            // The handler is consulted only when a matching certificate exists; otherwise a new
            // one is always created.
            var certificate = CertificateStoreHelper.LoadCertificateBySubjectName(host, false, SytaroRootCertificateName, false);

            if (certificate != null && handler.ShouldUseExistingCertificate(certificate))
            {
                Log.Information("Using existing server certificate for host: {host}", host);
                return certificate;
            }

            if (handler.ShouldUseRootAuthority())
            {
                // createIfNotFound guarantees a non-null result, which justifies the
                // null-forgiving operator.
                var rootCertificate = GetSytaroRootCertificate(createIfNotFound: true, keyRequired: true);
                return CreateServerCertificate(host, rootCertificate!);
            }

            // Without the root authority the server certificate is self-signed.
            return CreateServerCertificate(host, null);
        }

        public static X509Certificate2Collection? GetServerCertificates()
        {
            return CertificateStoreHelper.FindCertificatesByIssuer(SytaroRootCertificateName, false, true);
        }

        /// <summary>
        /// Retrieves a Sytaro root certificate if it exists in the certificate store.
        /// If no certificate was found it may be created if the createIfNoFound flag is set to true.
        /// </summary>
        /// <param name="createIfNotFound">Whether to create a root certificate if no root certificate was found.</param>
        /// <returns>An existing Sytaro root certificate, or a newly created root certificate. Returns null if no certificate was found and createIfNotFound was false.</returns>
        public static X509Certificate2? GetSytaroRootCertificate(bool createIfNotFound = false, bool keyRequired = false)
        {
            // Looks in the root store (the true flag) for the Sytaro root name; the keyRequired
            // argument plays no part in the lookup.
            var certificate = CertificateStoreHelper.LoadCertificateBySubjectName(SytaroRootCertificateName, true, null, true);

            if (certificate != null)
            {
                Log.Information("Using existing Sytaro root certificate.");
                return certificate;
            }
            else if (createIfNotFound)
            {
                return CreateRootCertificate();
            }

            return null;
        }

        public static X509Certificate2 CreateRootCertificate()
        {
            Log.Information("Creating Sytaro root certificate.");
            var random = CertificateHelper.GetSecureRandom();

            var subjectName = "CN=" + SytaroRootCertificateName;
            var serialNumber = CertificateHelper.GenerateSerialNumber(random);
            // Both ends take UtcNow, so the certificate is valid from the moment it is created;
            // for example, one made in 2024 would expire in 2074.
            var lifeSpan = Tuple.Create(DateTime.UtcNow, DateTime.UtcNow.AddYears(rootCertificateLifeSpanYears));

            var keyPair = CertificateHelper.GenerateKeyPair(random, keyStrength);

            ISignatureFactory signatureFactory = new Asn1SignatureFactory(signatureAlgorithm, keyPair.Private, random);

            var certificate = CertificateHelper.GenerateRootCertificate(subjectName, keyPair.Public, serialNumber, lifeSpan, signatureFactory);
            // The certificate is converted to a .NET object carrying its private key before it is
            // stored, so later calls can sign server certificates with it.
            var x509Certificate = certificate.ToX509Certificate2(keyPair, random);

            CertificateStoreHelper.AddCertificateToRootStore(x509Certificate);

            return x509Certificate;
        }

        /// <summary>
        /// Create a new server certificate using the specified host and the specified signing certificate.
        /// The certificate will be added to the local machines "My" store.
        /// </summary>
        /// <param name="host">The host the certificate needs to be validated for. This will also be used as the subject.</param>
        /// <param name="signingCertificate">The certificate to sign the server certificate with.</param>
        /// <returns>The newly created and signed server certificate.</returns>
        public static X509Certificate2 CreateServerCertificate(string host, X509Certificate2? signingCertificate)
        {
            Log.Information("Creating server certificate for host: {host}", host);
            var random = CertificateHelper.GetSecureRandom();

            var subjectName = "CN=" + host;
            var serialNumber = CertificateHelper.GenerateSerialNumber(random);
            var lifeSpan = Tuple.Create(DateTime.UtcNow, DateTime.UtcNow.AddYears(serverCertificateLifeSpanYears));

            var keyPair = CertificateHelper.GenerateKeyPair(random, keyStrength);

            X509Certificate? singingX509Certificate = null;
            AsymmetricCipherKeyPair? signingKeyPair = null;
            if (signingCertificate != null)
            {
                singingX509Certificate = DotNetUtilities.FromX509Certificate(signingCertificate);
                // The root's private key must be present and be RSA; the root was stored as
                // Exportable so that this key can be read.
                signingKeyPair = DotNetUtilities.GetKeyPair(signingCertificate.PrivateKey);
            }

            // With no signer, the new key pair signs its own certificate.
            ISignatureFactory signatureFactory = new Asn1SignatureFactory(signatureAlgorithm, signingKeyPair == null ? keyPair.Private : signingKeyPair.Private, random);

            var extendKeyUsages = new[] { KeyPurposeID.IdKPServerAuth };
            var certificate = CertificateHelper.GenerateCertificate(subjectName, keyPair.Public, serialNumber, lifeSpan, signatureFactory, singingX509Certificate, subjectAlternativeNames: null, usages: extendKeyUsages);
            // Every server certificate gets the same friendly name, so lookups go by subject and
            // issuer rather than by this name.
            var x509Certificate = certificate.ToX509Certificate2(keyPair, random, SytaroServerCertificateFriendlyName);

            CertificateStoreHelper.AddCertificateToMyStore(x509Certificate);

            return x509Certificate;
        }

        public static void ExportRootCertificateToFile()
        {
            // The private key is not needed here, because only the public certificate is exported.
            var certificate = CertificateStoreHelper.LoadCertificateBySubjectName(SytaroRootCertificateName, true, null, false);

            if (certificate == null)
            {
            	Log.Information("Sytaro root certificate was not found.");
            	return;
			}
			
			// The file is written to the current working directory as DER, replacing any file
			// already there.
			File.WriteAllBytes("SytaroRootCertificate.crt", certificate.Export(X509ContentType.Cert));
        }
	}
}

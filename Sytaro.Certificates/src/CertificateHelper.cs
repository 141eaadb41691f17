/*
 * Builds X.509 v3 certificates, RSA key pairs, random sources and serial numbers with
 * BouncyCastle. A caller first gets a SecureRandom and uses it for a key pair and a serial number.
 * It then wraps a private key in a signature factory and passes all of these to the root or the
 * end-entity generator, the order CertificateManager follows. Both generators take the validity
 * window from a (notBefore, notAfter) tuple and sign with whatever key the factory holds.
 */
using System;
using System.Linq;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Prng;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

namespace Sytaro.Certificates
{
    public static class CertificateHelper
    {
        /// <summary>
        /// Subject and issuer are the same name, so the result is self-issued; it is self-signed
        /// only when signatureFactory holds the private key matching subjectPublicKey.
        /// </summary>
        public static X509Certificate GenerateRootCertificate(
            string subjectName,
            AsymmetricKeyParameter subjectPublicKey,
            BigInteger subjectSerialNumber,
            Tuple<DateTime, DateTime> certificateLifeSpan,
            ISignatureFactory signatureFactory)
        {
            X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();
            certificateGenerator.SetSerialNumber(subjectSerialNumber);
            certificateGenerator.SetPublicKey(subjectPublicKey);

            var name = new X509Name(subjectName);

            certificateGenerator.SetSubjectDN(name);
            certificateGenerator.SetIssuerDN(name);

            certificateGenerator.SetNotBefore(certificateLifeSpan.Item1);
            certificateGenerator.SetNotAfter(certificateLifeSpan.Item2);

            certificateGenerator.AddExtension(
                X509Extensions.SubjectKeyIdentifier,
                false,
                new SubjectKeyIdentifierStructure(subjectPublicKey));
            // Critical CA constraint with path length 0: the certificate may sign end-entity
            // certificates but no intermediate CA below it.
            certificateGenerator.AddExtension(
                X509Extensions.BasicConstraints,
                true,
                new BasicConstraints(0));
            // Critical key usage limits this key to signing certificates and CRLs.
            certificateGenerator.AddExtension(
                X509Extensions.KeyUsage,
                true,
                new KeyUsage(KeyUsage.KeyCertSign | KeyUsage.CrlSign));
            certificateGenerator.AddExtension(
                X509Extensions.ExtendedKeyUsage,
                false,
                new ExtendedKeyUsage(KeyPurposeID.IdKPClientAuth, KeyPurposeID.IdKPServerAuth));
            return certificateGenerator.Generate(signatureFactory);

        }
        /// <summary>
        /// Produces an end-entity certificate issued by signingCertificate, or self-issued under
        /// subjectName when that is null; signatureFactory must hold the matching issuer's private
        /// key.
        /// </summary>
        public static X509Certificate GenerateCertificate(
            string subjectName,
            AsymmetricKeyParameter subjectPublicKey,
            BigInteger subjectSerialNumber,
            Tuple<DateTime, DateTime> certificateLifeSpan,
            ISignatureFactory signatureFactory,
            X509Certificate? signingCertificate,
            string[]? subjectAlternativeNames = null,
            KeyPurposeID[]? usages = null)
        {
            X509V3CertificateGenerator certificateGenerator = new X509V3CertificateGenerator();

            certificateGenerator.SetSerialNumber(subjectSerialNumber);
            certificateGenerator.SetPublicKey(subjectPublicKey);

            // The issuer DN is copied from the signing certificate's subject so chain building can
            // find the issuer by name.
            if (signingCertificate != null)
                certificateGenerator.SetIssuerDN(signingCertificate.SubjectDN);
            else certificateGenerator.SetIssuerDN(new X509Name(subjectName));

            certificateGenerator.SetSubjectDN(new X509Name(subjectName));

            certificateGenerator.SetNotBefore(certificateLifeSpan.Item1);
            certificateGenerator.SetNotAfter(certificateLifeSpan.Item2);

            certificateGenerator.AddExtension(
                X509Extensions.SubjectKeyIdentifier,
                false,
                new SubjectKeyIdentifierStructure(subjectPublicKey));

            // The authority key identifier is added only when there is an issuer, and it points at
            // that issuer's key.
            if (signingCertificate != null)
            {
                certificateGenerator.AddExtension(
                    X509Extensions.AuthorityKeyIdentifier,
                    false,
                    new AuthorityKeyIdentifierStructure(signingCertificate));
            }

            certificateGenerator.AddExtension(
                X509Extensions.BasicConstraints,
                false,
                new BasicConstraints(false));
            certificateGenerator.AddExtension(
                X509Extensions.KeyUsage,
                false,
                new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment));

            // An empty usages array is treated like null and leaves out the extended key usage
            // extension.
            if (usages != null && usages.Any())
            {
                certificateGenerator.AddExtension(
                    X509Extensions.ExtendedKeyUsage,
                    false,
                    new ExtendedKeyUsage(usages));
            }

            if (subjectAlternativeNames != null && subjectAlternativeNames.Any())
            {
                // Every entry becomes a DNS-type general name, so { "localhost", "host.local" }
                // yields a two-name sequence; an empty array is skipped like null.
                var subjectAlternativeNamesExtension = new DerSequence(
                    subjectAlternativeNames.Select(name => new GeneralName(GeneralName.DnsName, name)).ToArray<Asn1Encodable>());
                certificateGenerator.AddExtension(
                    X509Extensions.SubjectAlternativeName,
                    false,
                    subjectAlternativeNamesExtension);
            }

            return certificateGenerator.Generate(signatureFactory);
        }

        /// <summary>
        /// Each call makes a new SecureRandom seeded from the platform's cryptographic generator
        /// through CryptoApiRandomGenerator.
        /// </summary>
        public static SecureRandom GetSecureRandom()
        {
            var randomGenerator = new CryptoApiRandomGenerator();
            return new SecureRandom(randomGenerator);
        }
        /// <summary>
        /// Generates an RSA key pair with strength as the modulus size in bits, using the library's
        /// default public exponent.
        /// </summary>
        public static AsymmetricCipherKeyPair GenerateKeyPair(SecureRandom random, int strength)
        {
            KeyGenerationParameters keyGenerationParameters = new KeyGenerationParameters(random, strength);

            var keyPairGenerator = new RsaKeyPairGenerator();
            keyPairGenerator.Init(keyGenerationParameters);

            // Under Mono the loop below keeps generating until the private exponent has more than
            // strength - 9 bits and DP, DQ and QInv each have more than strength / 2 - 9 bits. For
            // 2048 that means at least 2040 and 1016 bits. On other runtimes the first pair is
            // returned.
            var subjectKeyPair = keyPairGenerator.GenerateKeyPair();
            // Mono hands a key to its TLS library with D, DP, DQ and InverseQ zero-padded to their full length, and that
            // library refuses one a byte or more shorter (about one key in twenty): such a key is made again.
            while (Type.GetType("Mono.Runtime") != null && (subjectKeyPair.Private is RsaPrivateCrtKeyParameters key)
                && (key.Exponent.BitLength <= strength - 9 || new[] { key.DP, key.DQ, key.QInv }.Any(x => x.BitLength <= strength / 2 - 9)))
                subjectKeyPair = keyPairGenerator.GenerateKeyPair();

            return subjectKeyPair;
        }
        /// <summary>
        /// Draws a random serial between 1000 and Int64.MaxValue, so it is positive and fits in a
        /// signed 64-bit integer.
        /// </summary>
        public static BigInteger GenerateSerialNumber(SecureRandom random)
        {
            return BigIntegers.CreateRandomInRange(BigInteger.ValueOf(1000), BigInteger.ValueOf(Int64.MaxValue), random);
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Sytaro.Certificates;
using Xunit;

namespace Server.Tests
{
    public class CertificateTests
    {
        /// <summary>
        /// A key whose D, zero-padded by Mono to the modulus' length, starts with a zero byte and then one below 0x80 is
        /// refused by Mono's TLS library when the store hands it over; the certificate still reads back with its key.
        /// </summary>
        [Fact]
        public void AStoredCertificateWhoseKeyHasAShortDReadsBackWithItsKey()
        {
            var random = CertificateHelper.GetSecureRandom();
            var generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(random, 1024));
            AsymmetricCipherKeyPair keyPair;
            do keyPair = generator.GenerateKeyPair();
            while (((RsaPrivateCrtKeyParameters)keyPair.Private).Exponent.BitLength > 1015);
            var host = "short-key-" + Guid.NewGuid();
            var lifeSpan = Tuple.Create(DateTime.UtcNow, DateTime.UtcNow.AddDays(1));
            var certificate = CertificateHelper.GenerateCertificate("CN=" + host, keyPair.Public, BigInteger.One, lifeSpan, new Asn1SignatureFactory("SHA256WithRSA", keyPair.Private, random), null).ToX509Certificate2(keyPair, random);
            CertificateStoreHelper.AddCertificateToMyStore(certificate);
            try
            {
                Assert.True(CertificateManager.GetServerCertificate(host).HasPrivateKey);
            }
            finally
            {
                CertificateStoreHelper.RemoveCertificate(StoreName.My, StoreLocation.LocalMachine, certificate);
            }
        }

        /// <summary>
        /// A lookup that needs the key passes over a certificate of the My store that has none.
        /// </summary>
        [Fact]
        public void ALookupThatNeedsTheKeySkipsAStoredCertificateWithoutOne()
        {
            var random = CertificateHelper.GetSecureRandom();
            var keyPair = CertificateHelper.GenerateKeyPair(random, 1024);
            var host = "no-key-" + Guid.NewGuid();
            var lifeSpan = Tuple.Create(DateTime.UtcNow, DateTime.UtcNow.AddDays(1));
            var certificate = new X509Certificate2(CertificateHelper.GenerateCertificate("CN=" + host, keyPair.Public, BigInteger.One, lifeSpan, new Asn1SignatureFactory("SHA256WithRSA", keyPair.Private, random), null).GetEncoded());
            CertificateStoreHelper.AddCertificateToMyStore(certificate);
            try
            {
                Assert.NotNull(CertificateStoreHelper.LoadCertificateBySubjectName(host));
                Assert.Null(CertificateStoreHelper.LoadCertificateBySubjectName(host, keyRequired: true));
            }
            finally
            {
                CertificateStoreHelper.RemoveCertificate(StoreName.My, StoreLocation.LocalMachine, certificate);
            }
        }

        /// <summary>
        /// Mono's https listener takes a certificate's key as parameters, as CopyWithPrivateKey does; its TLS library
        /// refuses about one key in twenty so, and the server's https binding of such a certificate could not serve.
        /// </summary>
        [Fact]
        public void EveryKeyMadeForACertificateIsOneMonosTlsTakes()
        {
            var random = CertificateHelper.GetSecureRandom();
            var lifeSpan = Tuple.Create(DateTime.UtcNow, DateTime.UtcNow.AddDays(1));
            for (var i = 0; i < 100; i++)
            {
                var keyPair = CertificateHelper.GenerateKeyPair(random, 1024);
                var certificate = CertificateHelper.GenerateCertificate("CN=key-" + i, keyPair.Public, BigInteger.One, lifeSpan, new Asn1SignatureFactory("SHA256WithRSA", keyPair.Private, random), null);
                var rsa = new RSACryptoServiceProvider();
                rsa.ImportParameters(DotNetUtilities.ToRSAParameters((RsaPrivateCrtKeyParameters)keyPair.Private));
                Assert.True(new X509Certificate2(certificate.GetEncoded()).CopyWithPrivateKey(rsa).HasPrivateKey);
            }
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;
using Google.Protobuf;
using Models.AcsController;
using Sytaro.Communication.Common;
using Xunit;

namespace Communication.Tests
{
    public class CryptographyTests
    {
        private static readonly byte[] Plain = Encoding.UTF8.GetBytes("door 12 unlock");

        [Fact]
        public void DataComesBackOnlyUnderTheKeyItWasEncryptedWith()
        {
            var encrypted = Cryptography.Encrypt(Plain, "K3y!#?[]+-.code7");

            Assert.Equal(Plain, Cryptography.Decrypt(encrypted, "K3y!#?[]+-.code7"));
            Assert.NotEqual(Cryptography.Encrypt(Plain, "K3y!#?[]+-.code7"), encrypted);
            Assert.Throws<CryptographicException>(() => Cryptography.Decrypt(encrypted, "K3y!#?[]+-.code8"));
            // An audit bundle that was never encrypted is told apart from an encrypted one.
            Assert.Throws<CryptographicException>(() => Cryptography.Decrypt(new byte[80], new byte[16]));
            Assert.Throws<ArgumentException>(() => Cryptography.Encrypt(Plain, "too short"));
        }

        [Fact]
        public void HexKeyTextGivesItsBytesAndOtherTextItsUtf8Bytes()
        {
            Assert.Equal(new byte[] { 0x00, 0x11, 0xAA, 0xFF }, Cryptography.GetKeyBytes("0011aaFF"));
            Assert.Equal(Encoding.UTF8.GetBytes("ab#d2345"), Cryptography.GetKeyBytes("ab#d2345"));
        }

        [Fact]
        public void ASignatureAndAnRsaMessageWorkOnlyWithTheMatchingKey()
        {
            using (var server = new RSACryptoServiceProvider(2048))
            using (var other = new RSACryptoServiceProvider(2048))
            {
                var publicParameters = server.ExportParameters(false);
                var publicKey = new RsaPublicKey
                {
                    Modulus = ByteString.CopyFrom(publicParameters.Modulus),
                    Exponent = ByteString.CopyFrom(publicParameters.Exponent),
                    Fingerprint = ByteString.CopyFrom(Cryptography.GetFingerprint(publicParameters))
                };

                var encrypted = Cryptography.EncryptRSA(Plain, publicKey);
                Assert.Equal(Plain, Cryptography.DecryptRSA(encrypted, server.ExportParameters(true)));
                Assert.ThrowsAny<CryptographicException>(() => Cryptography.DecryptRSA(encrypted, other.ExportParameters(true)));

                var signature = Cryptography.CreateSignature256(Plain, server.ExportParameters(true));
                Assert.True(server.VerifyData(Plain, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
                Assert.False(other.VerifyData(Plain, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }
    }

    public class WireValueTests
    {
        [Fact]
        public void TimesConvertToAndFromTheEpochCounts()
        {
            var time = new DateTime(2024, 5, 6, 7, 8, 9, 250, DateTimeKind.Utc);

            Assert.Equal(time, DateHelper.GetDateTimeFromMillis(DateHelper.GetMillisFromEpochUlong(time)));
            Assert.Equal(1714979289u, DateHelper.GetSecondsFromEpochUint32(time));
            Assert.Equal(time.AddMilliseconds(-250), DateHelper.GetDateTimeFromSeconds(1714979289u));
            Assert.Equal(0u, DateHelper.GetSecondsFromEpochUint32(DateTime.MinValue));
            Assert.Equal(uint.MaxValue, DateHelper.GetSecondsFromEpochUint32(new DateTime(2200, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
        }

        [Fact]
        public void AGuidTravelsAsItsUuidBytesInTextOrder()
        {
            var guid = new Guid("00112233-4455-6677-8899-aabbccddeeff");
            var bytes = GuidHelper.GetUuidByteStringFromGuid(guid).ToByteArray();

            Assert.Equal(new byte[] { 0x00, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0x99, 0xAA, 0xBB, 0xCC, 0xDD, 0xEE, 0xFF }, bytes);
            Assert.Equal(guid, GuidHelper.GetGuidFromUuidByteArray(bytes));
            Assert.Throws<ArgumentException>(() => GuidHelper.GetGuidFromUuidByteArray(new byte[15]));
        }
    }
}

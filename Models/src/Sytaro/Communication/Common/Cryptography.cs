using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Models.AcsController;

namespace Sytaro.Communication.Common
{
    /// <summary>
    /// The ciphers of the controller and mobile device protocols and of the keys kept in the
    /// database.
    /// Symmetric: AES-128-CBC with PKCS7 padding under the first 16 key bytes (a shorter key is
    /// refused), a random IV per message, and an HMAC-SHA256 tag keyed with the same 16 bytes over
    /// IV and cipher text; the output is IV (16) | cipher text | tag (32). Decrypt refuses data whose
    /// tag does not match, so a wrong key or data that was never encrypted throws.
    /// A string key stands for GetKeyBytes(key).
    /// RSA: OAEP (SHA-1) for encryption, PKCS#1 v1.5 with SHA-256 for signatures. The fingerprint of
    /// a public key is SHA-256 over its modulus bytes followed by its exponent bytes.
    /// </summary>
    public static class Cryptography
    {
        private const int KEY_LENGTH = 16;
        private const int IV_LENGTH = 16;
        private const int TAG_LENGTH = 32;

        public static byte[] Encrypt(byte[] data, string key)
        {
            return Encrypt(data, GetKeyBytes(key));
        }

        public static byte[] Decrypt(byte[] data, string key)
        {
            return Decrypt(data, GetKeyBytes(key));
        }

        public static byte[] Encrypt(byte[] data, byte[] key)
        {
            var aesKey = GetAesKey(key);
            using (var aes = CreateAes(aesKey))
            {
                aes.GenerateIV();
                byte[] cipherText;
                using (var encryptor = aes.CreateEncryptor())
                {
                    cipherText = encryptor.TransformFinalBlock(data, 0, data.Length);
                }
                var ivAndCipherText = aes.IV.Concat(cipherText).ToArray();
                return ivAndCipherText.Concat(GetTag(aesKey, ivAndCipherText)).ToArray();
            }
        }

        public static byte[] Decrypt(byte[] data, byte[] key)
        {
            var aesKey = GetAesKey(key);
            if (data == null || data.Length < IV_LENGTH + IV_LENGTH + TAG_LENGTH)
                throw new CryptographicException("The data is too short to be encrypted data.");

            var ivAndCipherText = data.Take(data.Length - TAG_LENGTH).ToArray();
            var tag = data.Skip(data.Length - TAG_LENGTH).ToArray();
            if (!tag.SequenceEqual(GetTag(aesKey, ivAndCipherText)))
                throw new CryptographicException("The data was not encrypted with this key.");

            using (var aes = CreateAes(aesKey))
            {
                aes.IV = ivAndCipherText.Take(IV_LENGTH).ToArray();
                using (var decryptor = aes.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(ivAndCipherText, IV_LENGTH, ivAndCipherText.Length - IV_LENGTH);
                }
            }
        }

        /// <summary>
        /// The bytes of a key given as text: hex text (an even number of hex digits, e.g. a card key
        /// "00112233445566778899AABBCCDDEEFF") gives the bytes it spells; any other text gives its
        /// UTF-8 bytes.
        /// </summary>
        public static byte[] GetKeyBytes(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (key.Length > 0 && key.Length % 2 == 0 && key.All(Uri.IsHexDigit))
                return SerializationHelper.HexStringToByteArray(key);
            return Encoding.UTF8.GetBytes(key);
        }

        public static byte[] EncryptRSA(byte[] data, RsaPublicKey publicKey)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(new RSAParameters { Modulus = publicKey.Modulus.ToByteArray(), Exponent = publicKey.Exponent.ToByteArray() });
                return rsa.Encrypt(data, RSAEncryptionPadding.OaepSHA1);
            }
        }

        public static byte[] DecryptRSA(byte[] data, RSAParameters privateKey)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(privateKey);
                return rsa.Decrypt(data, RSAEncryptionPadding.OaepSHA1);
            }
        }

        public static byte[] CreateSignature256(byte[] data, RSAParameters privateKey)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportParameters(privateKey);
                return rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }

        public static byte[] GetFingerprint(RSAParameters publicKey)
        {
            return GetFingerprint(publicKey.Modulus, publicKey.Exponent);
        }

        /// <summary>
        /// True when the fingerprint the key carries is the one of its own modulus and exponent.
        /// </summary>
        public static bool VerifyFingerprint(RsaPublicKey publicKey)
        {
            var fingerprint = GetFingerprint(publicKey.Modulus.ToByteArray(), publicKey.Exponent.ToByteArray());
            return fingerprint.SequenceEqual(publicKey.Fingerprint.ToByteArray());
        }

        private static byte[] GetFingerprint(byte[] modulus, byte[] exponent)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(modulus.Concat(exponent).ToArray());
            }
        }

        private static byte[] GetAesKey(byte[] key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (key.Length < KEY_LENGTH)
                throw new ArgumentException($"The key must be at least {KEY_LENGTH} bytes long.", nameof(key));
            return key.Take(KEY_LENGTH).ToArray();
        }

        private static Aes CreateAes(byte[] aesKey)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = aesKey;
            return aes;
        }

        private static byte[] GetTag(byte[] aesKey, byte[] ivAndCipherText)
        {
            using (var hmac = new HMACSHA256(aesKey))
            {
                return hmac.ComputeHash(ivAndCipherText);
            }
        }
    }
}

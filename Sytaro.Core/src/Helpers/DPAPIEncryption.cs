using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Sytaro.Core.Helpers
{
    /// <summary>
    /// Protects secrets kept in the settings, such as the Active Directory password. Windows DPAPI
    /// is absent under Mono, so the secret is protected with a key the program holds instead: 64
    /// random bytes (an AES-256 key and an HMAC-SHA256 key) made on first use and kept in
    /// KeyFilePath, in the data folder of the user the program runs as. As with DPAPI's user scope,
    /// a value protected by one user on one machine is read back only there. The protected form is
    /// Base64 of IV (16 bytes), AES-CBC cipher text and the HMAC of both (32 bytes).
    /// </summary>
    public static class DPAPIEncryption
    {
        private const int KeySize = 32;
        private const int IvSize = 16;
        private const int MacSize = 32;
        private static readonly object KeyLock = new object();
        private static byte[] _key;

        public static string KeyFilePath { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Sytaro", "settings-protection.key");

        public static string EncryptString(SecureString input)
        {
            var key = GetKey();
            using (var aes = Aes.Create())
            {
                aes.Key = Part(key, 0, KeySize);
                aes.GenerateIV();
                byte[] cipher;
                using (var encryptor = aes.CreateEncryptor())
                {
                    var plain = Encoding.UTF8.GetBytes(ToInsecureString(input) ?? "");
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }
                var result = new byte[IvSize + cipher.Length + MacSize];
                Buffer.BlockCopy(aes.IV, 0, result, 0, IvSize);
                Buffer.BlockCopy(cipher, 0, result, IvSize, cipher.Length);
                var mac = ComputeMac(key, result, IvSize + cipher.Length);
                Buffer.BlockCopy(mac, 0, result, IvSize + cipher.Length, MacSize);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Throws CryptographicException when the value was not protected with this program's key
        /// or was altered.
        /// </summary>
        public static SecureString DecryptString(string encryptedData)
        {
            var key = GetKey();
            var data = Convert.FromBase64String(encryptedData);
            if (data.Length < IvSize + 16 + MacSize)
                throw new CryptographicException("The protected value is too short.");
            var cipherLength = data.Length - IvSize - MacSize;
            var mac = ComputeMac(key, data, IvSize + cipherLength);
            var diff = 0;
            for (var i = 0; i < MacSize; i++)
                diff |= mac[i] ^ data[IvSize + cipherLength + i];
            if (diff != 0)
                throw new CryptographicException("The protected value was not made with this program's key.");

            using (var aes = Aes.Create())
            {
                aes.Key = Part(key, 0, KeySize);
                aes.IV = Part(data, 0, IvSize);
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, IvSize, cipherLength);
                    var result = new SecureString();
                    foreach (var c in Encoding.UTF8.GetString(plain))
                        result.AppendChar(c);
                    Array.Clear(plain, 0, plain.Length);
                    result.MakeReadOnly();
                    return result;
                }
            }
        }

        /// <summary>
        /// The plain text of a SecureString, for APIs that take a string; null stays null.
        /// </summary>
        public static string ToInsecureString(SecureString input)
        {
            if (input == null)
                return null;
            var ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }

        private static byte[] ComputeMac(byte[] key, byte[] data, int length)
        {
            using (var hmac = new HMACSHA256(Part(key, KeySize, KeySize)))
                return hmac.ComputeHash(data, 0, length);
        }

        private static byte[] Part(byte[] source, int offset, int count)
        {
            var part = new byte[count];
            Buffer.BlockCopy(source, offset, part, 0, count);
            return part;
        }

        private static byte[] GetKey()
        {
            lock (KeyLock)
            {
                if (_key != null)
                    return _key;
                if (File.Exists(KeyFilePath))
                {
                    _key = File.ReadAllBytes(KeyFilePath);
                    if (_key.Length != 2 * KeySize)
                        throw new CryptographicException($"The key file {KeyFilePath} is damaged.");
                    return _key;
                }
                var key = new byte[2 * KeySize];
                using (var random = RandomNumberGenerator.Create())
                    random.GetBytes(key);
                Directory.CreateDirectory(Path.GetDirectoryName(KeyFilePath));
                File.WriteAllBytes(KeyFilePath, key);
                return _key = key;
            }
        }
    }
}

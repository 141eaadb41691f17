/*
 * Derives 16-byte keys from a card key and a credential id with a CMAC-style construction over
 * AES-128, and does raw AES-CBC encryption and decryption without padding. Every path builds its
 * cipher through GetRijndaelManaged. Encrypt and Decrypt without an IV use the shared FIXED_IV.
 * GetDerivedKey turns a key string into bytes through GetKeyBytes, then AESCMAC_WL calls Encrypt
 * to compute its subkeys and final block.
 */
using System;
using System.Security.Cryptography;

namespace LandeVex {

    public class CardCryptography {
        private static readonly byte[] FIXED_IV = new byte[16]; // zeros

        /// <summary>
        /// The key is truncated or zero-filled to BlockSize/8 = 16 bytes, so a 10-byte key gets six
        /// trailing zeros. With PaddingMode.None, input must be a multiple of 16 bytes long or
        /// TransformFinalBlock throws.
        /// </summary>
        public static RijndaelManaged GetRijndaelManaged(byte[] secretKeyBytes) {
            var rijndaelManaged = new RijndaelManaged {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.None,
                KeySize = 128,
                BlockSize = 128
            };

            var key = new byte[rijndaelManaged.BlockSize / 8];
            Array.Copy(secretKeyBytes, key, Math.Min(key.Length, secretKeyBytes.Length));

            rijndaelManaged.Key = key;

            return rijndaelManaged;
        }

        public static byte[] Encrypt(byte[] plainBytes, byte[] key) {
            return Encrypt(plainBytes, FIXED_IV, key);
        }

        public static byte[] Encrypt(byte[] plainBytes, byte[] IV, byte[] key) {

            var rijndaelManaged = GetRijndaelManaged(key);
            rijndaelManaged.IV = IV;

            return rijndaelManaged.CreateEncryptor().TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        }

        public static byte[] EncryptAndGetIV(byte[] plainBytes, byte[] IV, byte[] key) {

            var rijndaelManaged = GetRijndaelManaged(key);

            rijndaelManaged.IV = IV;
            var cipherBytes = rijndaelManaged.CreateEncryptor().TransformFinalBlock(plainBytes, 0, plainBytes.Length);

            return cipherBytes;
        }

        public static byte[] Decrypt(byte[] encryptedData, byte[] key) {
            RijndaelManaged rijndaelManaged = GetRijndaelManaged(key);

            var ivBytes = new byte[rijndaelManaged.BlockSize / 8];
            rijndaelManaged.IV = FIXED_IV;

            return rijndaelManaged.CreateDecryptor().TransformFinalBlock(encryptedData, 0, encryptedData.Length);
        }

        /// <summary>
        /// Shifts the whole array left by one bit. It walks from the last byte so that each byte's
        /// high bit carries into the byte before it, and the top bit of b[0] is dropped. Example:
        /// {0x01, 0x80} gives {0x03, 0x00}.
        /// </summary>
        static byte[] Rol(byte[] b) {

            var r = new byte[b.Length];
            byte carry = 0;

            for (int i = b.Length - 1; i >= 0; i--) {
                ushort u = (ushort)(b[i] << 1);
                r[i] = (byte)((u & 0xff) + carry);
                carry = (byte)((u & 0xff00) >> 8);
            }

            return r;

        }
        static byte[] AESCMAC_WL(byte[] key, byte[] data) {
            byte[] Lu1;
            byte[] Lu2;

            var newData = new byte[32];
            var newCMACKey = new byte[16];

            // Encrypting one zero block gives L. The two shift-and-0x87 steps below turn it into
            // the subkeys Lu1 and Lu2.
            byte[] tempIV = Encrypt(new byte[16], key);

            Lu1 = Rol(tempIV);
            if ((tempIV[0] & 0x80) == 0x80) Lu1[15] ^= 0x87;
            Lu2 = Rol(Lu1);
            if ((Lu1[0] & 0x80) == 0x80) Lu2[15] ^= 0x87;

            // Only the first 8 bytes of data are read, so shorter data throws. The 32-byte buffer
            // keeps the input a multiple of 16 bytes.
            Array.Copy(data, 0, newData, 0, 8);

            for (int i = 0; i < Lu2.Length; i++) {
                newData[newData.Length - 16 + i] ^= Lu2[i];
            }

            var tempData = Encrypt(newData, key);

            newCMACKey = new byte[16];
            // The last 16-byte block of the CBC output is the derived key.
            Array.Copy(tempData, tempData.Length - newCMACKey.Length, newCMACKey, 0, newCMACKey.Length);

            return newCMACKey;
        }

        public static byte[] GetDerivedKey(string cardKeyString, byte[] cryptoCredentialId) {
            var cardKey = GetKeyBytes(cardKeyString);
            return GetDerivedKey(cardKey, cryptoCredentialId);
        }

        public static byte[] GetDerivedKey(byte[] cardKey, byte[] cryptoCredentialId) {
            return AESCMAC_WL(cardKey, cryptoCredentialId);
        }

        /// <summary>
        /// The UTF-8 bytes overwrite the front of sixteen 0xff bytes. For example, "abc" gives 61
        /// 62 63 followed by thirteen 0xff, and bytes beyond 16 are dropped.
        /// </summary>
        public static byte[] GetKeyBytes(string keyString) {
            var defaultKey = new byte[] { 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff };
            var keyBytes = System.Text.Encoding.UTF8.GetBytes(keyString);
            Buffer.BlockCopy(keyBytes, 0, defaultKey, 0, Math.Min(keyBytes.Length, defaultKey.Length));
            return defaultKey;
        }
    }
}

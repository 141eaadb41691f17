/*
 * Extension methods keep a door key's raw bytes only in encrypted form, using Cryptography with a
 * string database key. Reading returns null when nothing is stored. Writing rejects a null key or
 * one shorter than 16 characters before encrypting.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Common;
using System;
using System.Security.Cryptography;

namespace Sytaro.Business.Managers.Util
{
    public static class DoorKeyExtensions
    {
        public static byte[] GetKeyBytes(this DoorKey doorKey, string dbkey)
        {
            if (doorKey.KeyEnc is null)
                return null;
            // Returns the decrypted bytes as-is; no text decoding is applied here.
            return Cryptography.Decrypt(doorKey.KeyEnc, dbkey);
        }

        public static void SetKeyBytes(this DoorKey doorKey, string dbkey, byte[] keyBytes)
        {
            if (dbkey is null || dbkey.Length < 16)
            {
                throw new Exception("Invalid Database key. The key is null or too short.");
            }

            byte[] bytes_key_encrypted = Cryptography.Encrypt(keyBytes, dbkey);

            doorKey.KeyEnc = bytes_key_encrypted;
        }
    }
}

/*
 * Extension methods keep an item's encrypted byte field and its plain string field in step, for
 * key codes and passwords alike. The setters encrypt the UTF-8 bytes of the plain text with a
 * string key and store both fields. The getters decrypt the stored bytes, write the result back to
 * the plain field and return it. Both pairs go through the private Encrypt and Decrypt helpers,
 * which wrap Cryptography from Sytaro.Communication.Common.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Common;
using System.Security.Cryptography;
using System.Text;

namespace Sytaro.Business.Managers.Util
{
    public static class ComCodeItemExtensions
    {
        public static string GetKeyCode(this IComCodeItem item, string dbkey)
        {
            // A null item or null KeyCodeEnc returns null and leaves KeyCode as it was; otherwise
            // the decrypted text also overwrites KeyCode.
            if (item is object && item.KeyCodeEnc is object)
            {
                string str = Decrypt(item.KeyCodeEnc, dbkey);
                item.KeyCode = str;
                return str;
            }
            else
                return null;
        }

        public static void SetKeyCode(this IComCodeItem item, string dbkey, string keyCode)
        {
            byte[] bytes_keycode_encrypted = Encrypt(keyCode, dbkey);

            item.KeyCodeEnc = bytes_keycode_encrypted;
            item.KeyCode = keyCode;
        }

        public static string GetPassword(this IPasswordItem item, string dbkey)
        {
            // Same rule as GetKeyCode: null item or PasswordEnc gives null, otherwise Password is
            // refreshed from the decrypted bytes.
            if (item is object && item.PasswordEnc is object)
            {
                string str = Decrypt(item.PasswordEnc, dbkey);
                item.Password = str;
                return str;
            }
            else
                return null;
        }

        public static void SetPassword(this IPasswordItem item, string dbkey, string password)
        {
            byte[] bytes_password_encrypted = Encrypt(password, dbkey);

            item.PasswordEnc = bytes_password_encrypted;
            item.Password = password;
        }

        /// <summary>
        /// Inverse of Encrypt: decrypts with the same key string, then reads the bytes as UTF-8, so
        /// text must have been stored through Encrypt.
        /// </summary>
        private static string Decrypt(byte[] bytes, string key)
        {
            byte[] bytes_decrypted = Cryptography.Decrypt(bytes, key);
            return Encoding.UTF8.GetString(bytes_decrypted);
        }

        private static byte[] Encrypt(string keyCode, string dbkey)
        {
            byte[] bytes_keycode = Encoding.UTF8.GetBytes(keyCode);
            return Cryptography.Encrypt(bytes_keycode, dbkey);
        }
    }
}

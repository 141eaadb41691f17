using System.Security.Cryptography;
using System.Text;

namespace Sytaro.Core.Helpers
{
    /// <summary>
    /// Random hexadecimal text, such as the suffix that keeps an external id unique.
    /// </summary>
    public static class HexGenerator
    {
        private const string Digits = "0123456789ABCDEF";

        /// <summary>
        /// Returns length random hexadecimal digits (upper case).
        /// </summary>
        public static string GenerateRandomHex(int length)
        {
            var bytes = new byte[(length + 1) / 2];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(bytes);
            }

            var hex = new StringBuilder(length);
            for (int i = 0; i < length; i++)
            {
                var b = bytes[i / 2];
                hex.Append(Digits[i % 2 == 0 ? b >> 4 : b & 0x0F]);
            }
            return hex.ToString();
        }
    }
}

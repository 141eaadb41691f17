/*
 * Builds random passwords from a cryptographic random source. It takes the requested number of
 * special characters and fills the rest from a letter-and-digit set. The result is then shuffled,
 * so the specials are not grouped at the start. Every character index and shuffle key comes from
 * GetSecureRandomInt.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Sytaro.Security
{
    public static class PasswordHelper
    {
        public static string GetRandomPassword(
            int passwordLength, 
            int numberOfNonAlphanumericCharacters, 
            string allowedSpecialChars = "!#?[]+-.")
        {
            if (numberOfNonAlphanumericCharacters > passwordLength)
                throw new ArgumentException("The number of non-alphanumeric characters cannot exceed the total password length.");

            // Omits i, l, o, I, L, O, 0 and 1, leaving 54 characters.
            const string allowedChars = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKMNPQRSTUVWXYZ23456789";

            char[] password = new char[passwordLength];
            for (int i = 0; i < numberOfNonAlphanumericCharacters; i++)
            {
                password[i] = allowedSpecialChars[GetSecureRandomInt(0, allowedSpecialChars.Length)];
            }

            for (int i = numberOfNonAlphanumericCharacters; i < passwordLength; i++)
            {
                password[i] = allowedChars[GetSecureRandomInt(0, allowedChars.Length)];
            }

            // Sorting by a fresh random key per character shuffles the array. For example,
            // passwordLength 12 with 3 specials has specials in positions 0 to 2 before this step.
            return new string(password.OrderBy(_ => GetSecureRandomInt(0, Int32.MaxValue)).ToArray());

        }

        /// <summary>
        /// Returns a value in [minValue, maxValue) by rejection sampling. For rangeSize 54, 2^32
        /// mod 54 is 22, so draws at or above 4294967274 are discarded and the rest map evenly by
        /// modulo. For the 8 default specials, no draw is discarded.
        /// </summary>
        private static int GetSecureRandomInt(int minValue, int maxValue)
        {
            if (minValue >= maxValue) throw new ArgumentOutOfRangeException(nameof(minValue), "minValue must be less than maxValue");

            var rangeSize = maxValue - minValue;
            var randomBytes = new byte[4];
            const long valueCount = 4294967296L;

            using (var rng = RandomNumberGenerator.Create())
            {
                uint randomValue;
                do
                {
                    rng.GetBytes(randomBytes);
                    randomValue = BitConverter.ToUInt32(randomBytes, 0);
                } while (randomValue >= valueCount - (valueCount % rangeSize));

                return (int)(minValue + (randomValue % rangeSize));
            }
        }
    }
}

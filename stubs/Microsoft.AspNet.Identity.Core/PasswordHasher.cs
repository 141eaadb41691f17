// Stand-in for ASP.NET Identity's PasswordHasher (Microsoft.AspNet.Identity.Core is not served).
// Hashes are PBKDF2 (HMAC-SHA1, 1000 iterations) over a random 16-byte salt, stored as
// base64(0x00 | salt | 32-byte subkey): the layout of the hashes that ASP.NET Identity 2 stored, so
// operator passwords already in a database keep verifying.
using System;
using System.Security.Cryptography;

namespace Microsoft.AspNet.Identity
{
    public class PasswordHasher : IPasswordHasher
    {
        private const byte FormatMarker = 0x00;
        private const int SaltSize = 16;
        private const int SubkeySize = 32;
        private const int Iterations = 1000;

        public virtual string HashPassword(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            byte[] salt;
            byte[] subkey;
            using (var deriveBytes = new Rfc2898DeriveBytes(password, SaltSize, Iterations))
            {
                salt = deriveBytes.Salt;
                subkey = deriveBytes.GetBytes(SubkeySize);
            }

            var output = new byte[1 + SaltSize + SubkeySize];
            output[0] = FormatMarker;
            Buffer.BlockCopy(salt, 0, output, 1, SaltSize);
            Buffer.BlockCopy(subkey, 0, output, 1 + SaltSize, SubkeySize);
            return Convert.ToBase64String(output);
        }

        public virtual PasswordVerificationResult VerifyHashedPassword(string hashedPassword, string providedPassword)
        {
            if (hashedPassword == null || providedPassword == null)
            {
                return PasswordVerificationResult.Failed;
            }

            byte[] stored;
            try
            {
                stored = Convert.FromBase64String(hashedPassword);
            }
            catch (FormatException)
            {
                return PasswordVerificationResult.Failed;
            }
            if (stored.Length != 1 + SaltSize + SubkeySize || stored[0] != FormatMarker)
            {
                return PasswordVerificationResult.Failed;
            }

            var salt = new byte[SaltSize];
            Buffer.BlockCopy(stored, 1, salt, 0, SaltSize);
            byte[] actual;
            using (var deriveBytes = new Rfc2898DeriveBytes(providedPassword, salt, Iterations))
            {
                actual = deriveBytes.GetBytes(SubkeySize);
            }

            int difference = 0;
            for (int i = 0; i < SubkeySize; i++)
            {
                difference |= stored[1 + SaltSize + i] ^ actual[i];
            }
            return difference == 0 ? PasswordVerificationResult.Success : PasswordVerificationResult.Failed;
        }
    }
}

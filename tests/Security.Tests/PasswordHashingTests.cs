using System;
using Microsoft.AspNet.Identity;
using Sytaro.Security.Identity;
using Xunit;

namespace Security.Tests
{
    [Collection("PasswordPolicy")]
    public class PasswordHashingTests
    {
        /// <summary>
        /// "Legacy#Pass1" as ASP.NET Identity 2 stored it: base64(0x00 | salt 01..10 | PBKDF2-HMAC-SHA1,
        /// 1000 iterations, 32 bytes), computed outside .NET.
        /// </summary>
        private const string LegacyHash = "AAECAwQFBgcICQoLDA0ODxDMDxJ2wi5UNbtS2LhL3KIXgCIMKu2xAhg0iDhCNJ6EUA==";

        [Fact]
        public void Argon2HashesVerifyTheirPasswordOnly()
        {
            var hasher = new SytaroArgon2PasswordHasher();

            var hash = hasher.HashPassword("Door#Keeper9");
            var bytes = Convert.FromBase64String(hash);

            Assert.Equal(49, bytes.Length);
            Assert.Equal(0xA0, bytes[0]);
            Assert.NotEqual(hash, hasher.HashPassword("Door#Keeper9"));
            Assert.Equal(PasswordVerificationResult.Success, hasher.VerifyHashedPassword(hash, "Door#Keeper9"));
            Assert.Equal(PasswordVerificationResult.Failed, hasher.VerifyHashedPassword(hash, "Door#Keeper8"));
            bytes[48] ^= 1;
            Assert.Equal(PasswordVerificationResult.Failed, hasher.VerifyHashedPassword(Convert.ToBase64String(bytes), "Door#Keeper9"));
        }

        [Fact]
        public void LegacyHashesVerifyAndAskForAnArgon2HashWhenThePolicySaysSo()
        {
            var hasher = new SytaroArgon2PasswordHasher();

            Assert.Equal(PasswordVerificationResult.SuccessRehashNeeded, hasher.VerifyHashedPassword(LegacyHash, "Legacy#Pass1"));
            Assert.Equal(PasswordVerificationResult.Failed, hasher.VerifyHashedPassword(LegacyHash, "Legacy#Pass2"));

            PasswordPolicyConfiguration.CurrentSettings = new PasswordPolicySettings { HashAlgorithm = "Argon2id", AutoRehashLegacyPasswords = false };
            try
            {
                Assert.Equal(PasswordVerificationResult.Success, hasher.VerifyHashedPassword(LegacyHash, "Legacy#Pass1"));
            }
            finally
            {
                PasswordPolicyConfiguration.CurrentSettings = null;
            }
        }
    }
}

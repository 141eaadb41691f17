using Sytaro.ActiveDirectory;
using Sytaro.Core.Helpers;
using System;
using System.Linq;
using System.Security;
using Xunit;

namespace Integrations.Tests
{
    /// <summary>
    /// The directory reader (013) against the directory that tools/slapd.sh brings up on loopback.
    /// </summary>
    public class ActiveDirectoryTests
    {
        private static readonly string Domain = $"localhost:{Environment.GetEnvironmentVariable("SYTARO_LDAP_PORT") ?? "10389"}/dc=sytaro,dc=test";
        private const string Reader = "cn=reader,dc=sytaro,dc=test";

        [Fact]
        public void UsersAreReadWithTheProtectedPassword()
        {
            // As ActiveDirectorySyncManager does: the password setting holds the protected form.
            var passwordSetting = DPAPIEncryption.EncryptString(Secure("reader-secret"));
            var ad = new ADIntegration(Domain, Reader, DPAPIEncryption.DecryptString(passwordSetting));

            var users = ad.GetADUsers().OrderBy(x => x.UserName).ToList();

            Assert.Equal(new[] { "asmith", "bjones" }, users.Select(x => x.UserName));
            var alice = users[0];
            Assert.Equal("alice.smith@sytaro.test", alice.Email);
            Assert.Equal("M", alice.MiddleName);
            Assert.False(alice.Disabled);
            Assert.Equal("112233445566778899AABBCCDDEEFF00", alice.GUID);
            Assert.Equal(new[] { "cn=Door Users,ou=Groups,dc=sytaro,dc=test" }, alice.Groups);
            var bob = users[1];
            Assert.True(bob.Disabled);
            Assert.Equal("bjones@sytaro.test", bob.Email);
            Assert.Equal("Bob Jones", bob.GivenName);

            ad.UpdateQueries("(&(objectClass=user)(userAccountControl=514))", "(objectClass=user)");
            Assert.Equal("bjones", ad.GetADUsers().Single().UserName);
        }

        [Fact]
        public void WrongPasswordOrUnreachableDirectoryGivesNoUsers()
        {
            Assert.Empty(new ADIntegration(Domain, Reader, Secure("wrong")).GetADUsers());
            Assert.Empty(new ADIntegration("localhost:1/dc=sytaro,dc=test", Reader, Secure("reader-secret")).GetADUsers());
        }

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
                secure.AppendChar(c);
            return secure;
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Xml.Linq;
using Org.BouncyCastle.Asn1.Sec;
using Org.BouncyCastle.Asn1.X9;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Portable.Licensing.Validation;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class LicensingTests
    {
        private readonly ManagersFixture _fixture;

        public LicensingTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        /// <summary>A licence file as the licence tool writes it, not yet signed.</summary>
        private static XElement LicenceXml(string type, DateTime expiration, int organizations)
        {
            return new XElement("License",
                new XElement("Id", Guid.NewGuid()),
                new XElement("Type", type),
                new XElement("Expiration", expiration.ToString("r")),
                new XElement("Quantity", 25),
                new XElement("Customer",
                    new XElement("Name", "Test Holder"),
                    new XElement("Email", "holder@example.test"),
                    new XElement("Company", "Example Ltd")),
                new XElement("ProductFeatures",
                    new XElement("Feature", new XAttribute("name", "OrganizationModule"), organizations)));
        }

        /// <summary>Signs the licence with a key of these tests (not the product's key).</summary>
        private static void Sign(XElement licence, AsymmetricKeyParameter privateKey)
        {
            var data = Encoding.UTF8.GetBytes(licence.ToString(SaveOptions.DisableFormatting));
            var signer = SignerUtilities.GetSigner("SHA256withECDSA");
            signer.Init(true, privateKey);
            signer.BlockUpdate(data, 0, data.Length);
            licence.Add(new XElement("Signature", Convert.ToBase64String(signer.GenerateSignature())));
        }

        private static AsymmetricCipherKeyPair NewKeyPair()
        {
            var generator = new ECKeyPairGenerator("ECDSA");
            generator.Init(new ECKeyGenerationParameters(SecObjectIdentifiers.SecP256r1, new SecureRandom()));
            return generator.GenerateKeyPair();
        }

        private static byte[] Bytes(XElement licence) => Encoding.UTF8.GetBytes(licence.ToString());

        [Fact]
        public void WithoutALicence_TheServerReportsItMissing()
        {
            var validation = new LicenseManager().GetServerLicense();

            Assert.False(validation.IsValid);
            Assert.Equal("License Missing", Assert.Single(validation.ValidationFailures).Message);
        }

        [Fact]
        public void AnUnsignedLicence_IsRefused_AndNotStored()
        {
            var licenses = new LicenseManager();

            var validation = licenses.ProcessLicense(Bytes(LicenceXml("Standard", DateTime.UtcNow.AddYears(1), 5)));

            Assert.False(validation.IsValid);
            Assert.Equal("License signature validation error!", Assert.Single(validation.ValidationFailures).Message);
            Assert.False(licenses.GetServerLicense().IsValid);
            Assert.Equal("License Missing", licenses.GetServerLicense().ValidationFailures.Single().Message);
        }

        [Fact]
        public void AnExpiredTrialLicence_SignedWithAnotherKey_IsRefusedForBoth()
        {
            var licence = LicenceXml("Trial", DateTime.UtcNow.AddDays(-1), 5);
            Sign(licence, NewKeyPair().Private);

            var validation = new LicenseManager().ProcessLicense(Bytes(licence));

            Assert.False(validation.IsValid);
            Assert.Equal(new[] { "Licensing for this product has expired!", "License signature validation error!" },
                validation.ValidationFailures.Select(x => x.Message));
        }

        [Fact]
        public void AFileThatIsNoLicence_IsRefused()
        {
            var validation = new LicenseManager().ProcessLicense(Encoding.UTF8.GetBytes("not a licence"));

            Assert.False(validation.IsValid);
            Assert.Equal("Error reading license", Assert.Single(validation.ValidationFailures).Message);
        }

        [Fact]
        public void TheSignatureCheck_PassesOnlyTheSignedTextWithTheMatchingKey()
        {
            var keys = NewKeyPair();
            var otherKeys = NewKeyPair();
            var publicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(keys.Public).GetDerEncoded());
            var otherPublicKey = Convert.ToBase64String(SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(otherKeys.Public).GetDerEncoded());
            var licence = LicenceXml("Trial", DateTime.UtcNow.AddDays(30), 3);
            Sign(licence, keys.Private);

            Portable.Licensing.License Load(XElement x) => Portable.Licensing.License.Load(new MemoryStream(Bytes(x)));

            Assert.True(Load(licence).VerifySignature(publicKey));
            Assert.Empty(Load(licence).Validate().ExpirationDate().And().Signature(publicKey).AssertValidLicense());
            Assert.False(Load(licence).VerifySignature(otherPublicKey));

            licence.Element("Quantity").Value = "250";
            Assert.False(Load(licence).VerifySignature(publicKey));
            Assert.Equal("License signature validation error!",
                Load(licence).Validate().Signature(publicKey).AssertValidLicense().Single().Message);
        }

        [Fact]
        public void WithoutALicence_NoSecondOrganisationCanBeAdded()
        {
            var organizations = new OrganizationManager();

            var fault = Assert.ThrowsAny<FaultException>(() => organizations.UpdateOrganization(new Organization { Name = "Branch office" }));

            Assert.Equal("Exceeded maximum licensed organizations", fault.Message);
            Assert.Single(organizations.GetOrganizations());
            var master = organizations.GetMasterOrganization();
            Assert.Equal(_fixture.MasterOrganization.OrganizationGuid, master.OrganizationGuid);
        }

        [Fact]
        public void AnOperatorWhoMayOnlyReadOrganisations_CannotRemoveOne()
        {
            try
            {
                _fixture.UseOperatorPrincipal(new[] { "organizations" }, "read");
                var fault = Assert.ThrowsAny<FaultException>(() => new OrganizationManager().RemoveOrganization(Guid.NewGuid(), false));
                Assert.Contains("Access denied to organizations/delete", fault.Message);
            }
            finally
            {
                ManagersFixture.UseLocalPrincipal();
            }
        }
    }
}

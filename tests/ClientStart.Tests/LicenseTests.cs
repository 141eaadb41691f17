using System.Collections.Generic;
using Splat;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using Xunit;

namespace ClientStart.Tests
{
    /// <summary>
    /// The dashboard reads the server's licence through the client state and lets it decide the enabled features
    /// (the organizations tile among them). The licence service answers here as the server's LicenseManager does; its
    /// WCF client carries a token, which Mono's WCF cannot.
    /// </summary>
    [Collection("Client")]
    public class LicenseTests
    {
        private readonly IClientStateProvider _clientState;

        public LicenseTests(ClientFixture fixture)
        {
            _clientState = Locator.Current.GetService<IClientStateProvider>();
        }

        [Fact]
        public void LicenceWithFeatures_EnablesThem()
        {
            Answer(true, new Dictionary<string, string>
            {
                ["OrganizationModule"] = "5",
                ["DeviceActions"] = "true",
                ["AdvancedDoorFeatures"] = "True",
                ["DigitalId"] = "true",
                ["WebAPI"] = "false"
            });

            _clientState.UpdateWithLicense(_clientState.UpdateServerLicense());

            Assert.True(_clientState.HasValidLicense);
            Assert.Equal(5, _clientState.LicensedFeatures.Count);
            Assert.True(_clientState.EnableOrganizations);
            Assert.Equal(5, _clientState.MaxOrganizations);
            Assert.True(_clientState.EnableDeviceActions);
            Assert.True(_clientState.EnableAdvancedDoorFeatures);
            Assert.True(_clientState.EnableDigitalId);
            Assert.False(_clientState.EnableWebAPI);
            Assert.False(_clientState.EnableRemoteManagement);
        }

        [Fact]
        public void LicenceWithoutFeatures_LeavesThemOff()
        {
            Answer(true, new Dictionary<string, string>());

            _clientState.UpdateWithLicense(_clientState.UpdateServerLicense());

            Assert.True(_clientState.HasValidLicense);
            Assert.False(_clientState.EnableOrganizations);
            Assert.Equal(1, _clientState.MaxOrganizations);
            Assert.False(_clientState.EnableDeviceActions);
            Assert.False(_clientState.EnableAdvancedDoorFeatures);
        }

        [Fact]
        public void InvalidLicence_GrantsNothingItLists()
        {
            Answer(false, new Dictionary<string, string> { ["OrganizationModule"] = "5", ["DeviceActions"] = "true" });

            _clientState.UpdateWithLicense(_clientState.UpdateServerLicense());

            Assert.False(_clientState.HasValidLicense);
            Assert.False(_clientState.EnableOrganizations);
            Assert.False(_clientState.EnableDeviceActions);
        }

        /// <summary>
        /// The server's answer: a checked licence with its product features, or a failed check (which the server
        /// sends with the features it read).
        /// </summary>
        private static LicenseValidation Answer(bool isValid, Dictionary<string, string> features)
        {
            var licensedFeatures = new List<LicensedFeature>();
            foreach (var feature in features)
            {
                licensedFeatures.Add(new LicensedFeature { Key = feature.Key, Value = feature.Value });
            }

            var license = new LicenseValidation
            {
                IsValid = isValid,
                LicensedFeatures = licensedFeatures,
                ValidationFailures = isValid ? new List<ValidationFailure>() : new List<ValidationFailure> { new ValidationFailure { Message = "Invalid signature", HowToResolve = "Load a licence issued for this server" } }
            };
            Locator.CurrentMutable.Register(() => new LicenseService(license), typeof(ILicenseService));
            return license;
        }

        private sealed class LicenseService : ILicenseService
        {
            private readonly LicenseValidation _license;

            public LicenseService(LicenseValidation license)
            {
                _license = license;
            }

            public LicenseValidation GetServerLicense() => _license;

            public LicenseValidation ProcessLicense(byte[] file) => _license;
        }
    }
}

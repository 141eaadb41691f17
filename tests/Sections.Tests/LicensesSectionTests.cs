using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.LandeLin.ViewModels;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The licences dialog shows the server's licence as the server validates it (here the server holds none,
    /// and says so).
    /// </summary>
    [Collection("Sections")]
    public class LicensesSectionTests
    {
        private readonly SectionsFixture _fixture;

        public LicensesSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Dialog_ShowsTheServersLicence()
        {
            var server = SectionsFixture.AsServer(() => SectionsFixture.Server<ILicenseService>().GetServerLicense());

            var dialog = new ManageLicensesViewModel(_fixture.Shell);

            await Eventually.True(() => dialog.CurrentLicense != null, "the licence is loaded");
            Assert.Equal(server.IsValid, dialog.CurrentLicense.IsValid);
            Assert.False(dialog.CurrentLicense.IsValid);
            Assert.Equal(server.ValidationFailures.Select(x => x.Message), dialog.CurrentLicense.ValidationFailures.Select(x => x.Message));
            Assert.False(dialog.LicenseUpdated);
        }
    }
}

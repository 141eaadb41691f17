using System.ServiceModel;
using System.Threading.Tasks;
using Splat;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Providers;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The settings' digital ID tab's logo, through the settings provider as the tab calls it (Mono cannot create the
    /// tab, see DigitalIdSettingsTests): LoadDigitalIdLogoCommand on load, AddDigitalIdLogoCommand on a picked file
    /// (its id into HeaderLogoMediaId), then SaveCommand.
    /// </summary>
    [Collection("Sections")]
    public class DigitalIdLogoTests
    {
        [Fact]
        public async Task DigitalIdLogo_IsStoredAndLoadedThroughTheServer()
        {
            var provider = Locator.Current.GetService<ISettingsProvider>();
            var configuration = await provider.GetApplicationConfigurationAsync();
            Assert.Equal(0, configuration.DigitalIdSettings.HeaderLogoMediaId);
            // The provider logs a fault and answers null; the provider's client tells the two apart.
            var client = Locator.Current.GetService<IServiceFactory>().CreateClient<IApplicationConfigurationService>();
            Assert.Null(client.GetDigitalIdLogo());
            ((ICommunicationObject)client).Close();

            var content = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };
            var mediaId = provider.UpdateDigitalIdLogo(new Media { Content = content, MediaType = MediaType.IMAGE, FileType = FileType.PNG });
            configuration.DigitalIdSettings.HeaderLogoMediaId = mediaId;
            await provider.SaveAsync(configuration);

            var logo = await provider.GetDigitalIdLogoAsync();
            Assert.Equal(mediaId, logo.MediaId);
            Assert.Equal(content, logo.Content);
            Assert.Equal(FileType.PNG, logo.FileType);

            // Another picked logo takes the saved one's place.
            var replacement = new byte[] { 0xFF, 0xD8, 0xFF, 4, 5 };
            Assert.Equal(mediaId, provider.UpdateDigitalIdLogo(new Media { Content = replacement, MediaType = MediaType.IMAGE, FileType = FileType.JPG }));
            Assert.Equal(replacement, (await provider.GetDigitalIdLogoAsync()).Content);
        }
    }
}

using System.Linq;
using System.Threading.Tasks;
using Splat;
using Sytaro.Core.Custom;
using Sytaro.Core.DigitalId;
using Sytaro.LandeLin.Providers;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The settings' digital ID tab (shown when the licence grants DigitalId) keeps its settings in the server's
    /// configuration. Mono cannot create the tab (its logo is a WPF BitmapSource, and Mono has no PresentationCore),
    /// nor the settings screen that creates it: the test loads and saves the configuration through the settings
    /// provider as the tab's GetApplicationSettings and SaveCommand do.
    /// </summary>
    [Collection("Sections")]
    public class DigitalIdSettingsTests
    {
        [Fact]
        public async Task DigitalIdSettings_AreSavedThroughTheServer()
        {
            var provider = Locator.Current.GetService<ISettingsProvider>();
            var configuration = await provider.GetApplicationConfigurationAsync();
            Assert.False(configuration.DigitalIdSettings.DigitalIdEnabled);

            configuration.DigitalIdSettings.DigitalIdEnabled = true;
            configuration.DigitalIdSettings.DigitalIdMetaFieldReferences.Add(new DigitalIdMetaFieldReference { FieldDefinitionId = EntityFieldSettings.ID_User_ExternalId });
            await provider.SaveAsync(configuration);

            var saved = (await provider.GetApplicationConfigurationAsync()).DigitalIdSettings;
            Assert.True(saved.DigitalIdEnabled);
            Assert.Equal(EntityFieldSettings.ID_User_ExternalId, saved.DigitalIdMetaFieldReferences.Single().FieldDefinitionId);
        }
    }
}

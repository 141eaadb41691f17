using System.ComponentModel;
using System.Globalization;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Xunit;

namespace Core.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void EnumsShowTheirLocalizedDescription()
        {
            var converter = TypeDescriptor.GetConverter(typeof(DoorType));

            Assert.Equal("Online", converter.ConvertToString(DoorType.Online));
            Assert.Equal("Low Battery", TypeDescriptor.GetConverter(typeof(TriggerSource)).ConvertToString(TriggerSource.LOW_BATTERY));
            Assert.Equal("Alert on door held open event", Resources.DoorHeldOpenAlertlbl);
        }

        [Fact]
        public void AMissingKeyShowsTheKey()
        {
            Assert.Equal("NoSuchResourceKey", new LocalizedDescriptionAttribute("NoSuchResourceKey", typeof(Resources)).Description);
        }

        [Fact]
        public void TranslationSourcePicksTheLanguageByItsFirstPart()
        {
            var source = TranslationSource.Instance;

            source.SetCultureInfo(new CultureInfo("fr-FR"));
            Assert.Equal("fr-CA", source.CurrentCulture.Name);

            source.SetCultureInfo(new CultureInfo("de-DE"));
            Assert.Equal("en-US", source.CurrentCulture.Name);
        }
    }
}

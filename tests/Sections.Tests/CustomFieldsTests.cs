using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Splat;
using Sytaro.Core.Custom;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Xunit;
using CustomFieldDefinition = Sytaro.Client.Entities.CustomFieldDefinition;
using CustomField = Sytaro.Client.Entities.CustomField;
using User = Sytaro.Client.Entities.User;

namespace Sections.Tests
{
    /// <summary>
    /// Custom fields: the settings' custom fields tab keeps the definitions in the server's
    /// configuration.
    /// </summary>
    [Collection("Sections")]
    public class CustomFieldsTests
    {
        private readonly SectionsFixture _fixture;

        public CustomFieldsTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task Tab_SavesTheDefinitions()
        {
            var tab = await LoadTab();
            tab.Configuration.CustomFieldSettings.CustomDoorFieldsEnabled = true;
            await tab.CustomDoorFieldsViewModel.AddCommand.Execute();
            var added = tab.CustomDoorFieldsViewModel.RowViewModels.Last().Model;
            added.PropertyName = "roomNumber";
            added.DisplayName = "Room number";
            await tab.SaveCommand.Execute();

            var reloaded = await LoadTab();
            Assert.True(reloaded.Configuration.CustomFieldSettings.CustomDoorFieldsEnabled);
            var saved = reloaded.CustomDoorFieldsViewModel.RowViewModels.Single(x => x.Model.Id == added.Id).Model;
            Assert.Equal("roomNumber", saved.PropertyName);
            Assert.Equal("Room number", saved.DisplayName);
            Assert.True(saved.IsPropertyNameLocked);
        }

        private async Task<EditCustomFieldSettingsViewModel> LoadTab()
        {
            var tab = new EditCustomFieldSettingsViewModel(_fixture.Shell, hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            await tab.GetApplicationSettings.Execute();
            return tab;
        }

    }
}

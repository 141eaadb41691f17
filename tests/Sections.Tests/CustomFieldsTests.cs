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
    /// configuration, and an entity's values are stored with it on the server. The user editor holds
    /// a WPF image, which does not load here: its values are saved through the user provider as its
    /// SaveCommand does.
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

        [Fact]
        public async Task UserEditor_SavesAValue()
        {
            await AddUserDefinition("badge", "none");
            var userId = await AddUser("Badged");
            var field = Field(userId, "badge");
            Assert.True(field.IsDefault);
            Assert.Equal("none", field.Value);

            await SaveValue(userId, "badge", "B-17");

            field = Field(userId, "badge");
            Assert.False(field.IsDefault);
            Assert.Equal("B-17", field.Value);
        }

        private async Task<EditCustomFieldSettingsViewModel> LoadTab()
        {
            var tab = new EditCustomFieldSettingsViewModel(_fixture.Shell, hasManagementPermissions: true);
            tab.SaveConfirmation.RegisterHandler(interaction => interaction.SetOutput(true));
            await tab.GetApplicationSettings.Execute();
            return tab;
        }

        /// <summary>
        /// A user field definition, saved as the settings' custom fields tab saves it.
        /// </summary>
        private static async Task AddUserDefinition(string propertyName, string defaultValue)
        {
            var settings = Locator.Current.GetService<ISettingsProvider>();
            var configuration = await settings.GetApplicationConfigurationAsync();
            configuration.CustomFieldSettings.CustomUserFieldsEnabled = true;
            configuration.CustomFieldSettings.CustomUserFieldDefinitions.Add(new CustomFieldDefinition { PropertyName = propertyName, DisplayName = propertyName, DefaultValue = defaultValue });
            await settings.SaveAsync(configuration);
        }

        /// <summary>
        /// A new user, saved as the user editor saves one.
        /// </summary>
        private static async Task<int> AddUser(string lastName)
        {
            var saved = await Locator.Current.GetService<IUserProvider>().SaveUserAsync(new User { FirstName = "First", LastName = lastName, UserName = lastName.ToLowerInvariant() });
            return ((User)saved.SavedObject).UserId;
        }

        /// <summary>
        /// The user's field given a value of its own and saved, as in the user editor.
        /// </summary>
        private static async Task SaveValue(int userId, string propertyName, string value)
        {
            var users = Locator.Current.GetService<IUserProvider>();
            var user = users.GetUser(userId);
            var field = user.CustomFields.Single(x => x.Definition.PropertyName == propertyName);
            field.IsDefault = false;
            field.Value = value;
            Assert.NotNull((await users.SaveUserAsync(user)).SavedObject);
        }

        private static CustomField Field(int userId, string propertyName)
        {
            return Locator.Current.GetService<IUserProvider>().GetUser(userId).CustomFields.Single(x => x.Definition.PropertyName == propertyName);
        }

    }
}

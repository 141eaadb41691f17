using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Splat;
using Sytaro.Core.Custom;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.ViewModels.Settings;
using Xunit;
using CustomFieldDefinition = Sytaro.Client.Entities.CustomFieldDefinition;
using CustomField = Sytaro.Client.Entities.CustomField;
using User = Sytaro.Client.Entities.User;

namespace Sections.Tests
{
    /// <summary>
    /// Custom fields: the settings' custom fields tab keeps the definitions in the server's
    /// configuration, an entity's values are stored with it on the server, and renaming or removing
    /// a definition's property name changes the stored values of every entity of its type. The user
    /// editor holds a WPF image, which does not load here: its values are saved through the user
    /// provider as its SaveCommand does. Removing a definition asks in a MetroWindow first, which
    /// does not load either: the removal is asked of the settings provider as the list asks it.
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

        [Fact]
        public async Task RenameAndRemove_ChangeEveryUsersValue_AndARequestWithoutScopeOrNameIsRefused()
        {
            await AddUserDefinition("locker", "");
            var userId = await AddUser("Lockered");
            var otherId = await AddUser("Lockered too");
            await SaveValue(userId, "locker", "L-4");
            await SaveValue(otherId, "locker", "L-5");

            var tab = await LoadTab();
            var row = tab.CustomUserFieldsViewModel.RowViewModels.Single(x => x.Model.PropertyName == "locker");
            _fixture.Dialogs.Answer = dialog =>
            {
                var input = Assert.IsType<TextInputDialogViewModel>(dialog);
                input.InputText = "lockerNumber";
                input.OkCommand.Execute().Subscribe();
            };
            // A refused rename shows its message in a MetroWindow, which does not load here: the
            // command then fails (and the test with it) rather than waiting.
            row.RenamePropertyNameCommand.ThrownExceptions.Subscribe(_ => { });
            await row.RenamePropertyNameCommand.Execute();

            Assert.Equal("L-4", Field(userId, "lockerNumber").Value);
            Assert.Equal("L-5", Field(otherId, "lockerNumber").Value);

            var settings = Locator.Current.GetService<ISettingsProvider>();
            var removed = await settings.RemoveCustomFieldJsonPropertyAsync(new CustomFieldJsonRemovePropertyRequest { Scope = CustomFieldJsonEntityScope.User, PropertyName = "lockerNumber" });
            Assert.True(removed.Success, removed.ErrorMessage);
            Assert.Equal(2, removed.UpdatedRowCount);
            Assert.DoesNotContain("locker", StoredValues(userId));
            Assert.DoesNotContain("locker", StoredValues(otherId));

            var noScope = await settings.RemoveCustomFieldJsonPropertyAsync(new CustomFieldJsonRemovePropertyRequest { Scope = CustomFieldJsonEntityScope.CustomSystemFields, PropertyName = "lockerNumber" });
            Assert.False(noScope.Success);
            Assert.NotEmpty(noScope.ErrorMessage);
            var noName = await settings.RenameCustomFieldJsonPropertyAsync(new CustomFieldJsonRenameRequest { Scope = CustomFieldJsonEntityScope.User, OldPropertyName = "badge", NewPropertyName = " " });
            Assert.False(noName.Success);
            Assert.NotEmpty(noName.ErrorMessage);
        }

        [Fact]
        public async Task List_AddsADefinitionAfterAnEmptyEntry()
        {
            var definitions = new ObservableCollection<CustomFieldDefinition> { null, new CustomFieldDefinition() };
            var list = new EditCustomFieldDefinitionListViewModel(CustomFieldJsonEntityScope.Door, () => Task.FromResult<Sytaro.Core.UI.GenericSaveEventArgs>(null));
            list.SetDefinitions(definitions, true);

            await list.AddCommand.Execute();

            Assert.Same(definitions[2], list.RowViewModels.Last().Model);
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

        private static string StoredValues(int userId)
        {
            using (var context = new CommonModelContext())
            {
                return context.Users.Single(x => x.UserId == userId).CustomFieldsJson;
            }
        }
    }
}

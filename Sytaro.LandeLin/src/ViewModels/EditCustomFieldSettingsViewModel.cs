/*
 * Backs the custom field settings tab. It loads the application configuration through the settings
 * provider and splits its custom field settings across six definition-list view models, one per
 * entity scope. It saves the whole configuration back. Assigning Configuration pushes the matching
 * definitions and the permission flag into every list, so each load and each successful save
 * refreshes all six. Saves from the header button and from a list's save callback both run through
 * SaveCommand, which validates property names first. Outcomes reach the view through the
 * SaveConfirmation and ValidationError interactions, so a view needs to register handlers for
 * both.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.ViewModels.Settings;
using Sytaro.Core.Localization;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditCustomFieldSettingsViewModel : TabReactiveObject, IEditCustomFieldSettingsViewModel
    {
        #region Fields

        /// <summary>
        /// One provider instance serves loading and saving, and it is also handed to each of the
        /// six list view models.
        /// </summary>
        private Providers.ISettingsProvider _settingsProvider;
        private readonly Interaction<string, bool> _saveConfirmation;
        private readonly Interaction<string, bool> _validationError;
        private SytaroConfiguration _configuration;

        #endregion

        #region Constructor and Dispose

        public EditCustomFieldSettingsViewModel(
            IScreen screen,
            Providers.ISettingsProvider settingsProvider = null,
            bool hasManagementPermissions = false
        )
        {
            HostScreen = screen;
            // Falls back to the Splat service locator when no provider is passed in.
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<Providers.ISettingsProvider>();
            // Set before the lists are built and never changed afterwards, since the setter is
            // private. It therefore fixes, for this view model's lifetime, both whether Save can
            // run and the flag each list receives with its definitions.
            HasManagementPermissions = hasManagementPermissions;

            // The lists are created before SaveCommand is assigned. Each holds
            // SaveConfigurationAsync as its save callback, and that method checks SaveCommand for
            // null. A save requested before SaveCommand exists therefore comes back as a failed
            // result instead of throwing.
            CustomSystemFieldsViewModel = CreateCustomFieldDefinitionListViewModel(CustomFieldJsonEntityScope.CustomSystemFields);
            CustomOrganizationFieldsViewModel = CreateCustomFieldDefinitionListViewModel(CustomFieldJsonEntityScope.Organization);
            CustomUserFieldsViewModel = CreateCustomFieldDefinitionListViewModel(CustomFieldJsonEntityScope.User);
            CustomCredentialFieldsViewModel = CreateCustomFieldDefinitionListViewModel(CustomFieldJsonEntityScope.Credential);
            CustomDoorFieldsViewModel = CreateCustomFieldDefinitionListViewModel(CustomFieldJsonEntityScope.Door);
            CustomDoorGroupFieldsViewModel = CreateCustomFieldDefinitionListViewModel(CustomFieldJsonEntityScope.DoorGroup);

            // Resource strings are read with the culture current at construction, so the title and
            // breadcrumbs keep that language if the culture changes later.
            _title = Core.Properties.Resources.ResourceManager.GetString("Settings_CustomField", TranslationSource.Instance.CurrentCulture);
            var settingsLabel = Core.Properties.Resources.ResourceManager.GetString("Settings", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>() { settingsLabel, _title };

            GetApplicationSettings = ReactiveCommand.CreateFromTask(_ => _settingsProvider.GetApplicationConfigurationAsync());
            GetApplicationSettings
                .Subscribe(x =>
                {
                    Configuration = x;
                    // Configuration is assigned first, and its setter refreshes all six lists.
                    // Only then are the property names marked locked. If the load returns null,
                    // null settings are passed to the helper as well.
                    CustomFieldDefinitionLockHelper.MarkAllPropertyNamesLocked(x?.CustomFieldSettings, true);
                });
            GetApplicationSettings
                .ThrownExceptions
                .Subscribe(ex => this.Log().ErrorException("Loading application settings failed.", ex));

            _saveConfirmation = new Interaction<string, bool>();
            _validationError = new Interaction<string, bool>();
            // Save can execute only while HasManagementPermissions is true. Because the flag is
            // set once in the constructor, a view model built without permissions keeps Save
            // disabled.
            IObservable<bool> enableSave = this.WhenAnyValue(hasPerm => hasPerm.HasManagementPermissions);

            SaveCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // Property names are validated before anything reaches the provider. On failure
                // the message goes through ValidationError, and the returned result has a null
                // SavedObject, so the handler below shows no confirmation and reports the save as
                // failed in the status line.
                if (!CustomFieldSettingsValidation.TryValidatePropertyNames(
                    Configuration?.CustomFieldSettings,
                    out var validationError
                ))
                {
                    await _validationError.Handle(validationError ?? string.Empty);
                    return new GenericSaveEventArgs(null, false);
                }

                // The provider receives the entire configuration, not only its custom field
                // settings.
                return await _settingsProvider.SaveAsync(Configuration);
            }, enableSave);
            SaveCommand
                .Subscribe(async result =>
                {
                    // Only a non-null SavedObject counts as success. Otherwise Configuration keeps
                    // the edited values and the status line says the save failed.
                    if (result.SavedObject != null)
                    {
                        // Configuration is replaced only after the confirmation interaction
                        // completes, so the lists refresh once the user has dismissed the message.
                        // The property names are then locked again, as after a load.
                        await _saveConfirmation.Handle(string.Format(Core.Properties.Resources.ResourceManager.GetString("Settings_CustomFieldSaved", TranslationSource.Instance.CurrentCulture)));
                        // If the saved object is not a SytaroConfiguration, the cast yields null,
                        // and the setter passes null definitions to every list.
                        Configuration = result.SavedObject as SytaroConfiguration;
                        CustomFieldDefinitionLockHelper.MarkAllPropertyNamesLocked(Configuration?.CustomFieldSettings, true);
                    }
                    else
                    {
                        Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
                    }
                });
            // Exceptions thrown during a save, from the provider or from the interactions, are
            // shown to the user through ValidationError with their message. They are not logged
            // here.
            SaveCommand
                .ThrownExceptions
                .Subscribe(async ex => await _validationError.Handle(ex.Message ?? string.Empty));

            // The tab header shows one Save button bound to SaveCommand, so its enabled state
            // follows enableSave.
            HeaderCommands = new List<CommandWrapper>() {
                new CommandWrapper() { Content = Core.Properties.Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand }
            };
        }

        #endregion

        #region Properties

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get { return "editcustomfieldsettings"; }
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; private set; }

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public Interaction<string, bool> ValidationError => _validationError;

        public SytaroConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                // The list refresh on the next line runs on every assignment, even when the same
                // reference is assigned again and no change notification is raised.
                this.RaiseAndSetIfChanged(ref _configuration, value);
                UpdateCustomFieldDefinitionListViewModels();
            }
        }

        private bool _hasManagementPermissions = false;

        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        public EditCustomFieldDefinitionListViewModel CustomSystemFieldsViewModel { get; }

        public EditCustomFieldDefinitionListViewModel CustomOrganizationFieldsViewModel { get; }

        public EditCustomFieldDefinitionListViewModel CustomUserFieldsViewModel { get; }
        public EditCustomFieldDefinitionListViewModel CustomCredentialFieldsViewModel { get; }
        public EditCustomFieldDefinitionListViewModel CustomDoorFieldsViewModel { get; }
        public EditCustomFieldDefinitionListViewModel CustomDoorGroupFieldsViewModel { get; }

        #endregion

        /// <summary>
        /// Every list shares the same provider and the same save callback. A save started from any
        /// list therefore validates and saves the whole configuration through SaveCommand.
        /// </summary>
        private EditCustomFieldDefinitionListViewModel CreateCustomFieldDefinitionListViewModel(
            CustomFieldJsonEntityScope entityJsonScope
        )
        {
            return new EditCustomFieldDefinitionListViewModel(
                entityJsonScope,
                saveChangesAsync: SaveConfigurationAsync,
                _settingsProvider
            );
        }

        private void UpdateCustomFieldDefinitionListViewModels()
        {
            // When Configuration or its CustomFieldSettings is null, every list receives null
            // definitions.
            var customFieldSettings = Configuration?.CustomFieldSettings;

            CustomSystemFieldsViewModel.SetDefinitions(
                customFieldSettings?.CustomSystemFieldDefinitions,
                HasManagementPermissions);
            CustomOrganizationFieldsViewModel.SetDefinitions(
                customFieldSettings?.CustomOrganizationFieldDefinitions,
                HasManagementPermissions);
            CustomUserFieldsViewModel.SetDefinitions(
                customFieldSettings?.CustomUserFieldDefinitions,
                HasManagementPermissions);
            CustomCredentialFieldsViewModel.SetDefinitions(
                customFieldSettings?.CustomCredentialFieldDefinitions,
                HasManagementPermissions);
            CustomDoorFieldsViewModel.SetDefinitions(
                customFieldSettings?.CustomDoorFieldDefinitions,
                HasManagementPermissions);
            CustomDoorGroupFieldsViewModel.SetDefinitions(
                customFieldSettings?.CustomDoorGroupFieldDefinitions,
                HasManagementPermissions);
        }

        /// <summary>
        /// Awaiting the observable returned by Execute yields the command's single result, the same
        /// GenericSaveEventArgs the Subscribe handler in the constructor receives.
        /// </summary>
        private async Task<GenericSaveEventArgs> SaveConfigurationAsync()
        {
            if (SaveCommand == null)
            {
                return new GenericSaveEventArgs(null, false);
            }

            return await SaveCommand.Execute(Unit.Default);
        }
    }
}

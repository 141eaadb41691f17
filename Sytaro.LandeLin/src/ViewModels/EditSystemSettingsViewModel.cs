/*
 * Backs the system settings tab. GetApplicationSettings loads the application configuration into
 * Configuration, which the view edits. SaveCommand first applies the configured language to
 * TranslationSource and then hands the whole configuration to the settings provider. A non-null
 * saved object replaces Configuration after the user confirms through the SaveConfirmation
 * interaction. A null result or a thrown exception puts an error text into the shell's status
 * line.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Splat;
using Sytaro.Core.UI;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditSystemSettingsViewModel : TabReactiveObject, IEditSystemSettingsViewModel
    {
        #region Fields

        private Providers.ISettingsProvider _settingsProvider;
        private readonly Interaction<string, bool> _saveConfirmation;
        private SytaroConfiguration _configuration;

        #endregion

        #region Constructor and Dispose

        public EditSystemSettingsViewModel(
            IScreen screen,
            Providers.ISettingsProvider settingsProvider = null,
            bool hasManagementPermissions = false
        )
        {
            HostScreen = screen;
            // Falls back to the Splat service locator when no provider is passed in.
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<Providers.ISettingsProvider>();
            // Set only here, through a private setter, so the Save enablement derived from it
            // stays fixed for the view model's lifetime.
            HasManagementPermissions = hasManagementPermissions;

            _title = Core.Properties.Resources.ResourceManager.GetString("Settings_System", TranslationSource.Instance.CurrentCulture);
            var settingsLabel = Core.Properties.Resources.ResourceManager.GetString("Settings", TranslationSource.Instance.CurrentCulture);
            // Both labels are resolved once, in the culture current at construction.
            Breadcrumbs = new List<string>() { settingsLabel, _title };

            GetApplicationSettings = ReactiveCommand.CreateFromTask(_ => _settingsProvider.GetApplicationConfigurationAsync());
            GetApplicationSettings
                .Subscribe(x => Configuration = x);
            GetApplicationSettings
                .ThrownExceptions
                .Subscribe(ex => LogHost.Default.Error(ex.ToString()));

            _saveConfirmation = new Interaction<string, bool>();
            // Save can execute only while HasManagementPermissions is true.
            IObservable<bool> enableSave = this.WhenAnyValue(x => x.HasManagementPermissions);

            SaveCommand = ReactiveCommand.CreateFromTask(() =>
            {
                // Set the current culture
                var translationSource = TranslationSource.Instance;
                // The culture is switched before the provider is called, so it stays applied
                // whether the save then succeeds, returns no object, or throws. This line reads
                // Configuration without a null check, so it relies on a configuration having been
                // loaded first.
                translationSource.SetCultureInfo(Configuration.CurrentLanguage);
                
                // The provider receives the whole configuration object.
                return _settingsProvider.SaveAsync(Configuration);
            }, enableSave);
            SaveCommand
                .Subscribe(async result =>
                {
                    // Only a non-null SavedObject counts as a successful save. A null one is a save
                    // that failed (the provider logs the error and returns no object): the status
                    // line says so, as for a save that throws.
                    if (result.SavedObject != null)
                    {
                        var restartWarning = Core.Properties.Resources.ResourceManager.GetString("Settings_Saved", TranslationSource.Instance.CurrentCulture);
                        await _saveConfirmation.Handle(string.Format(restartWarning));
                        // Configuration is replaced only after the confirmation interaction
                        // completes. If the saved object is not a SytaroConfiguration, the cast
                        // leaves Configuration null.
                        Configuration = result.SavedObject as SytaroConfiguration;
                    }
                    else
                    {
                        Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
                    }
                });
            SaveCommand
                .ThrownExceptions
                .Subscribe(ex =>
                {
                    // Unlike a null result, a thrown exception is also logged before the same
                    // status text is set.
                    this.Log().ErrorException("Error Saving System Settings", ex);
                    Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
                });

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
            get { return "editsystemsettings"; }
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; private set; }

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public SytaroConfiguration Configuration
        {
            get { return _configuration; }
            set { this.RaiseAndSetIfChanged(ref _configuration, value); }
        }

        private bool _hasManagementPermissions = false;

        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        #endregion
    }
}

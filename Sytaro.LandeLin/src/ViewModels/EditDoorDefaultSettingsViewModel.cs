/*
 * Loads the door-default configuration through a settings provider, fills in some LED lockdown
 * values before showing it, and saves it back when the user has manage rights. The constructor
 * wires everything: GetApplicationSettings fetches and normalizes the configuration into
 * Configuration, a subscription on Configuration widens the lock-mode choices, and SaveCommand
 * sends Configuration to the provider and confirms or reports the outcome. Configuration stays
 * null until GetApplicationSettings is executed, since the constructor only creates that command.
 * The manage flag passed in decides whether SaveCommand can run, and that flag can only be set in
 * the constructor.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.ServiceModel;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditDoorDefaultSettingsViewModel : TabReactiveObject, IEditDoorDefaultSettingsViewModel
    {
        private ISettingsProvider _settingsProvider;
        private readonly Interaction<string, bool> _saveConfirmation;
        private SytaroConfiguration _configuration;
        private List<LockMode> _filteredLockModes;
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        private bool _hasManagementPermissions = false;
        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; private set; }
        /// <summary>
        /// Gets the save confirmation interaction.
        /// </summary>
        /// <value>
        /// The save confirmation interaction.
        /// </value>
        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;
        public SytaroConfiguration Configuration
        {
            get => _configuration;
            set => this.RaiseAndSetIfChanged(ref _configuration, value);
        }
        /// <summary>
        /// Offers every time zone ID in the NodaTime TZDB provider as a choice.
        /// </summary>
        public IEnumerable<string> TimeZones => NodaTime.DateTimeZoneProviders.Tzdb.Ids;

        public List<LockMode> FilteredLockModes
        {
            get
            {
                // The list is built on the first read and then reused. Privacy mode joins office
                // and storeroom mode only when the app setting parses as true; a missing or
                // unparsable value leaves the flag false.
                if (_filteredLockModes == null)
                {
                    bool legacyPrivacyModeEnabled = false;
                    _filteredLockModes = new List<LockMode>() {
                LockMode.OfficeMode,
                LockMode.StoreroomMode};

                    bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["enablelegacyprivacymode"], out legacyPrivacyModeEnabled);

                    if (legacyPrivacyModeEnabled)
                    {
                        _filteredLockModes.Add(LockMode.PrivacyMode);
                    }
                }
                return _filteredLockModes;
            }
            set => this.RaiseAndSetIfChanged(ref _filteredLockModes, value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has management permissions.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has management permissions; otherwise, <c>false</c>.
        /// </value>
        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        /// <summary>
        /// These are the only four lockdown colours offered; Off is not among them, which matches
        /// the load step replacing Off with Red.
        /// </summary>
        public IEnumerable<LEDColorMask> FilteredLockdownLEDColors { get; } = new LEDColorMask[] { LEDColorMask.Red, LEDColorMask.Green, LEDColorMask.Cyan, LEDColorMask.Magenta };


        public EditDoorDefaultSettingsViewModel(IScreen screen, ISettingsProvider settingsProvider = null, bool hasManagementPermissions = false)
            : base()
        {
            HostScreen = screen;
            // A null provider argument falls back to the one registered with Splat.
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<ISettingsProvider>();

            HasManagementPermissions = hasManagementPermissions;
            _title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_DoorDefaults", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            var generalWord = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            // The breadcrumb trail has two entries: the general Settings word, then this tab's
            // title, both looked up in the current culture.
            Breadcrumbs = new List<string>(2) { generalWord, _title };

            GetApplicationSettings = ReactiveCommand.CreateFromTask(_ => _settingsProvider.GetApplicationConfigurationAsync());

            // Loaded values are corrected before the assignment, so bindings never see them
            // uncorrected. For example, an off-time of 50 becomes 800 while 100 stays, and an
            // on-time of 0 or below becomes 10. A null result is still assigned.
            GetApplicationSettings.Subscribe(x =>
            {
                if (x != null)
                {
                    if (x.LockdownNotificationColorMask == LEDColorMask.Off)
                        x.LockdownNotificationColorMask = LEDColorMask.Red;
                    if (x.InteriorLEDLockdownTimeOff < 100)
                        x.InteriorLEDLockdownTimeOff = 800;
                    if (x.InteriorLEDLockdownTimeOn <= 0)
                        x.InteriorLEDLockdownTimeOn = 10;
                }

                Configuration = x;
            });

            // A failed load is only traced, and Configuration keeps whatever value it had.
            GetApplicationSettings.ThrownExceptions.Subscribe(ex => System.Diagnostics.Trace.TraceError("Loading door default settings failed: {0}", ex));

            //Legacy setting - if this is set, add the legacy mode to the filter for the combo box
            this.WhenAnyValue(x => x.Configuration)
                .Where(x => x != null && x.LockMode == LockMode.PrivacyMode)
                .Subscribe(x =>
                {
                    // A loaded configuration already set to privacy mode must stay selectable even
                    // when the legacy setting is off. The Contains check keeps the list free of
                    // duplicates.
                    if (!FilteredLockModes.Contains(LockMode.PrivacyMode))
                        FilteredLockModes.Add(LockMode.PrivacyMode);
                });

            _saveConfirmation = new Interaction<string, bool>();
            // HasManagementPermissions is only set in the constructor, so whether the command can
            // run is fixed for the life of this instance.
            var canSave = this.WhenAnyValue(x => x.HasManagementPermissions);

            // Saves whatever object Configuration holds when the command runs.
            SaveCommand = ReactiveCommand.CreateFromTask(() => _settingsProvider.SaveAsync(Configuration), canSave);
            SaveCommand.Subscribe(async result =>
            {
                // A save with no SavedObject is a save that failed (the provider logs the error and
                // returns no object): the status line says so and the current Configuration stays.
                if (result.SavedObject != null)
                {
                    // The confirmation is awaited before the saved object replaces the field.
                    await _saveConfirmation.Handle(string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_DoorDefaultSaved", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture)));

                    // This writes the field directly, so no change notification is raised and the
                    // privacy-mode subscription does not run. The as cast gives null if the saved
                    // object is not a SytaroConfiguration.
                    _configuration = result.SavedObject as SytaroConfiguration;
                }
                else
                {
                    // The shell view model is looked up at the moment of failure, not when this
                    // view model is built.
                    Locator.Current.GetService<ShellViewModel>().StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
                }
            });
            // A failed save is shown in the shell's status line, as the system settings tab does.
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                System.Diagnostics.Trace.TraceError("Saving door default settings failed: {0}", ex);
                Locator.Current.GetService<ShellViewModel>().StatusUpdate = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            });

            // The header's single button is bound to SaveCommand, so it is enabled only when the
            // user has manage rights.
            HeaderCommands = new List<CommandWrapper>()
            {
                new CommandWrapper() {Content = "Save", Command = SaveCommand}
            };
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get { return "editdoordefaultsettings"; }
        }
    }
}

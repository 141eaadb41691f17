using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Routable settings tab for audit-log options. It loads the configuration when
    /// GetApplicationSettings is executed, lets only users with management rights save it, and
    /// raises SaveConfirmation after a successful save.
    /// </summary>
    public class EditAuditLogSettingsViewModel : TabReactiveObject, IEditAuditLogSettingsViewModel
    {
        #region Private Vars

        private ISettingsProvider _settingsProvider;

        private readonly Interaction<string, bool> _saveConfirmation;

        private bool _hasManagementPermissions = false;

        #endregion Private Vars

        #region Public Properties/Commands

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; private set; }

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        private SytaroConfiguration _configuration;
        public SytaroConfiguration Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _configuration, value);
            }
        }

        public bool HasManagementPermissions
        {
            get
            {
                return _hasManagementPermissions;
            }
            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }

        #endregion Public Properties/Commands

        #region Constructor

        public EditAuditLogSettingsViewModel(IScreen screen, ISettingsProvider settingsProvider = null,
                                          bool hasManagementPermissions = false)
        {
            // Get Services
            HostScreen = screen;
            // An injected provider wins; otherwise the one registered with Splat is used.
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<ISettingsProvider>();

            this.HasManagementPermissions = hasManagementPermissions;

            Title = Core.Properties.Resources.ResourceManager.GetString("Settings_AuditLog", TranslationSource.Instance.CurrentCulture);
            var sSettingsText = Core.Properties.Resources.ResourceManager.GetString("Settings", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>(2)
            {
                sSettingsText,
                Title
            };
            // Nothing in the constructor runs this command, so Configuration stays null until the
            // caller executes it.
            GetApplicationSettings = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _settingsProvider.GetApplicationConfigurationAsync();
            });

            GetApplicationSettings.Subscribe(x =>
            {
                Configuration = x;
            });

            GetApplicationSettings.ThrownExceptions.Subscribe(
            ex =>
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
            });

            // Setup Interaction Confirmation Command
            _saveConfirmation = new Interaction<string, bool>();

            // Save can run only while HasManagementPermissions is true. The selector passes the
            // flag through unchanged, so a user without rights sees a disabled Save button.
            IObservable<bool> saveConfigurationCommandCanExecute =
                            this.WhenAnyValue(hasPerm => hasPerm.HasManagementPermissions);

            SaveCommand = ReactiveCommand.CreateFromTask(() =>
            {
                return _settingsProvider.SaveAsync(Configuration);
            }, saveConfigurationCommandCanExecute);

            SaveCommand.Subscribe(async result =>
            {
                // The confirmation appears only when the provider returns a saved object. A null
                // SavedObject is a save that failed (the provider logs the error and returns no
                // object): the status line says so and the current configuration stays.
                if (result.SavedObject != null)
                {
                    await _saveConfirmation.Handle(string.Format(Core.Properties.Resources.ResourceManager.GetString("Settings_AuditLogSaved", TranslationSource.Instance.CurrentCulture))); // Handles the confirmation
                    // This assigns Configuration, so a property change is raised and anything bound
                    // to Configuration reacts to the saved copy.
                    Configuration = result.SavedObject as SytaroConfiguration;
                }
                else
                {
                    Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
                }
            });

            // A failed save is shown in the shell's status line, as the system settings tab does.
            SaveCommand.ThrownExceptions.Subscribe(
            ex =>
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
            });

            // The header Save button shares SaveCommand's can-execute state, so it is disabled for
            // the same users.
            HeaderCommands = new List<CommandWrapper>()
            {
               new CommandWrapper()
                    {
                        Content = Core.Properties.Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture),
                        Command = SaveCommand
                    }
            };
        }

        #endregion Constructor

        #region IReactiveObject implementation

        // Reference to IScreen that owns the routable view model.
        public IScreen HostScreen { get; protected set; }

        // Unique identifier for the view model
        // The View Locator associates the RoutableViewModel with a view based on this Key
        public string UrlPathSegment { get => "editauditlogsettings"; }

        #endregion IReactiveObject implementation
    }
}

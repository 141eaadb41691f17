using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using NodaTime;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View Model for Editing Credential Default Settings.
    /// </summary>
    public class EditCredentialDefaultSettingsViewModel : TabReactiveObject, IEditCredentialDefaultSettingsViewModel
    {
        #region Properties

        public CustomObservableCollection<SimpleKeyValuePair> AccessProfiles
        {
            get => _accessProfiles;
            set => this.RaiseAndSetIfChanged(ref _accessProfiles, value);
        }

        public CustomObservableCollection<SimpleKeyValuePair> MPDs
        {
            get => _mpds;
            set => this.RaiseAndSetIfChanged(ref _mpds, value);
        }

        public CustomObservableCollection<SimpleKeyValuePair> ExpirationSetting
        {
            get => _expirationSetting;
            set => this.RaiseAndSetIfChanged(ref _expirationSetting, value);
        }

        /// <summary>
        /// The host screen of the application.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// The routing path segment of this view model.
        /// </summary>
        public string UrlPathSegment => "editcredentialdefaultsettings";

        #endregion

        #region Fields
        #region Data Providers

        /// <summary>
        /// The pertinent data provider for updating, requesting, and saving application settings.
        /// </summary>
        private readonly ISettingsProvider _settingsProvider;

        /// <summary>
        /// The pertinent data provider for acquiring the underlying Access Profiles.
        /// </summary>
        private readonly IAccessProfileProvider _accessProfileProvider;

        /// <summary>
        /// The pertinent data provider for acquiring the underlying list of Operator MPDs.
        /// </summary>
        private readonly IOperatorMPDProvider _operatorMPDProvider;

        #endregion

        private CustomObservableCollection<SimpleStringKeyValuePair> _timeOptions;
        private readonly ReactiveUI.Interaction<string, bool> _saveConfirmation;

        private SytaroConfiguration _configuration;
        private bool _hasManagementPermissions = false;

        private ObservableAsPropertyHelper<bool> _validPeriod;
        private ObservableAsPropertyHelper<bool> _validExpirationPeriod;

        private CustomObservableCollection<SimpleKeyValuePair> _accessProfiles;
        private CustomObservableCollection<SimpleKeyValuePair> _mpds;
        private CustomObservableCollection<SimpleKeyValuePair> _expirationSetting;
        #endregion

        #region Observables

        /// <summary>
        /// Client can invoke this command to get the configuration (site-wide) parameters 
        /// of the host application settings.
        /// </summary>
        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; private set; }

        /// <summary>
        /// Client can invoke this command to get the list of Access Profiles,
        /// which can then be applied to credentials.
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<AccessProfile>> GetAccessProfilesCommand { get; private set; }

        /// <summary>
        /// Client can invoke this command to get the list of Operator MPDs, 
        /// which can then be applied to credentials.
        /// </summary>
        public ReactiveCommand<Unit, IEnumerable<OperatorMPD>> GetMPDsCommand { get; private set; }

        /// <summary>
        /// A Reactive Interaction that creates a case for confirming if the user wants to save the changes.
        /// </summary>
        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        /// <summary>
        /// Whether the configured validation period is within the allowed range.
        /// </summary>
        public bool HasValidPeriod => _validPeriod.Value;

        /// <summary>
        /// Whether the configured expiration period is within the allowed range.
        /// </summary>
        public bool HasValidExpirationPeriod => _validExpirationPeriod.Value;

        #endregion

        /// <summary>
        /// Constructor for this View Model. If it has produced an object instance, it should be legal.
        /// </summary>
        /// <param name="screen">the host screen of the application</param>
        /// <param name="settingsProvider">the provider to implement our settings, if we have it</param>
        /// <param name="hasManagementPermissions">whether or not this user context has elevated rights to alter these settings</param>
        /// <param name="accessProfileProvider">the Access Profile provider used to acquire the list of underlying Access Profiles; can leave null (defaults to overall provider)</param>
        /// <param name="operatorMPDProvider">the Operator MPD provider used to acquire the list of underlying Operator MPDs; can leave null (defaults to overall provider)</param>
        public EditCredentialDefaultSettingsViewModel(IScreen screen, ISettingsProvider settingsProvider = null,
            bool hasManagementPermissions = false, IAccessProfileProvider accessProfileProvider = null, IOperatorMPDProvider operatorMPDProvider = null)
        {
            HostScreen = screen;
            // Each missing provider is resolved from the Splat locator. An unregistered service
            // leaves null, which fails only when a command uses it.
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<ISettingsProvider>();
            _accessProfileProvider = accessProfileProvider ?? Locator.Current.GetService<IAccessProfileProvider>();
            _operatorMPDProvider = operatorMPDProvider ?? Locator.Current.GetService<IOperatorMPDProvider>();
            HasManagementPermissions = hasManagementPermissions;

            _title = Sytaro.Core.Properties.Resources.Settings_CredentialDefaults;
            string settings = Sytaro.Core.Properties.Resources.Settings;
            // Breadcrumb order is parent first: Settings, then this page's title.
            Breadcrumbs = new List<string>(2) { settings, _title };

            AccessProfiles = new CustomObservableCollection<SimpleKeyValuePair>();
            MPDs = new CustomObservableCollection<SimpleKeyValuePair>();

            // Expiration Period Options: Months/Years
            ExpirationSetting = new CustomObservableCollection<SimpleKeyValuePair>();
            // Key 0 selects months and key 1 selects years for the expiration period.
            ExpirationSetting.Add(new SimpleKeyValuePair { Key = 0, Value = Sytaro.Core.Properties.Resources.Months });
            ExpirationSetting.Add(new SimpleKeyValuePair { Key = 1, Value = Sytaro.Core.Properties.Resources.Years });

            // Prime the time options selections
            BuildDefaultTimeOptions = ReactiveCommand.CreateFromTask(token =>
            {
                int timeIntervalTime = 15;
                List<SimpleStringKeyValuePair> timeOptions = GetTimeOption(LocalTime.Midnight, LocalTime.Midnight,
                    timeIntervalTime);

                // A new collection is assigned rather than cleared, so bindings see a TimeOptions
                // change.
                TimeOptions = new CustomObservableCollection<SimpleStringKeyValuePair>();
                foreach (var timeOption in timeOptions)
                {
                    TimeOptions.Add(timeOption);
                }

                // The options are already built synchronously above; this only supplies the Task
                // that CreateFromTask requires.
                return Task.Run(() => Unit.Default);
            });


            GetApplicationSettings = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _settingsProvider.GetApplicationConfigurationAsync();
            });

            GetApplicationSettings.Subscribe((x) =>
            {
                Configuration = x;
            });
            // Load failures are logged like the list loads.
            GetApplicationSettings.ThrownExceptions.Subscribe((ex) =>
            {
                this.Log().ErrorException("Loading application settings failed.", ex);
            });


            _saveConfirmation = new Interaction<string, bool>();
            // Save is enabled only with management permission and a ValidationPeriod of 1 to 3650.
            // These are the same bounds as HasValidPeriod. While Configuration is null the chain
            // emits nothing, so Save stays disabled.
            var saveCanExecute = this.WhenAnyValue(vp => vp.Configuration.ValidationPeriod,
            hasPerm => hasPerm.HasManagementPermissions,
                  (vp, hasPerm) => hasPerm && vp <= 3650 && vp > 0);
            SaveCommand = ReactiveCommand.CreateFromTask(async _ => await _settingsProvider.SaveAsync(Configuration), saveCanExecute);
            SaveCommand.Subscribe(async result =>
            {
                // A save with no SavedObject is a save that failed (the provider logs the error and
                // returns no object): the status line says so and the configuration stays.
                if (result.SavedObject != null)
                {
                    await _saveConfirmation.Handle(string.Format(Sytaro.Core.Properties.Resources.Settings_CredentialDefaultsSaved));
                    // This writes the backing field, so no change notification fires. Validity
                    // flags and time options are not recomputed for the saved object. It runs only
                    // after the confirmation has been handled.
                    this._configuration = result.SavedObject as SytaroConfiguration;
                }
                else
                {
                    Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
                }
            });
            // Save failures are logged and shown in the shell's status line. No confirmation
            // appears, and the command stays usable.
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Saving application settings failed.", ex);
                Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
            });



            GetAccessProfilesCommand = ReactiveCommand.CreateFromTask(async _ => await _accessProfileProvider.GetAccessProfileListAsync());
            // A null result leaves the current list untouched.
            GetAccessProfilesCommand.Where(x => x != null).Subscribe(accessProfiles =>
            {
                // Cleared first, because each visibility change reloads the list and would
                // otherwise duplicate entries.
                AccessProfiles.Clear();

                // none option
                AccessProfiles.Add(new SimpleKeyValuePair
                {
                    Key = 0,
                    Value = Sytaro.Core.Properties.Resources.None
                });


                foreach (var ap in accessProfiles)
                {
                    AccessProfiles.Add(new SimpleKeyValuePair
                    {
                        Key = ap.AccessProfileId,
                        Value = ap.Name
                    });
                }

                this.Log().Debug(Sytaro.Core.Properties.Resources.LoadedAccessProfiles);
            });
            GetAccessProfilesCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException(Sytaro.Core.Properties.Resources.LoadedAccessProfilesFailed, ex);
            });


            GetMPDsCommand = ReactiveCommand.CreateFromTask(async _ => await _operatorMPDProvider.GetOperatorMPDListAsync());
            GetMPDsCommand.Subscribe(mpds =>
            {
                MPDs.Clear();

                // all option
                MPDs.Add(new SimpleKeyValuePair
                {
                    Key = 0,
                    Value = Sytaro.Core.Properties.Resources.All
                });

                // none option
                MPDs.Add(new SimpleKeyValuePair
                {
                    Key = -1,
                    Value = Sytaro.Core.Properties.Resources.None
                });


                foreach (var mpd in mpds)
                {
                    MPDs.Add(new SimpleKeyValuePair
                    {
                        Key = mpd.OperatorMPDId,
                        Value = mpd.Name
                    });
                }

                this.Log().Debug(Sytaro.Core.Properties.Resources.LoadedMPDs);
            });
            GetMPDsCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException(Sytaro.Core.Properties.Resources.LoadedMPDsFailed, ex);
            });

            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper
                {
                    Content = Sytaro.Core.Properties.Resources.Save,
                    Command = SaveCommand,
                }
            };

            // The initial value is false and stays so until a configuration arrives, because
            // WhenAnyValue skips chains through a null Configuration.
            this.WhenAnyValue(x => x.Configuration.ValidationPeriod, (l) => l <= 3650 && l > 0).ToProperty(this, x => x.HasValidPeriod, out _validPeriod);

            // The allowed ExpirationPeriod range is 1 to 1200.
            this.WhenAnyValue(x => x.Configuration.ExpirationPeriod, (l) => l <= 1200 && l > 0).ToProperty(this, x => x.HasValidExpirationPeriod, out _validExpirationPeriod);

            // WhenAnyValue emits the current value on subscription and on every change, true or
            // false. So both lists load once at construction and again each time visibility
            // toggles.
            this.WhenAnyValue(x => x.IsTabVisible).Select(a => Unit.Default).InvokeCommand(this, x => x.GetAccessProfilesCommand);
            this.WhenAnyValue(x => x.IsTabVisible).Select(a => Unit.Default).InvokeCommand(this, x => x.GetMPDsCommand);

            // Every Configuration change, including the initial null, rebuilds the time options.
            this.WhenAnyValue(x => x.Configuration)
                .Select(a =>
                {
                    return Unit.Default;
                })
                .InvokeCommand(this, x => x.BuildDefaultTimeOptions);
        }

        /// <summary>
        /// To prime the Credential Default Setting, It will take into consideration the Site Settings Timezone call
        /// </summary>
        /// <param name="startTime">The start time that will prime the Time dropdown option for the Credential Default session start time</param>
        /// <param name="endTime">The end time that will prime the Time dropdown option for the Credential Default session start time</param>
        /// <param name="timeIntervalTime">The interval time that will prime the Time dropdown option for the Credential Default session start time</param>
        /// <returns>the list of time options</returns>
        private static List<SimpleStringKeyValuePair> GetTimeOption(LocalTime startTime, LocalTime endTime,
            int timeIntervalTime)
        {
            var culture = TranslationSource.Instance.CurrentCulture;
            var timeOptions = new List<SimpleStringKeyValuePair>();
            LocalTime time = startTime;
            do
            {
                // The stored value is always formatted in en-US 24-hour form, so saved times do
                // not depend on the user's culture. Only the label uses the current culture.
                string dayNumValue = time.ToString("HH:mm", System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                string key = time.ToString("HH:mm", culture);

                // Midnight is listed twice. "23:59" is inserted first as the end-of-day choice,
                // then "00:00" is added as start of day. With a 15-minute step this gives 96 slot
                // entries plus this one, 97 in all.
                if (time == LocalTime.Midnight)
                {
                    timeOptions.Add(new SimpleStringKeyValuePair("23:59", Sytaro.Core.Properties.Resources.MidnightEndOfDay));
                    key += string.Format(" ({0})", Sytaro.Core.Properties.Resources.MidnightStartOfDay);
                }
                else if (time == LocalTime.Noon)
                {
                    key += " " + Sytaro.Core.Properties.Resources.TimeScheduleNoon;
                }
                else
                {
                    // Other slots get a 12-hour suffix; in en-US, 13:15 becomes "13:15 (01:15
                    // PM)".
                    key += time.ToString(" (hh:mm tt)", culture);
                }

                timeOptions.Add(new SimpleStringKeyValuePair(dayNumValue, key));

                // LocalTime addition wraps past midnight, which is what lets a loop from midnight
                // to midnight end. The loop stops only when time lands exactly on endTime, so an
                // interval of zero never stops.
                time = LocalTime.Add(time, NodaTime.Period.FromMinutes(timeIntervalTime));

            } while (time != endTime);


            return timeOptions;
        }

        #region TimeOptions
        /// <summary>
        /// The selectable times of day for the credential defaults.
        /// </summary>
        public CustomObservableCollection<SimpleStringKeyValuePair> TimeOptions
        {
            get => _timeOptions;
            set => this.RaiseAndSetIfChanged(ref _timeOptions, value);
        }

        /// <summary>
        /// Whether the current user has the pertinent permissions to make alterations to these settings.
        /// </summary>
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);

        }
        #endregion

        /// <summary>
        /// Build all the  Credental default time options, it includes both the Start of in the Hours:Minutes am/pm and
        /// Minutes only from handling of Midnight vs Noon
        /// </summary>
        public ReactiveCommand<Unit, Unit> BuildDefaultTimeOptions { get; set; }

        /// <summary>
        /// Client can invoke this command to save the application settings as they may have been altered.
        /// </summary>
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        /// <summary>
        /// The current configuration (application-wide) settings of the host application as they currently exist.
        /// </summary>
        public SytaroConfiguration Configuration
        {
            get => _configuration;
            set => this.RaiseAndSetIfChanged(ref _configuration, value);
        }
    }
}

/*
 * Backs the shareable data settings tab. SetSaved is the only place where loaded or saved settings
 * come in: it keeps the server's object as SavedSettings and gives the view a separate copy to
 * edit, so HasChanges can compare them switch by switch. HasChanges and the administrator claim
 * gate SaveCommand. The saved sharing switch, no pending change and the claim together gate
 * ShareNowCommand. Each activation loads the settings and the catalog, and sharing reports its
 * outcome through three status properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Media;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using Res = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Shareable data tab: whether server and controller logs may be shared, how long a shared
    /// file lasts, the catalog of what can be shared, and sharing it now. The settings are edited
    /// on a copy of the saved ones; sharing needs them saved first.
    /// </summary>
    public class ShareableDataSettingsViewModel : TabReactiveObject, IShareableDataSettingsViewModel
    {
        private readonly IShareableDataSettingsProvider _provider;
        private ShareableDataSettings _settings = new ShareableDataSettings();
        private ShareableDataSettings _savedSettings = new ShareableDataSettings();
        private ShareableDataExpirationOption _selectedExpirationOption;
        /// <summary>
        /// Replaced whole by each catalog load, never edited in place.
        /// </summary>
        private IList<ShareableDataCatalogItem> _shareableCatalog = new List<ShareableDataCatalogItem>();
        private string _catalogSearchText;
        private bool _onlineOnlyFilter;
        private string _shareNowStatusMessage;
        private string _shareNowDetails;
        private bool _shareNowSucceeded;
        private readonly ObservableAsPropertyHelper<bool> _hasChanges;
        private readonly ObservableAsPropertyHelper<bool> _canSave;
        private readonly ObservableAsPropertyHelper<bool> _canShareNow;
        private readonly ObservableAsPropertyHelper<bool> _isLoading;
        private readonly ObservableAsPropertyHelper<bool> _isCatalogLoading;

        public ShareableDataSettingsViewModel(IScreen screen, IShareableDataSettingsProvider shareableDataSettingsProvider = null)
        {
            HostScreen = screen;
            _provider = shareableDataSettingsProvider ?? Locator.Current.GetService<IShareableDataSettingsProvider>();
            HasAdminPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.SystemAdministratorManage.Type);

            _title = Res.ResourceManager.GetString("ShareableData", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string> { _title };

            // Each option stores its length in minutes: 30, 60, 1440 (24 × 60), 2880 (48 × 60) and
            // 10080 (7 × 24 × 60). Labels come from resources in the current culture.
            ExpirationOptions = new List<ShareableDataExpirationOption>
            {
                Option("ShareableData_Expiration30Minutes", 30),
                Option("ShareableData_Expiration1Hour", 60),
                Option("ShareableData_Expiration24Hours", 24 * 60),
                Option("ShareableData_Expiration48Hours", 48 * 60),
                Option("ShareableData_Expiration1Week", 7 * 24 * 60),
            };
            // The 30-minute option is selected until the operator picks another.
            _selectedExpirationOption = ExpirationOptions.First();

            // The edited settings differ from the saved ones in any of the three switches.
            _hasChanges = this.WhenAnyValue(x => x.Settings.SharingEnabled, x => x.Settings.ServerLogsEnabled, x => x.Settings.ControllerLogsEnabled, x => x.SavedSettings,
                    (sharing, server, controller, saved) => saved != null && (sharing != saved.SharingEnabled || server != saved.ServerLogsEnabled || controller != saved.ControllerLogsEnabled))
                .ToProperty(this, x => x.HasChanges);
            // Saving needs both a pending change and the administrator claim. For example, with
            // sharing switched off in the copy but saved on, an administrator can save and anyone
            // else cannot.
            _canSave = this.WhenAnyValue(x => x.HasChanges, x => x.HasAdminPermissions, (changes, admin) => changes && admin)
                .ToProperty(this, x => x.CanSave);

            // Loaded settings go through SetSaved, so a reload discards unsaved edits.
            GetSettingsCommand = ReactiveCommand.CreateFromTask(() => _provider.GetShareableDataSettingsAsync());
            GetSettingsCommand.Subscribe(SetSaved);
            GetSettingsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the shareable data settings", ex));
            // IsLoading covers only the settings load; the catalog has its own flag below.
            _isLoading = GetSettingsCommand.IsExecuting.ToProperty(this, x => x.IsLoading);

            GetCatalogCommand = ReactiveCommand.CreateFromTask(() => _provider.GetShareableDataCatalogAsync());
            GetCatalogCommand.Subscribe(catalog => ShareableCatalog = catalog);
            GetCatalogCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the shareable data catalog", ex));
            _isCatalogLoading = GetCatalogCommand.IsExecuting.ToProperty(this, x => x.IsCatalogLoading);

            // Sends the edited copy to the server, and CanSave serves as the command's
            // can-execute.
            SaveCommand = ReactiveCommand.CreateFromTask(() => _provider.UpdateShareableDataSettingsAsync(Settings), this.WhenAnyValue(x => x.CanSave));
            // A null reply is skipped, so the edited copy and the pending-change state stay as
            // they were. Otherwise the returned settings become the new saved state, and
            // HasChanges turns false.
            SaveCommand.Where(x => x != null).Subscribe(SetSaved);
            SaveCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error saving the shareable data settings", ex));

            // Sharing needs the sharing switch saved on.
            _canShareNow = this.WhenAnyValue(x => x.SavedSettings.SharingEnabled, x => x.HasChanges, x => x.HasAdminPermissions,
                    (enabled, changes, admin) => enabled && !changes && admin)
                .ToProperty(this, x => x.CanShareNow);
            // The status switches to in-progress and old details are cleared before the request
            // starts.
            ShareNowCommand = ReactiveCommand.CreateFromTask(() =>
            {
                ShareNowStatusMessage = Res.ResourceManager.GetString("ShareableData_ShareNowInProgress", TranslationSource.Instance.CurrentCulture);
                ShareNowDetails = null;
                return _provider.ShareShareableDataNowAsync(new List<string>());
            }, this.WhenAnyValue(x => x.CanShareNow));
            // A reply sets the success flag and the matching localized text, and the server's
            // message becomes the details.
            ShareNowCommand.Subscribe(result =>
            {
                ShareNowSucceeded = result.Success;
                ShareNowStatusMessage = Res.ResourceManager.GetString(result.Success ? "ShareableData_ShareNowSuccess" : "ShareableData_ShareNowFailed", TranslationSource.Instance.CurrentCulture);
                ShareNowDetails = result.Message;
            });
            // A thrown exception shows the same way as a failed reply, with the exception's
            // message as the details.
            ShareNowCommand.ThrownExceptions.Subscribe(ex =>
            {
                ShareNowSucceeded = false;
                ShareNowStatusMessage = Res.ResourceManager.GetString("ShareableData_ShareNowFailed", TranslationSource.Instance.CurrentCulture);
                ShareNowDetails = ex.Message;
            });

            // The header's Save button runs SaveCommand, so it follows the same can-execute.
            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper { Content = Res.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand }
            };

            this.WhenActivated((System.Reactive.Disposables.CompositeDisposable d) =>
            {
                // Both loads start on each activation and run independently; neither waits for the
                // other.
                GetSettingsCommand.Execute().Subscribe();
                GetCatalogCommand.Execute().Subscribe();
            });
        }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public ShareableDataSettings Settings
        {
            get => _settings;
            private set => this.RaiseAndSetIfChanged(ref _settings, value);
        }

        public ShareableDataSettings SavedSettings
        {
            get => _savedSettings;
            private set => this.RaiseAndSetIfChanged(ref _savedSettings, value);
        }

        public IEnumerable<ShareableDataExpirationOption> ExpirationOptions { get; }

        public ShareableDataExpirationOption SelectedExpirationOption
        {
            get => _selectedExpirationOption;
            set => this.RaiseAndSetIfChanged(ref _selectedExpirationOption, value);
        }

        public IList<ShareableDataCatalogItem> ShareableCatalog
        {
            get => _shareableCatalog;
            private set => this.RaiseAndSetIfChanged(ref _shareableCatalog, value);
        }

        public string CatalogSearchText
        {
            get => _catalogSearchText;
            set => this.RaiseAndSetIfChanged(ref _catalogSearchText, value);
        }

        public bool OnlineOnlyFilter
        {
            get => _onlineOnlyFilter;
            set => this.RaiseAndSetIfChanged(ref _onlineOnlyFilter, value);
        }

        public bool HasAdminPermissions { get; }

        public bool HasChanges => _hasChanges.Value;

        public bool CanSave => _canSave.Value;

        public bool CanShareNow => _canShareNow.Value;

        public bool IsLoading => _isLoading.Value;

        public bool IsCatalogLoading => _isCatalogLoading.Value;

        public string ShareNowStatusMessage
        {
            get => _shareNowStatusMessage;
            private set => this.RaiseAndSetIfChanged(ref _shareNowStatusMessage, value);
        }

        public string ShareNowDetails
        {
            get => _shareNowDetails;
            private set => this.RaiseAndSetIfChanged(ref _shareNowDetails, value);
        }

        public bool ShareNowSucceeded
        {
            get => _shareNowSucceeded;
            private set
            {
                // ShareNowStatusForeground is computed from this flag, so its change is raised
                // here as well.
                this.RaiseAndSetIfChanged(ref _shareNowSucceeded, value);
                this.RaisePropertyChanged(nameof(ShareNowStatusForeground));
            }
        }

        /// <summary>
        /// Green after a successful share; red after a failure and before any share has run.
        /// </summary>
        public Brush ShareNowStatusForeground => ShareNowSucceeded ? Brushes.Green : Brushes.Red;

        public ReactiveCommand<Unit, ShareableDataSettings> GetSettingsCommand { get; }

        public ReactiveCommand<Unit, List<ShareableDataCatalogItem>> GetCatalogCommand { get; }

        public ReactiveCommand<Unit, ShareableDataSettings> SaveCommand { get; }

        public ReactiveCommand<Unit, ShareableDataShareResult> ShareNowCommand { get; }

        public string UrlPathSegment => "shareabledatasettings";

        /// <summary>
        /// The saved settings, and a copy of them to edit.
        /// </summary>
        private void SetSaved(ShareableDataSettings saved)
        {
            // The server's object is kept as the reference. The view edits a new object with the
            // three switches copied, so edits never touch SavedSettings. Replacing Settings also
            // moves the HasChanges property chain onto the new object.
            SavedSettings = saved;
            Settings = new ShareableDataSettings
            {
                SharingEnabled = saved.SharingEnabled,
                ServerLogsEnabled = saved.ServerLogsEnabled,
                ControllerLogsEnabled = saved.ControllerLogsEnabled
            };
        }

        private static ShareableDataExpirationOption Option(string resourceKey, int minutes)
        {
            return new ShareableDataExpirationOption { Label = Res.ResourceManager.GetString(resourceKey, TranslationSource.Instance.CurrentCulture), Minutes = minutes };
        }
    }
}

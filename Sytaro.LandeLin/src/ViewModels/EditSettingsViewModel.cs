/*
 * Builds the settings screen as a tabbed host. It returns early unless the settings module is
 * enabled for the user. Otherwise it creates a back-style header and reads the read and manage
 * claims of the current principal. With read rights it creates one tab view model per settings
 * area, all sharing one settings provider and the same manage flag, and selects a tab by index.
 * Disposing the screen disposes what was added to its composite, which in the constructor is only
 * the header.
 */
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Splat;
using System;
using System.Reactive;
using System.Reactive.Disposables;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditSettingsViewModel : ReactiveObject, IEditSettingsViewModel, IDisposableRoutableViewModel, IContainsHeader
    {
        #region Fields

        private ISettingsProvider _settingsProvider;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private HeaderViewModel _header;
        private bool _hasManagementPermissions = false;
        private bool _hasReadPermissions = false;
        #endregion

        #region Properties

        //URL
        public string UrlPathSegment
        {
            get { return "editsettings"; }
        }

        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get { return _tabItems; }
            set { this.RaiseAndSetIfChanged(ref _tabItems, value); }
        }
        public TabReactiveObject SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }
        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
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
        /// Gets a value indicating whether this instance has read permissions.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has read permissions; otherwise, <c>false</c>.
        /// </value>
        public bool HasReadPermissions
        {
            get { return _hasReadPermissions; }
            private set { this.RaiseAndSetIfChanged(ref _hasReadPermissions, value); }
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }


        #endregion


        public EditSettingsViewModel(IScreen screen, ISettingsProvider settingsProvider = null, int selectedTabIndex = 0)
        {
            var permService = Locator.Current.GetService<IPermissionService>();

            var clientProvider = Locator.Current.GetService<IClientStateProvider>();

            // When the module is disabled the constructor stops here, leaving HostScreen, Header,
            // TabItems and SelectedItem null.
            if (!permService.CheckPermission(helper => helper.SettingsManagementModuleEnabled))
                return;

            HostScreen = screen;

            //This acts like a back button for the header
            Header = new HeaderViewModel(screen);
            Header.BackText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Settings", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);
            // The header goes into the composite so Dispose releases it along with this screen.
            _disposables.Add(Header);

            // Read and manage are checked as separate claims. A user with manage but not read gets
            // no tabs at all.
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.SettingsManagementModuleManage.Type);
            HasReadPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.SettingsManagementModuleRead.Type);

            _settingsProvider = settingsProvider ?? Locator.Current.GetService<ISettingsProvider>();

            _tabItems = new CustomObservableCollection<TabReactiveObject>();

            // The door defaults tab comes first, so the default index 0 selects it.
            if (HasReadPermissions)
            {
                _tabItems.Add(new EditDoorDefaultSettingsViewModel(screen, _settingsProvider, HasManagementPermissions));
                _tabItems.Add(new EditCredentialDefaultSettingsViewModel(screen, _settingsProvider, HasManagementPermissions));
                _tabItems.Add(new EditAuditLogSettingsViewModel(screen, _settingsProvider, HasManagementPermissions));
                _tabItems.Add(new EditCustomFieldSettingsViewModel(screen, _settingsProvider, HasManagementPermissions));

                // The digital ID tab exists only when the client state enables it, so the list
                // holds four or five tabs.
                if (clientProvider.EnableDigitalId)
                    _tabItems.Add(new EditDigitalIdSettingsViewModel(screen, _settingsProvider, HasManagementPermissions));

                // selectedTabIndex must be less than the tab count. Index 4 works only when the
                // digital ID tab was added; otherwise the list indexer throws. The selection is
                // written to the field, which raises no change notification.
                _selectedItem = _tabItems[selectedTabIndex];
            }
        }

        /// <summary>
        /// The current IScreen that is in control.  Normally this will be the <see cref="LandeLin.MainViewModel"/>
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Writes a trace line to both the debug output and the console, then disposes the
        /// composite. The tab view models themselves are not added to it.
        /// </summary>
        public void Dispose()
        {
            System.Diagnostics.Debug.WriteLine("EditSettingsViewModel Dispose");
            Console.WriteLine("EditSettingsViewModel Dispose");
            _disposables.Dispose();
        }
    }
}

using System;
using System.Reactive;
using ReactiveUI;
using Splat;
using Sytaro.Security;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Identity;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.Core.Properties;
using Entities = Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View Model for the edit User view
    /// </summary>
    public class EditUserViewModel : ReactiveObject, IRoutableViewModel, IEditUserViewModel, IContainsHeader
    {
        #region Members

        private IUserProvider _userProvider;
        private IAuditLogProvider _auditLogProvider;
        private HeaderViewModel _header;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;
        private bool _hasManagementPermissions;

        #endregion

        #region Properties

        /// <summary>
        /// The Title of the View
        /// </summary>
        public string Title => Resources.UserEditUser;

        /// <summary>
        /// Header view model associated with this view model
        /// </summary>
        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        /// <summary>
        /// Gets the User
        /// </summary>
        public Entities.User User { get; private set; }

        /// <summary>
        /// Command when saving Operator
        /// </summary>
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        /// <summary>
        /// Collection of tab items.
        /// </summary>
        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get => _tabItems;


            set => this.RaiseAndSetIfChanged(ref _tabItems, value);
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public TabReactiveObject SelectedItem
        {
            get => _selectedItem;


            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        /// <summary>
        /// Gets or sets whether the user has management permissions.
        /// </summary>
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;

            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }
        #endregion

        #region IRoutableViewModel Properties

        /// <summary>
        /// Hostscreen (IScreen) index.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// URL part.
        /// </summary>
        public string UrlPathSegment => "editoperator";

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="EditUserViewModel"/> class.
        /// </summary>
        /// <param name="screen">Instance of the IScreen (the main service)</param>
        /// <param name="user">User to view in edit mode</param>
        /// <param name="userProvider">If not null the default instance of the IUserProvider service will be replaced with this instance</param>
        /// <param name="selectedTabIndex">Index of the tab that is selected initially</param>
        public EditUserViewModel(
            IScreen screen,
            Entities.User user,
            IUserProvider userProvider = null,
            int selectedTabIndex = 0,
            bool autoAddNewCredential = false)
            : this(screen, user, GetManagementPermissions(), userProvider, selectedTabIndex, autoAddNewCredential)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditUserViewModel"/> class.
        /// </summary>
        /// <param name="screen">Instance of the IScreen (the main service)</param>
        /// <param name="user">User to view in edit mode</param>
        /// <param name="hasManagementPermissions">Whether the user has management permissions.</param>
        /// <param name="userProvider">If not null the default instance of the IUserProvider service will be replaced with this instance</param>
        /// <param name="selectedTabIndex">Index of the tab that is selected initially</param>
        public EditUserViewModel(
            IScreen screen,
            Entities.User user,
            bool hasManagementPermissions,
            IUserProvider userProvider = null,
            int selectedTabIndex = 0,
            bool autoAddNewCredential = false)
        {
            Header = new HeaderViewModel(screen)
            {
                BackText = Resources.Users
            };

            //Permissions
            var canUpdateCredentials = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.CredentialModuleRead.Type);
            // Claims are read once per construction. A change of rights shows only when the view
            // model is rebuilt.
            var canReadLogs = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.LogModuleRead.Type);

            HostScreen = screen;
            User = user;
            // The General and access-audit tabs receive this same provider instance. Passing a
            // provider in replaces the located one for both tabs.
            _userProvider = userProvider ?? Locator.Current.GetService<IUserProvider>();
            _auditLogProvider = Locator.Current.GetService<IAuditLogProvider>();

            // The General tab is always present and always at index 0.
            _tabItems = new CustomObservableCollection<TabReactiveObject>
            {
                new EditUserGeneralViewModel(screen, user, hasManagementPermissions,_userProvider)
            };

            // A new user gets only the General tab. After its first save, the General tab
            // navigates to a fresh EditUserViewModel, and this branch then adds the remaining
            // tabs.
            if (!user.IsNew)
            {
                //Initialize credentials tab
                if (canUpdateCredentials)
                    _tabItems.Add(new ManageUserCredentialsViewModel(screen, user, autoAddNewCredential));

                // The groups and access-audit tabs are added for every saved user, whatever the
                // claims. The groups tab gets the management flag instead.
                _tabItems.Add(new EditUserUserGroupsViewModel(screen, user, hasManagementPermissions));
                _tabItems.Add(new ViewUserAccessAuditViewModel(screen, user, _userProvider));

                // Initialize audit log tab
                if (canReadLogs)
                    _tabItems.Add(new ViewUserLogsViewModel(screen, user, _auditLogProvider));
            }

            // selectedTabIndex must be less than the number of tabs built above. A new user has
            // only the General tab, so 0 is the only valid index there.
            SelectedItem = _tabItems[selectedTabIndex];
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Supplies hasManagementPermissions for the shorter constructor from the current
        /// principal's user-module manage claim. It is evaluated again on each construction.
        /// </summary>
        private static bool GetManagementPermissions()
        {
            return IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.UserModuleManage.Type);
        }

        #endregion
    }
}

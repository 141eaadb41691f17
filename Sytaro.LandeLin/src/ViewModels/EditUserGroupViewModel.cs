/*
 * A user group edit screen that hosts a header and a set of tabs and holds the initially selected
 * tab. The general tab is always present; the users tab is added only when the group's id is
 * nonzero. Both tabs receive the same screen, group, permission flag and group provider instance.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditUserGroupViewModel : ReactiveObject, IEditUserGroupViewModel
    {
        #region Fields

        private IUserGroupProvider _userGroupProvider;

        private bool _hasManagementPermissions = false;

        private HeaderViewModel _header;
        public HeaderViewModel Header { get => _header; set => this.RaiseAndSetIfChanged(ref _header, value); }

        /// <summary>
        /// Looked up on each read, so it follows the culture current at that moment.
        /// </summary>
        public string Title => Sytaro.Core.Properties.Resources.ResourceManager.GetString("UserGroupEdit", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);

        public UserGroup UserGroup { get; protected set; }

        public ReactiveCommand<System.Reactive.Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        private CustomObservableCollection<TabReactiveObject> _tabItems;
        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get => _tabItems;
            set
            {
                this.RaiseAndSetIfChanged(ref _tabItems, value);
            }
        }

        private TabReactiveObject _selectedItem;
        public TabReactiveObject SelectedItem
        {
            get => _selectedItem;
            set
            {
                this.RaiseAndSetIfChanged(ref _selectedItem, value);
            }
        }

        /// <summary>
        /// Stored only; the tabs receive the raw constructor argument rather than this property.
        /// </summary>
        protected bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }
        #endregion

        #region Constructors

        public EditUserGroupViewModel(
          IScreen screen,
          UserGroup userGroup,
          bool hasManagementPermissions,
          IUserGroupProvider userGroupProvider = null,
          int selectedTabIndex = 0)
        {
            this.HostScreen = screen;

            this.UserGroup = userGroup;

            this.HasManagementPermissions = hasManagementPermissions;

            // Resolved once here and handed to each tab, so they share one provider; the users tab
            // resolves its own user provider.
            _userGroupProvider = userGroupProvider ?? Splat.Locator.Current.GetService<IUserGroupProvider>();

            this.Header = new HeaderViewModel(screen);
            // Localized back text for the header.
            this.Header.BackText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("UserGroupsBackText", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture);

            _tabItems = new CustomObservableCollection<TabReactiveObject>();
            _tabItems.Add(new EditUserGroupGeneralViewModel(screen, userGroup, hasManagementPermissions, _userGroupProvider));
            // A group whose id is zero gets only the general tab.
            if (userGroup.UserGroupId != 0)
            {
                _tabItems.Add(new EditUserGroupUsersViewModel(screen, userGroup, hasManagementPermissions, _userGroupProvider));
            }
            // selectedTabIndex indexes the tab list, so with a group id of zero only 0 is valid,
            // and with a nonzero id 0 or 1.
            this.SelectedItem = _tabItems[selectedTabIndex];
        }

        #endregion

        #region Interface Properties

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment
        {
            get
            {
                // Route segment that ReactiveUI routing uses for this screen.
                return "editusergroup";
            }
        }
        #endregion
    }
}

/*
 * The container view model for editing one door group as tabs. The constructor resolves the door
 * group provider once and shares it with every tab it creates. It also builds a header with the
 * door groups back text. The general tab is always added, while the doors tab is added only for a
 * non-null group with a nonzero id. The tab at the requested index is then selected.
 */
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Splat;
using System.Reactive;
using Properties = Sytaro.Core.Properties;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditDoorGroupViewModel : ReactiveObject, IRoutableViewModel, IEditDoorGroupViewModel, IContainsHeader
    {
        #region Private Members
        private IDoorGroupProvider _doorGroupProvider;
        private HeaderViewModel _header;
        CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;

        #endregion
        #region Public Methods

        public EditDoorGroupViewModel(IScreen screen, DoorGroup doorGroup, bool hasManagementPermissions, IDoorGroupProvider doorGroupProvider = null, int selectedTabIndex = 0)
        {
            HostScreen = screen;
            DoorGroup = doorGroup;
            HasManagementPermissions = hasManagementPermissions;

            _doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();

            Header = new HeaderViewModel(screen);

            Header.BackText = Properties.Resources.DoorGroupsBackText;

            _tabItems = new CustomObservableCollection<TabReactiveObject>();
            _tabItems.Add(new EditDoorGroupGeneralViewModel(screen, doorGroup, hasManagementPermissions, _doorGroupProvider));
            // A group with id 0 gets only the general tab, since the doors tab is built only for a
            // group with a nonzero id.
            if (doorGroup != null && doorGroup.DoorGroupId != 0)
            {
                _tabItems.Add(new EditDoorGroupDoorsViewModel(screen, doorGroup, hasManagementPermissions, _doorGroupProvider));
            }

            // selectedTabIndex must fall within the tabs just added. When the group is null or has
            // id 0, only index 0 exists, so any larger index is out of range.
            SelectedItem = _tabItems[selectedTabIndex];
        }
        #endregion

        #region Public Properties
        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }
        public string Title
        {
            get { return Properties.Resources.DoorGroupEdit; }
        }

        public DoorGroup DoorGroup { get; protected set; }
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        private bool _hasManagementPermissions = false;

        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get { return _tabItems; }
            set { this.RaiseAndSetIfChanged(ref _tabItems, value); }
        }
        public TabReactiveObject SelectedItem
        {
            get { return _selectedItem; }
            set { this.RaiseAndSetIfChanged(ref _selectedItem, value); }
        }

        protected bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            // The private setter fixes the permission flag at construction, and the same value is
            // passed to each tab.
            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }
        #endregion

        #region IScreen and IRoutableViewModel Implementations
        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "editdoorgroup";
        #endregion
    }
}

using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Tab host for editing an organization; its General tab holds the organization's fields.
    /// </summary>
    public class EditOrganizationViewModel : ReactiveObject, IRoutableViewModel, IContainsHeader, IEnableLogger
    {
        private HeaderViewModel _header;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;

        public string Title => Resources.ResourceManager.GetString("OrganizationEdit", TranslationSource.Instance.CurrentCulture);

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Organization Organization { get; }

        public bool HasManagementPermissions { get; }

        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get => _tabItems;
            set => this.RaiseAndSetIfChanged(ref _tabItems, value);
        }

        public TabReactiveObject SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        public EditOrganizationViewModel(IScreen screen, Organization organization, bool hasManagementPermissions, IOrganizationProvider organizationProvider = null)
        {
            HostScreen = screen;
            Organization = organization;
            HasManagementPermissions = hasManagementPermissions;

            Header = new HeaderViewModel(screen)
            {
                BackText = Resources.ResourceManager.GetString("Organizations", TranslationSource.Instance.CurrentCulture)
            };

            _tabItems = new CustomObservableCollection<TabReactiveObject>
            {
                new EditOrganizationGeneralViewModel(screen, organization, hasManagementPermissions, organizationProvider ?? Locator.Current.GetService<IOrganizationProvider>())
            };
            SelectedItem = _tabItems[0];
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "editorganization";
    }
}

using ReactiveUI;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Splat;
using Res = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Tabbed editor for one assistance button: its general settings and its user group
    /// assignments. The assignments tab saves a new button before its assignments.
    /// </summary>
    public class EditAssistanceButtonViewModel : ReactiveObject, IEditAssistanceButtonViewModel
    {
        private HeaderViewModel _header;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;

        public EditAssistanceButtonViewModel(IScreen screen, AssistanceButtonConfiguration button, bool hasManagementPermissions, IAssistanceButtonProvider buttonProvider = null)
        {
            HostScreen = screen;
            Button = button;
            HasManagementPermissions = hasManagementPermissions;
            var provider = buttonProvider ?? Locator.Current.GetService<IAssistanceButtonProvider>();

            Header = new HeaderViewModel(screen);
            Header.BackText = Res.ResourceManager.GetString("DashboardAssistanceButtons", TranslationSource.Instance.CurrentCulture);

            TabItems = new CustomObservableCollection<TabReactiveObject>
            {
                new EditAssistanceButtonGeneralViewModel(screen, Button, hasManagementPermissions, provider),
                new EditAssistanceButtonAssignmentsViewModel(screen, Button, hasManagementPermissions, provider)
            };
            SelectedItem = TabItems[0];
        }

        public string Title => "Assistance Button";

        public AssistanceButtonConfiguration Button { get; }

        public bool HasManagementPermissions { get; }

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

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

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "editassistancebutton";
    }
}

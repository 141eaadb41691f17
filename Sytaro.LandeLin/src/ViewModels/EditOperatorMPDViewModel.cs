using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using System.Reactive;
using _Resources = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Tab host for the mobile device editor: its one tab is General.
    /// </summary>
    public class EditOperatorMPDViewModel : ReactiveObject, IEditOperatorMPDViewModel
    {
        private OperatorMPD _operatorMPD;
        private HeaderViewModel _header;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public OperatorMPD OperatorMPD
        {
            get => _operatorMPD;
            set => this.RaiseAndSetIfChanged(ref _operatorMPD, value);
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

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

        public EditOperatorMPDViewModel(IScreen screen, OperatorMPD operatorMPD, IOperatorMPDProvider operatorMPDProvider = null)
        {
            HostScreen = screen;
            Header = new HeaderViewModel(screen);
            Header.BackText = _Resources.ResourceManager.GetString("MobileDevices", TranslationSource.Instance.CurrentCulture);

            OperatorMPD = operatorMPD;

            _tabItems = new CustomObservableCollection<TabReactiveObject>();
            var general = new EditOperatorMPDGeneralViewModel(screen, operatorMPD, operatorMPDProvider: operatorMPDProvider ?? Locator.Current.GetService<IOperatorMPDProvider>());
            general.ParentViewModel = this;
            SaveCommand = general.SaveCommand;
            _tabItems.Add(general);

            SelectedItem = _tabItems[0];
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "editoperatormpd";
    }
}

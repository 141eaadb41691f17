/*
 * Hosts the firmware editor. It sets up a header with a localized back label, keeps the firmware
 * being edited, and builds the tab collection the view shows. The General tab is the only tab
 * created and is selected at once. It receives the same firmware provider, so both objects use one
 * instance.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;

using System.Reactive.Linq;
using System.Reactive.Disposables;
using NodaTime.Text;
using NodaTime;
using Sytaro.LandeLin.Identity;


using _Resources = Sytaro.Core.Properties.Resources;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using DynamicData;
using Sytaro.Core.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using System.Reactive.Subjects;


using Sytaro.Core.Enums;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Splat;
using System.Reactive.Concurrency;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Manages data for Firmware
    /// </summary>
    public class EditFirmwareViewModel : ReactiveObject, IRoutableViewModel, IEditFirmwareViewModel, IContainsHeader
    {
        private Sytaro.Client.Entities.FirmwareFile _controllerFirmware;

        private IFirmwareProvider _controllerFirmwareProvider;

        private HeaderViewModel _header;
        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }
        public Sytaro.Client.Entities.FirmwareFile ControllerFirmware
        {
            get => _controllerFirmware;
            set => this.RaiseAndSetIfChanged(ref _controllerFirmware, value);
        }
        public ReactiveCommand<System.Reactive.Unit, Sytaro.Core.UI.GenericSaveEventArgs> SaveCommand { get; set; }


        //Represents a set of tabs for the edit view
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get => _tabItems;
            set => this.RaiseAndSetIfChanged(ref _tabItems, value);
        }

        private TabReactiveObject _selectedItem;
        //Represents the current tab selected from the tabs
        public TabReactiveObject SelectedItem
        {
            // Starts as the General tab. RaiseAndSetIfChanged skips notification when the same tab
            // is assigned again.
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        /// <summary>
        /// The tab list is written through the field rather than TabItems, so no change
        /// notification is raised during construction. Selecting index 0 is valid because the
        /// General tab has just been added.
        /// </summary>
        public EditFirmwareViewModel(IScreen screen, FirmwareFile controllerFirmware, IFirmwareProvider controllerFirmwareProvider = null)
        {
            HostScreen = screen;

            Header = new HeaderViewModel(screen);
            Header.BackText = _Resources.ResourceManager.GetString("FirmwareBackText", TranslationSource.Instance.CurrentCulture);

            // A null result is not checked here. It is passed on to the General tab, which looks
            // the provider up again and throws if it still cannot find one.
            _controllerFirmwareProvider = controllerFirmwareProvider ?? Locator.Current.GetService<IFirmwareProvider>();
            // The argument is stored as given. For null, this property stays null while the
            // General tab creates its own new FirmwareFile.
            ControllerFirmware = controllerFirmware;

            //Setup tabs
            _tabItems = new CustomObservableCollection<TabReactiveObject>();

            //GENERAL TAB
            _tabItems.Add(new EditFirmwareGeneralViewModel(screen, controllerFirmware, null, _controllerFirmwareProvider));

            //pre defined code to highlight the default selected tab.
            SelectedItem = _tabItems[0];
        }



        // Reference to IScreen that owns the routable view model.
        public IScreen HostScreen { get; protected set; }

        // Unique identifier for the routable view model.
        public string UrlPathSegment { get { return "editcontrollerFirmware"; } }



    }
}

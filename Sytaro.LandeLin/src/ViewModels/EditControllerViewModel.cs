/*
 * Builds the screen for editing one controller as three tabs: general settings, inputs and
 * outputs, and assigned offline doors. All three share the same controller and provider instance,
 * and the first tab starts selected. The header's back command is replaced so that leaving first
 * asks the selected tab about unsaved changes. Only the offline doors tab is consulted; the
 * original back navigation runs only if that check allows it.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using ReactiveUI;
using Sytaro.Core.UI;
using Sytaro.Core.Common;
using Splat;
using System.Reactive.Subjects;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditControllerViewModel : ReactiveObject, IRoutableViewModel, IEditControllerViewModel, IContainsHeader
    {
        Controller _controller;
        IControllerProvider _controllerProvider;

        HeaderViewModel _header;
        CustomObservableCollection<TabReactiveObject> _tabItems;
        TabReactiveObject _selectedItem;

        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        public Controller Controller
        {
            get { return _controller; }
            set { this.RaiseAndSetIfChanged(ref _controller, value); }
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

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

        public EditControllerViewModel(IScreen screen, Controller controller, IControllerProvider controllerProvider = null)
        {
            HostScreen = screen;
            Header = new HeaderViewModel(screen);
            Header.BackText = "Controllers";

            // An injected provider wins; otherwise one is resolved from the Splat locator once
            // here and passed to every tab.
            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();

            Controller = controller;

            _tabItems = new CustomObservableCollection<TabReactiveObject>();
            _tabItems.Add(new EditControllerGeneralViewModel(screen, controller, controllerProvider: _controllerProvider));
            _tabItems.Add(new EditControllerIOViewModel(screen, controller, controllerProvider: _controllerProvider));
            var assignedDoorsVm = new EditAssignedOfflineDoorsViewModel(screen, controller, controllerProvider: _controllerProvider);
            // Gives the doors tab a reference back to this view model, which is set before the tab
            // is added.
            assignedDoorsVm.ParentViewModel = this;
            _tabItems.Add(assignedDoorsVm);

            // This must follow the adds, since indexing an empty collection would throw.
            SelectedItem = _tabItems[0];

            WrapBackCommand();
        }

        /// <summary>
        /// Returns true at once unless the selected tab is the offline doors tab. In that case its
        /// own unsaved-changes handling decides.
        /// </summary>
        public async Task<bool> TryLeaveCurrentTabAsync()
        {
            if (!(SelectedItem is IEditAssignedOfflineDoorsViewModel offlineDoorsTab))
            {
                return true;
            }

            return await offlineDoorsTab.HandleUnsavedChangesBeforeLeaveAsync();
        }

        private void WrapBackCommand()
        {
            // The default command is captured before it is replaced, so the wrapper can call it
            // without calling itself.
            var defaultBack = Header.BackCommand;
            // Back is enabled only with more than one navigation entry. For example, a count of 1
            // disables it.
            var canBackBool = Header
               .WhenAnyValue(x => x.HostScreen.Router.NavigationStack.Count)
               .Select(count => count > 1);

            Header.BackCommand = ReactiveCommand.CreateFromTask<IRoutableViewModel>(async () =>
            {
                if (!await TryLeaveCurrentTabAsync())
                {
                    // A null result cancels leaving, and the default back command never runs.
                    return null;
                }

                return await defaultBack.Execute();
            }, canBackBool);
        }

        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment
        {
            get
            {
                return "editcontroller";
            }
        }
    }
}

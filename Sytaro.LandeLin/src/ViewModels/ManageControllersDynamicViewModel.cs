using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// View model for the controllers screen: the registered controllers with their connection
    /// status, filtered by text and status, the pending controllers and the beacons beside them,
    /// and editing and deleting controllers.
    /// </summary>
    public class ManageControllersDynamicViewModel : DisposableReactiveObject, IManageControllersDynamicViewModel
    {
        /// <summary>
        /// The status ControllerProvider gives a controller that is connected to the server.
        /// </summary>
        private const string ConnectedStatus = "Connected";

        private readonly IControllerProvider _controllerProvider;
        private readonly Interaction<string, bool> _confirmDelete = new Interaction<string, bool>();
        private readonly SelectionController<Controller> _selectionController = new SelectionController<Controller>();
        private readonly ReadOnlyObservableCollection<Controller> _controllers;
        private readonly ReadOnlyObservableCollection<Controller> _selectedControllers;
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;
        private HeaderViewModel _header;
        private bool _allSelected;
        private string _searchText;
        private bool _onlineFilter;
        private bool _offlineFilter;

        public string Title => Resources.ResourceManager.GetString("DashboardControllers", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Interaction<string, bool> ConfirmDelete => _confirmDelete;

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }

        public ReadOnlyObservableCollection<Controller> Controllers => _controllers;

        public ReadOnlyObservableCollection<Controller> SelectedControllers => _selectedControllers;

        public IAttachedSelector Selector => _selectionController;

        public string SelectedItemsText => _selectedItemsText.Value;

        public bool OnlineFilter
        {
            get => _onlineFilter;
            set => this.RaiseAndSetIfChanged(ref _onlineFilter, value);
        }

        public bool OfflineFilter
        {
            get => _offlineFilter;
            set => this.RaiseAndSetIfChanged(ref _offlineFilter, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public ManageBeaconsViewModel ManageBeaconsViewModel { get; }

        public ManagePendingControllersViewModel ManagePendingControllersViewModel { get; }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "managecontrollers";

        #region Commands

        public ReactiveCommand<Unit, Unit> ReloadCommand { get; }
        public ReactiveCommand<Controller, Unit> EditControllerCommand { get; }
        public ReactiveCommand<Controller, string> DeleteControllerCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<string>> DeleteSelectedControllersCommand { get; }
        public ReactiveCommand<string, Unit> CopyMacAddressCommand { get; }
        public ReactiveCommand<string, Unit> CopyHostAddressCommand { get; }
        public ReactiveCommand<Unit, Unit> RefreshControllersCommand { get; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }

        #endregion

        public ManageControllersDynamicViewModel(IScreen screen, IControllerProvider controllerProvider = null, string navigationSource = "Access")
        {
            var permissionService = Locator.Current.GetService<IPermissionService>();
            // Without the module the operator is sent back, and nothing below is built.
            if (!permissionService.CheckPermission(helper => helper.ControllerModuleEnabled))
            {
                return;
            }

            HostScreen = screen;
            Header = new HeaderViewModel(screen);
            Header.Breadcrumbs = Breadcrumbs;
            Header.BackText = Resources.ResourceManager.GetString(navigationSource, TranslationSource.Instance.CurrentCulture);

            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();
            ManageBeaconsViewModel = new ManageBeaconsViewModel(screen);
            ManagePendingControllersViewModel = new ManagePendingControllersViewModel(screen, _controllerProvider);

            var textFilter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250))
                .Select(BuildStringFilter);
            var statusFilter = this.WhenAnyValue(x => x.OnlineFilter, x => x.OfflineFilter)
                .Select(filters => BuildStatusFilter(filters.Item1, filters.Item2));

            var cleanUpControllers = _controllerProvider.AllObjects.Connect()
                .Filter(textFilter)
                .Filter(statusFilter)
                .Sort(SortExpressionComparer<Controller>.Ascending(x => x.Name ?? ""))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _controllers, 25)
                .DisposeMany()
                .Subscribe();

            var selected = _selectionController.SelectedItems.Connect().Publish();
            _selectedItemsText = selected
                .QueryWhenChanged(query => string.Format("{0}: {1}", Resources.ResourceManager.GetString("DashboardControllers", TranslationSource.Instance.CurrentCulture), query.Count))
                .ToProperty(this, x => x.SelectedItemsText);
            var cleanUpSelect = selected.Connect();
            var cleanUpSelectedControllers = selected
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _selectedControllers, 25)
                .DisposeMany()
                .Subscribe();

            // Reload drops the controllers the server no longer has; refresh only merges status
            // changes, and is what the view's timer runs, with the pending list.
            ReloadCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await _controllerProvider.ReloadControllerListAsync();
                await _controllerProvider.RefreshControllerListAsync();
            });
            ReloadCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading controllers", ex));

            RefreshControllersCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                await _controllerProvider.RefreshControllerListAsync();
                await _controllerProvider.RefreshPendingControllerListAsync();
            });
            RefreshControllersCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error refreshing controllers", ex));

            // The editor gets the server's copy of the controller.
            EditControllerCommand = ReactiveCommand.CreateFromTask(async (Controller selectedController) =>
            {
                var controller = await _controllerProvider.GetControllerAsync(selectedController.ControllerId);
                await HostScreen.Router.Navigate.Execute(new EditControllerViewModel(HostScreen, controller, _controllerProvider));
            });
            EditControllerCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening the controller", ex));

            // Yields the removed controller's name, or an empty string when the user declines.
            DeleteControllerCommand = ReactiveCommand.CreateFromTask(async (Controller controller) =>
            {
                if (!await _confirmDelete.Handle(controller.Name))
                    return string.Empty;
                await Task.Run(() => _controllerProvider.DeleteController(controller.ControllerId));
                return controller.Name;
            });
            DeleteControllerCommand.Where(x => !string.IsNullOrEmpty(x)).Subscribe(name =>
                this.Log().Info($"Controller '{name}' was removed by operator '{IdentityManager.Instance.CurrentPrincipal.Identity.Name}'."));
            DeleteControllerCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing controller", ex));

            var canDeleteSelected = this.WhenAny(x => x.SelectedControllers.Count, x => x.Value > 0);
            DeleteSelectedControllersCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var controllers = SelectedControllers.ToList();
                var names = controllers.Select(x => x.Name).ToList();
                if (!await _confirmDelete.Handle(string.Join(",", names)))
                    return Enumerable.Empty<string>();
                var ids = controllers.Select(x => x.ControllerId).ToList();
                await Task.Run(() => _controllerProvider.DeleteControllers(ids));
                return names;
            }, canDeleteSelected);
            DeleteSelectedControllersCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing controllers", ex));

            CopyMacAddressCommand = ReactiveCommand.Create((string macAddress) => Clipboard.SetText(macAddress ?? ""));
            CopyHostAddressCommand = ReactiveCommand.Create((string host) => Clipboard.SetText(host ?? ""));

            DeselectAll = ReactiveCommand.Create(() =>
            {
                AllSelected = false;
                _selectionController.Clear();
            });

            this.WhenAnyValue(x => x.AllSelected)
                .Subscribe(allSelected =>
                {
                    if (Controllers == null)
                        return;
                    foreach (var controller in Controllers)
                    {
                        controller.IsSelected = allSelected;
                    }
                });

            // The first load.
            ReloadCommand.Execute().Subscribe();

            var cleanUp = new CompositeDisposable(cleanUpControllers, cleanUpSelect, cleanUpSelectedControllers,
                ReloadCommand, RefreshControllersCommand, EditControllerCommand, DeleteControllerCommand, DeleteSelectedControllersCommand);
            Disposing += (o, args) => cleanUp.Dispose();
        }

        /// <summary>
        /// A null or empty search matches every controller; otherwise a case-insensitive substring
        /// of its name, MAC address or host.
        /// </summary>
        private static Func<Controller, bool> BuildStringFilter(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
                return entry => true;

            return entry => (entry.Name != null && entry.Name.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                            || (entry.MACAddress != null && entry.MACAddress.Contains(searchText, StringComparison.OrdinalIgnoreCase))
                            || (entry.Host != null && entry.Host.Contains(searchText, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Online keeps the connected controllers, offline the others; both or neither keep all.
        /// </summary>
        private static Func<Controller, bool> BuildStatusFilter(bool online, bool offline)
        {
            if (online == offline)
                return entry => true;

            return entry => (entry.Status == ConnectedStatus) == online;
        }
    }
}

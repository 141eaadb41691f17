using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Security;
using AdvancedFilterGroup = Sytaro.Client.Entities.AdvancedFilterGroup<Sytaro.Core.Enums.AdvancedFilter.DoorSearchableProperties, Sytaro.Core.Enums.AdvancedFilter.UsingRule, string>;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Doors screen: the doors with their state, filtered by text, status and advanced search,
    /// a new door or an existing one opened in EditDoorViewModel, removal after confirmation,
    /// import, export and the global lockdown.
    /// </summary>
    public class ManageDoorsDynamicViewModel : DisposableReactiveObject, IManageDoorsDynamicViewModel, IActivatableViewModel
    {
        private readonly IDoorProvider _doorProvider;
        private readonly IDoorStateProvider _doorStateProvider;
        private readonly IOrganizationProvider _organizationProvider;
        private readonly Interaction<string, bool> _confirmRemove = new Interaction<string, bool>();
        private readonly SelectionController<SimpleDoorViewModel> _selectionController = new SelectionController<SimpleDoorViewModel>();
        private readonly ReadOnlyObservableCollection<SimpleDoorViewModel> _doors;
        private readonly ReadOnlyObservableCollection<SimpleDoorViewModel> _selectedDoors;
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;
        private readonly ObservableAsPropertyHelper<bool> _isLoadingList;
        private readonly ObservableAsPropertyHelper<bool> _isVideoIntegrationEnabled;
        private HeaderViewModel _header;
        private bool _allSelected, _onlineFilter, _offlineFilter, _connectableFilter, _doorOpenFilter, _doorClosedFilter,
            _unlockedFilter, _lockedFilter, _lockDownFilter, _doorHasUpdatesFilter, _showAdvancedSearch;
        private string _searchText;
        private IDoorAdvancedSearchViewModel _doorAdvancedSearchVM;
        private ObservableCollectionExtended<int> _advancedSearchResults = new ObservableCollectionExtended<int>();

        public ManageDoorsDynamicViewModel(IScreen screen, IDoorProvider doorProvider = null, string navigationSource = "Access")
        {
            var permissionService = Locator.Current.GetService<IPermissionService>();
            if (!permissionService.CheckPermission(helper => helper.DoorModuleEnabled))
                return;

            HostScreen = screen;
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _doorStateProvider = Locator.Current.GetService<IDoorStateProvider>();
            _organizationProvider = Locator.Current.GetService<IOrganizationProvider>();
            var videoIntegrationProvider = Locator.Current.GetService<IVideoIntegrationProvider>();
            var dialogManager = Locator.Current.GetService<ICustomDialogManager>();
            var hasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.DoorModuleManage.Type);
            EnableOrganizations = Locator.Current.GetService<IClientStateProvider>().EnableOrganizations;

            Header = new HeaderViewModel(screen)
            {
                Breadcrumbs = Breadcrumbs,
                BackText = Core.Properties.Resources.ResourceManager.GetString(navigationSource, TranslationSource.Instance.CurrentCulture)
            };
            DoorAdvancedSearchVM = new DoorAdvancedSearchViewModel(screen, _doorProvider);

            var textFilter = this.WhenAnyValue(x => x.SearchText)
                .Throttle(TimeSpan.FromMilliseconds(250), RxApp.TaskpoolScheduler)
                .Select(BuildTextFilter);
            var statusFilter = this.WhenAnyValue(x => x.OnlineFilter, x => x.OfflineFilter, x => x.ConnectableFilter, x => x.DoorHasUpdatesFilter, (a, b, c, d) => (a, b, c, d))
                .CombineLatest(this.WhenAnyValue(x => x.DoorOpenFilter, x => x.DoorClosedFilter, x => x.UnlockedFilter, x => x.LockedFilter, x => x.LockDownFilter, (a, b, c, d, e) => (a, b, c, d, e)),
                    (f, s) => BuildStatusFilter(f, s));
            var advancedFilter = this.WhenAnyValue(x => x.ShowAdvancedSearch, x => x.AdvancedSearchResults)
                .Select(v => new Func<SimpleDoor, bool>(d => !v.Item1 || v.Item2 == null || v.Item2.Contains(d.DoorId)));

            _doorProvider.AllSimpleDoorsWithState.Connect()
                .AutoRefresh(d => d.DoorStateNotification)
                .Filter(textFilter)
                .Filter(statusFilter)
                .Filter(advancedFilter)
                .Sort(SortExpressionComparer<SimpleDoor>.Ascending(d => d.Name ?? ""))
                .Transform(d => new SimpleDoorViewModel(d, _doorProvider, dialogManager))
                .DisposeMany()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _doors)
                .Subscribe()
                .DisposeWith(Disposables);

            var selected = _selectionController.SelectedItems.Connect().Publish();
            _selectedItemsText = selected
                .QueryWhenChanged(query => string.Format("{0}: {1}", Title, query.Count))
                .ToProperty(this, x => x.SelectedItemsText);
            selected.ObserveOn(RxApp.MainThreadScheduler).Bind(out _selectedDoors).Subscribe().DisposeWith(Disposables);
            selected.Connect().DisposeWith(Disposables);

            RefreshCommand = ReactiveCommand.CreateFromTask(async () => { await _doorProvider.RefreshAsync(); });
            RefreshCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading doors", ex));
            _isLoadingList = RefreshCommand.IsExecuting.ToProperty(this, x => x.IsLoadingList);

            LoadAllOnlineDoorsCommand = ReactiveCommand.CreateFromTask(() => _doorProvider.GetAllOnlineDoorIdsAsync());
            LoadConnectableOnlineDoorsCommand = ReactiveCommand.CreateFromTask(() => _doorProvider.GetConnectableOnlineDoorIdsAsync());
            GetDoorStateNotificationsCommand = ReactiveCommand.CreateFromTask(() => _doorStateProvider.GetDoorStateNotificationsAsync());
            GetDoorReaderStateNotificationsCommand = ReactiveCommand.CreateFromTask(() => _doorStateProvider.GetDoorReaderStateNotificationsAsync());

            // A new door starts in the operator's default organization with no lock type, so the
            // editor asks for one first.
            NewDoorCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var door = NewDoor();
                var editor = new EditDoorViewModel(HostScreen, door, hasManagementPermissions, _doorProvider);
                await HostScreen.Router.Navigate.Execute(editor);
                return editor;
            }, Observable.Return(hasManagementPermissions));
            NewDoorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error creating a door", ex));

            EditDoorCommand = ReactiveCommand.CreateFromTask(async (SimpleDoorViewModel simpleDoor) =>
            {
                var door = await _doorProvider.GetDoorAsync(simpleDoor.SimpleDoor);
                var editor = new EditDoorViewModel(HostScreen, door, hasManagementPermissions, _doorProvider);
                await HostScreen.Router.Navigate.Execute(editor);
                return editor;
            });
            EditDoorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error opening a door", ex));

            // Yields the removed door's name, or an empty string when the user declines.
            RemoveDoorCommand = ReactiveCommand.CreateFromTask(async (SimpleDoorViewModel simpleDoor) =>
            {
                var name = simpleDoor.SimpleDoor.Name;
                if (!await _confirmRemove.Handle(name))
                    return string.Empty;
                await Task.Run(() => _doorProvider.RemoveDoor(simpleDoor.SimpleDoor.DoorId));
                return name;
            }, Observable.Return(hasManagementPermissions));
            RemoveDoorCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing a door", ex));

            var canRemoveSelected = this.WhenAnyValue(x => x.SelectedDoors.Count, count => hasManagementPermissions && count > 0);
            RemoveSelectedDoorsCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var doors = SelectedDoors.Select(x => x.SimpleDoor).ToList();
                var names = doors.Select(x => x.Name).ToList();
                if (!await _confirmRemove.Handle(string.Join(",", names)))
                    return Enumerable.Empty<string>();
                await Task.Run(() => _doorProvider.RemoveDoors(doors.Select(x => x.DoorId).ToList()));
                _selectionController.Clear();
                return names;
            }, canRemoveSelected);
            RemoveSelectedDoorsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing doors", ex));

            ImportCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new ImportDoorsViewModel(HostScreen, _doorProvider)));
            GlobalLockdownCommand = ReactiveCommand.CreateFromObservable(() => HostScreen.Router.Navigate.Execute(new GlobalLockdownViewModel(HostScreen, _doorProvider, _doorStateProvider)).Select(_ => Unit.Default));

            // Writes the server's export rows to a CSV file the operator picks.
            ExportCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var rows = (await _doorProvider.GetDoorsForExportAsync()).ToList();
                var saveFileDialog = new Microsoft.Win32.SaveFileDialog
                {
                    FileName = string.Format("{0}_{1:yyyy-MM-dd-HHmm}", Title.Replace(" ", ""), DateTime.Now),
                    AddExtension = true,
                    DefaultExt = ".csv",
                };
                if (!saveFileDialog.ShowDialog().GetValueOrDefault())
                    return;
                using (var writer = new StreamWriter(saveFileDialog.FileName))
                using (var csv = new CsvHelper.CsvWriter(writer, CultureInfo.InvariantCulture, false))
                {
                    csv.WriteRecords(rows);
                }
            });
            ExportCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error exporting doors", ex));

            RefreshVideoIntegrationCommand = ReactiveCommand.CreateFromTask(async () => { IsVideoIntegrationEnabledValue = await videoIntegrationProvider.IsVideoIntegrationEnabledAsync(); });
            RefreshVideoIntegrationCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error reading the video integration", ex));
            _isVideoIntegrationEnabled = this.WhenAnyValue(x => x.IsVideoIntegrationEnabledValue).ToProperty(this, x => x.IsVideoIntegrationEnabled);

            // Advanced search: the search view model runs the query; its door ids filter the list.
            ViewAdvancedSearch = ReactiveCommand.Create(() => { ShowAdvancedSearch = true; });
            CloseAdvancedSearch = ReactiveCommand.Create(() =>
            {
                ShowAdvancedSearch = false;
                _doorProvider.ClearFilterResults();
            });
            SubmitAdvancedSearch = ReactiveCommand.CreateFromObservable(() => DoorAdvancedSearchVM.SubmitSearch.Execute().Select(doors => doors.Select(d => d.DoorId).ToList().AsEnumerable()));
            SubmitAdvancedSearch.Subscribe(ids =>
            {
                _doorProvider.SetFilterResults(ids);
                AdvancedSearchResults = new ObservableCollectionExtended<int>(ids);
            });
            SubmitAdvancedSearch.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error in advanced door search", ex));
            SaveAdvancedSearchCriteria = ReactiveCommand.CreateFromObservable(() => DoorAdvancedSearchVM.SaveAdvancedSearchCriteria.Execute().Select(_ => Unit.Default));
            SaveAdvancedSearchCriteria.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error saving an advanced door search", ex));
            LoadSelectedSavedAdvancedSearch = ReactiveCommand.CreateFromObservable((AdvancedFilterGroup group) => DoorAdvancedSearchVM.LoadSelectedSavedAdvancedSearch.Execute(group));
            RemoveSavedAdvancedSearchCriteria = ReactiveCommand.CreateFromObservable((AdvancedFilterGroup group) => DoorAdvancedSearchVM.RemoveSavedAdvancedSearchCriteria.Execute(group));
            _doorProvider.GetSavedAdvancedDoorFiltersAsync()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(groups => SavedAdvancedSearchCriteriaList.Load(groups ?? new List<AdvancedFilterGroup>()),
                    ex => this.Log().ErrorException("Error loading saved door searches", ex))
                .DisposeWith(Disposables);

            DeselectAll = ReactiveCommand.Create(() =>
            {
                AllSelected = false;
                _selectionController.Clear();
            });
            this.WhenAnyValue(x => x.AllSelected)
                .Subscribe(allSelected =>
                {
                    foreach (var door in Doors)
                        door.IsSelected = allSelected;
                    if (allSelected)
                        _selectionController.SelectedItems.Edit(list => { list.Clear(); list.AddRange(Doors); });
                    else
                        _selectionController.Clear();
                })
                .DisposeWith(Disposables);

            TitledCommands = new List<TitledCommands>
            {
                new TitledCommands { Title = Core.Properties.Resources.ResourceManager.GetString("DoorsImportDoors", TranslationSource.Instance.CurrentCulture), Command = ImportCommand },
            };

            this.WhenActivated((CompositeDisposable d) =>
            {
                RefreshCommand.Execute().Subscribe().DisposeWith(d);
                RefreshVideoIntegrationCommand.Execute().Subscribe().DisposeWith(d);
            });
        }

        /// <summary>
        /// An empty search matches every door; otherwise the name, location or organization must
        /// contain the text, ignoring case.
        /// </summary>
        private static Func<SimpleDoor, bool> BuildTextFilter(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return d => true;
            text = text.Trim();
            bool Has(string value) => value != null && value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            return d => Has(d.Name) || Has(d.LocationName) || Has(d.OrganizationName);
        }

        /// <summary>
        /// Each pair of opposite filters keeps all doors when both or neither are set; the single
        /// filters keep only the doors that have their property.
        /// </summary>
        private static Func<SimpleDoor, bool> BuildStatusFilter((bool online, bool offline, bool connectable, bool hasUpdates) f,
            (bool open, bool closed, bool unlocked, bool locked, bool lockdown) s)
        {
            return d =>
            {
                var state = d.DoorStateNotification;
                if (f.online != f.offline && d.IsOnline != f.online) return false;
                if (f.connectable && !d.IsOnlineAndConnectable) return false;
                if (f.hasUpdates && !d.HasUpdates) return false;
                if (s.open != s.closed && (state == null || state.DoorPositionState != (s.open ? DoorPositionState.DOOR_OPEN : DoorPositionState.DOOR_CLOSED))) return false;
                if (s.unlocked != s.locked && (state == null || (state.LockState == LockState.LOCKED) != s.locked || (s.unlocked && state.LockState != LockState.UNLOCK && state.LockState != LockState.MOMENTARY_UNLOCK))) return false;
                if (s.lockdown && (state == null || state.LockState != LockState.LOCK_DOWN)) return false;
                return true;
            };
        }

        public string Title => Core.Properties.Resources.ResourceManager.GetString("DashboardDoors", TranslationSource.Instance.CurrentCulture);

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public Interaction<string, bool> ConfirmRemove => _confirmRemove;

        public bool AllSelected { get => _allSelected; set => this.RaiseAndSetIfChanged(ref _allSelected, value); }
        public bool IsLoadingList => _isLoadingList?.Value ?? false;
        public ReadOnlyObservableCollection<SimpleDoorViewModel> Doors => _doors;
        public ReadOnlyObservableCollection<SimpleDoorViewModel> SelectedDoors => _selectedDoors;
        public IAttachedSelector Selector => _selectionController;
        public string SelectedItemsText => _selectedItemsText?.Value;
        public bool OnlineFilter { get => _onlineFilter; set => this.RaiseAndSetIfChanged(ref _onlineFilter, value); }
        public bool OfflineFilter { get => _offlineFilter; set => this.RaiseAndSetIfChanged(ref _offlineFilter, value); }
        public bool ConnectableFilter { get => _connectableFilter; set => this.RaiseAndSetIfChanged(ref _connectableFilter, value); }
        public bool DoorOpenFilter { get => _doorOpenFilter; set => this.RaiseAndSetIfChanged(ref _doorOpenFilter, value); }
        public bool DoorClosedFilter { get => _doorClosedFilter; set => this.RaiseAndSetIfChanged(ref _doorClosedFilter, value); }
        public bool UnlockedFilter { get => _unlockedFilter; set => this.RaiseAndSetIfChanged(ref _unlockedFilter, value); }
        public bool LockedFilter { get => _lockedFilter; set => this.RaiseAndSetIfChanged(ref _lockedFilter, value); }
        public bool LockDownFilter { get => _lockDownFilter; set => this.RaiseAndSetIfChanged(ref _lockDownFilter, value); }
        public bool DoorHasUpdatesFilter { get => _doorHasUpdatesFilter; set => this.RaiseAndSetIfChanged(ref _doorHasUpdatesFilter, value); }
        public string SearchText { get => _searchText; set => this.RaiseAndSetIfChanged(ref _searchText, value); }
        public bool ShowAdvancedSearch { get => _showAdvancedSearch; set => this.RaiseAndSetIfChanged(ref _showAdvancedSearch, value); }
        private bool _isVideoIntegrationEnabledValue;
        private bool IsVideoIntegrationEnabledValue { get => _isVideoIntegrationEnabledValue; set => this.RaiseAndSetIfChanged(ref _isVideoIntegrationEnabledValue, value); }
        public bool IsVideoIntegrationEnabled => _isVideoIntegrationEnabled?.Value ?? false;
        public ObservableCollectionExtended<int> AdvancedSearchResults { get => _advancedSearchResults; set => this.RaiseAndSetIfChanged(ref _advancedSearchResults, value); }
        public ObservableCollectionExtended<AdvancedFilterGroup> SavedAdvancedSearchCriteriaList { get; } = new ObservableCollectionExtended<AdvancedFilterGroup>();
        public bool EnableOrganizations { get; }

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; }
        public ReactiveCommand<Unit, Unit> ExportCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<int>> LoadAllOnlineDoorsCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<int>> LoadConnectableOnlineDoorsCommand { get; }
        public ReactiveCommand<Unit, EditDoorViewModel> NewDoorCommand { get; }

        /// <summary>
        /// The door that NewDoorCommand opens: in the operator's default organization, each of its
        /// settings following the configuration's setting of the same name, as the server's Door
        /// follows App.Configuration.
        /// </summary>
        public Door NewDoor()
        {
            var door = new Door { IsNew = true, OrganizationGuid = _organizationProvider.GetOperatorsDefaultOrganizationGuid() };
            var configuration = Locator.Current.GetService<ISettingsProvider>().GetApplicationConfiguration();
            foreach (var property in typeof(Door).GetProperties().Where(p => p.PropertyType.Name.EndsWith("WithDefault")))
            {
                var setting = System.Activator.CreateInstance(property.PropertyType);
                property.PropertyType.GetProperty("IsDefault").SetValue(setting, true);
                property.PropertyType.GetProperty("DefaultValue").SetValue(setting, typeof(SytaroConfiguration).GetProperty(property.Name).GetValue(configuration));
                property.SetValue(door, setting);
            }
            return door;
        }
        public ReactiveCommand<SimpleDoorViewModel, EditDoorViewModel> EditDoorCommand { get; }
        public ReactiveCommand<SimpleDoorViewModel, string> RemoveDoorCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<string>> RemoveSelectedDoorsCommand { get; }
        public ReactiveCommand<Unit, IRoutableViewModel> ImportCommand { get; }
        public ReactiveCommand<Unit, Unit> GlobalLockdownCommand { get; }
        public List<TitledCommands> TitledCommands { get; }
        public ReactiveCommand<Unit, IEnumerable<DoorStateNotification>> GetDoorStateNotificationsCommand { get; }
        public ReactiveCommand<Unit, IEnumerable<DoorReaderStateNotification>> GetDoorReaderStateNotificationsCommand { get; }
        public ReactiveCommand<Unit, Unit> RefreshVideoIntegrationCommand { get; }

        public IDoorAdvancedSearchViewModel DoorAdvancedSearchVM { get => _doorAdvancedSearchVM; set => this.RaiseAndSetIfChanged(ref _doorAdvancedSearchVM, value); }
        public ReactiveCommand<Unit, Unit> ViewAdvancedSearch { get; }
        public ReactiveCommand<Unit, Unit> CloseAdvancedSearch { get; }
        public ReactiveCommand<Unit, Unit> SaveAdvancedSearchCriteria { get; }
        public ReactiveCommand<AdvancedFilterGroup, Unit> LoadSelectedSavedAdvancedSearch { get; }
        public ReactiveCommand<AdvancedFilterGroup, Unit> RemoveSavedAdvancedSearchCriteria { get; }
        public ReactiveCommand<Unit, IEnumerable<int>> SubmitAdvancedSearch { get; }
        public ReactiveCommand<Unit, Unit> DeselectAll { get; }

        public ViewModelActivator Activator { get; } = new ViewModelActivator();

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "managedoors";
    }
}

/*
 * Builds the dashboard's left-hand navigation as a set of tile groups whose tiles open the app's
 * management sections. The first group holds the tiles the operator saved to the dashboard, in
 * their saved order. The constructor resolves the client state and tile reference providers from
 * Splat's Locator, sets the organization filter to all organizations and refreshes the license. It
 * then binds the provider's saved tile references into SavedSelectedDashboardTiles. Each change to
 * those references disposes the current groups and rebuilds them through GetTileGroups, which
 * reads the bound collection, so the binding must be updated first. SelectedItem is set by
 * indexing TileGroups with SelectedTabIndex, both after each rebuild and on view activation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Security.Claims;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Splat;
using NavigateSectionReference = Sytaro.LandeLin.Support.NavigationEnums.NavigateSectionReference;

namespace Sytaro.LandeLin.ViewModels
{
	/// <summary>
	/// Routable, activatable view model for the "dashboard" route. Every subscription made in the
	/// constructor is added to the inherited Disposables, so all of them end together when the
	/// object is disposed.
	/// </summary>
	public class DashboardViewModel : DisposableReactiveObject, IRoutableViewModel, IActivatableViewModel, IDashboardViewModel
    {
        /// <summary>
        /// Resolved once in the constructor and also written to there, through the organization
        /// filter and the license update, so those side effects happen on every construction.
        /// </summary>
        readonly IClientStateProvider _clientStateProvider;
        /// <summary>
        /// Source of the saved tile references. Its All.Connect() stream drives each rebuild of
        /// TileGroups, and it is handed to every tile and group that GetTileGroups creates.
        /// </summary>
        readonly DashboardTileReferenceProvider _dashboardTileReferenceProvider;
        ClaimsPrincipal _currentPrincipal;
        CustomObservableCollection<DashboardTileGroupViewModel> _tileGroups;
        DashboardTileGroupViewModel _selectedItem;
        /// <summary>
        /// Assigned through Bind's out parameter in the constructor, which is why it can be
        /// readonly. It mirrors the provider's saved references on the main thread and is what
        /// GetTileGroups matches tiles against by TileCodeName.
        /// </summary>
        readonly ReadOnlyObservableCollection<TileReference> _savedSelectedDashboardTiles;
        int _selectedTabIndex;
        /// <summary>
        /// Looked up on every read with TranslationSource's current culture, so a culture change
        /// shows the next time the property is read.
        /// </summary>
        public string Title => Core.Properties.Resources.ResourceManager.GetString("Dashboard", Core.Localization.TranslationSource.Instance.CurrentCulture);

        /// <summary>
        /// The constructor stores an empty ClaimsPrincipal when no principal is passed, so after
        /// construction this is not null.
        /// </summary>
        public ClaimsPrincipal CurrentPrincipal
        {
            get => _currentPrincipal;
            private set => this.RaiseAndSetIfChanged(ref _currentPrincipal, value);
        }

        /// <summary>
        /// Tile groups will be shown in a grouping on the left nav.
        /// </summary>
        public CustomObservableCollection<DashboardTileGroupViewModel> TileGroups
        {
            get => _tileGroups;
            set => this.RaiseAndSetIfChanged(ref _tileGroups, value);
        }

        /// <summary>
        /// Set to null just before the old groups are disposed and then reset to
        /// TileGroups[SelectedTabIndex], so bound views briefly see null during a rebuild.
        /// </summary>
        public DashboardTileGroupViewModel SelectedItem
        {
            get => _selectedItem;
            set => this.RaiseAndSetIfChanged(ref _selectedItem, value);
        }

        /// <summary>
        /// Read-only view over the bound saved references; its contents change only as change sets
        /// arrive on the main thread.
        /// </summary>
        public ReadOnlyObservableCollection<TileReference> SavedSelectedDashboardTiles => _savedSelectedDashboardTiles;

        /// <summary>
        /// Index into TileGroups used whenever this class picks a selection. GetTileGroups returns
        /// five groups, so 0 to 4 are usable; any other value makes the indexer throw once groups
        /// exist. Nothing in this class reacts when it is changed later.
        /// </summary>
        public int SelectedTabIndex
        {
            get => _selectedTabIndex;
            set => this.RaiseAndSetIfChanged(ref _selectedTabIndex, value);
        }

        /// <summary>
        /// Created in the constructor from a Task.Run body that yields Unit.Default; both the
        /// command and its subscription are disposed with Disposables.
        /// </summary>
        public ReactiveCommand<Unit, Unit> PrimeData { get; private set; }

        /// <summary>
        /// Exposed explicitly so ReactiveUI's WhenActivated in the constructor can attach to this
        /// activator.
        /// </summary>
        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;

        readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        /// <summary>
        /// Field initializers run before the constructor body, so this is resolved first; Splat's
        /// GetService returns null when no ShellViewModel is registered.
        /// </summary>
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        /// <summary>
        /// New Dashboard ViewModel Constructor
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="currentPrincipal"></param>
        public DashboardViewModel(IScreen screen, ClaimsPrincipal currentPrincipal = null, int selectedTabIndex = 0)
        {
            // Memory monitoring: Track dashboard creation
            Console.WriteLine($"[MEMORY] Creating DashboardViewModel - {DateTime.Now:HH:mm:ss.fff}");
            // Order matters here: SelectedTabIndex, HostScreen and an empty TileGroups are all in
            // place before the provider subscription is made, because every change set it delivers
            // rebuilds and selects groups using them.
            MemoryLeakMonitor.LogMemoryUsage("DashboardViewModel Creation Start");
            
            // Stored first so that every later selection, including the one made by the first
            // change set, uses it.
            SelectedTabIndex = selectedTabIndex;

            this.Log().Info("Creating new dashboard view");

            // Falls back to an empty principal so the property never holds null.
            CurrentPrincipal = currentPrincipal ?? new ClaimsPrincipal();

            _clientStateProvider = Locator.Current.GetService<IClientStateProvider>();
            // Resets the shared client state's organization filter to the all-organizations value
            // each time a dashboard is created.
            _clientStateProvider.SelectedOrganizationGuid = Sytaro.Security.SytaroConstants.AllOrganizationFilterGuid;

            // The license fetched from the server is applied to the same provider before any tiles
            // are built.
            var license = _clientStateProvider.UpdateServerLicense();

            _clientStateProvider.UpdateWithLicense(license);

            // Resolved from Locator; whether it came back null is only logged, and All.Connect()
            // is called on it a few lines below.
            _dashboardTileReferenceProvider = Locator.Current.GetService<DashboardTileReferenceProvider>();
            Console.WriteLine($"[MEMORY] _dashboardTileReferenceProvider is null: {_dashboardTileReferenceProvider == null}");
            
            HostScreen = screen;

            // Rebuilds below clear and refill this same instance instead of assigning a new one.
            // As a result, within this class the WhenAnyValue subscription only sees this empty
            // collection, which its filter drops.
            TileGroups = new CustomObservableCollection<DashboardTileGroupViewModel>();

            // Dispose and recreate tile groups when the dashboard tile reference provider changes
            Console.WriteLine("[MEMORY] Creating observable from _dashboardTileReferenceProvider.All");
            // A DynamicData change-set stream over the provider's saved tile references; the
            // subscription below runs once for each change set it emits.
            var observable = _dashboardTileReferenceProvider.All.Connect();
            Console.WriteLine("[MEMORY] Observable created successfully");
            
            // ObserveOn moves change sets to the UI thread before Bind applies them. Because Bind
            // sits before Subscribe in the chain, SavedSelectedDashboardTiles already reflects the
            // current change set when GetTileGroups reads it. DisposeMany disposes references
            // removed from the source, and the rest when the subscription ends, if they are
            // IDisposable.
            observable
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _savedSelectedDashboardTiles)
                .DisposeMany()
                .Subscribe(x =>
                {
                    Console.WriteLine($"[MEMORY] Dashboard subscription triggered - {DateTime.Now:HH:mm:ss.fff}");
                    
                    // TileGroups is assigned before this subscription exists, so this test matters
                    // only if a caller has since set it to null.
                    if (TileGroups != null)
                    {
                        Console.WriteLine($"[MEMORY] Disposing {TileGroups.Count} existing tile groups in subscription");
                        // Cleared before disposal so no binding keeps pointing at a group that is
                        // about to be disposed.
                        SelectedItem = null;
                        // Dispose old tile groups to prevent memory leaks
                        foreach (var group in TileGroups.ToList())
                        {
                            // Runs over a ToList snapshot so disposing cannot disturb enumeration
                            // of the live collection; null entries are skipped by the
                            // null-conditional call.
                            group?.Dispose();
                        }
                        // Empties the same collection instance the view is bound to.
                        TileGroups.Clear();
                    }
                    
                    // Every change set replaces all groups and tiles with new instances built
                    // against the freshly bound references.
                    var newGroups = GetTileGroups(HostScreen);
                    Console.WriteLine($"[MEMORY] Created {newGroups.Count()} tile groups");
                    foreach (var group in newGroups)
                    {
                        // Added one by one to the existing collection, so views bound to
                        // TileGroups receive collection-change notifications rather than a
                        // property change.
                        TileGroups.Add(group);
                    }
                    Console.WriteLine($"[MEMORY] Added {TileGroups.Count} tile groups to collection");
                    if (TileGroups.Count > 0)
                    {
                        // Requires SelectedTabIndex to be below Count. With the five groups
                        // GetTileGroups returns, an index of 2 selects the administration group.
                        SelectedItem = TileGroups[SelectedTabIndex];
                    }
                })
                .DisposeWith(Disposables);

            // Emits the current TileGroups value at subscription and again only when the property
            // is assigned a new collection; adds and clears on the existing collection do not
            // trigger it.
            this.WhenAnyValue(x => x.TileGroups)
                .Where(x => x != null && x.Count > 0)
                .Subscribe(x =>
                {
                    SelectedItem = x[SelectedTabIndex];
                })
                .DisposeWith(Disposables);

            // Builds the command from a task that runs on the thread pool and completes with
            // Unit.Default.
            PrimeData = ReactiveCommand.CreateFromTask(_ => Task.Run(() =>
                    {

                        return Unit.Default;
                    }))
                .DisposeWith(Disposables);

            // The subscription to the command's results is tied to Disposables, the same as the
            // command itself.
            PrimeData.Subscribe(_ =>
            {
            })
            .DisposeWith(Disposables);

            // Runs on every activation of the bound view. It repairs the selection or the groups
            // without touching the provider subscription set up above.
            this.WhenActivated((CompositeDisposable d) =>
            {
                // Only these diagnostic lines depend on an attached debugger; the console lines in
                // the recreation branch and the final one print regardless.
                if (Debugger.IsAttached)
                {
                    Console.WriteLine("DashboardViewModel - WhenActivated");
                    Console.WriteLine($"[MEMORY] DashboardViewModel reactivated - {DateTime.Now:HH:mm:ss.fff}");
                    Console.WriteLine($"[MEMORY] TileGroups count: {TileGroups?.Count ?? 0}");
                    Console.WriteLine($"[MEMORY] SelectedItem is null: {SelectedItem == null}");
                }
                
                // Only reset SelectedItem if it's null or if tile groups are empty
                if (TileGroups.Count > 0 && SelectedItem == null)
                {
                    // Reached only when groups exist and nothing is selected; an existing
                    // selection is left as it is, so reactivating keeps the current group.
                    SelectedItem = TileGroups[SelectedTabIndex];
                    if (Debugger.IsAttached)
                    {
                        Console.WriteLine("[MEMORY] Set SelectedItem to: " + SelectedItem?.Title);
                    }
                }
                else if (TileGroups.Count == 0)
                {
                    // Groups are recreated only when the collection is empty, such as when
                    // activation happens before any change set has rebuilt them. They go into the
                    // same collection, and the next change set disposes and replaces them like any
                    // other groups.
                    Console.WriteLine("No tile groups found, forcing recreation");
                    // Force recreation of tile groups if they were lost
                    var tileGroups = GetTileGroups(HostScreen);
                    foreach (var group in tileGroups)
                    {
                        TileGroups.Add(group);
                    }
                    Console.WriteLine($"Recreated {TileGroups.Count} tile groups");
                    if (TileGroups.Count > 0)
                    {
                        // Uses the same SelectedTabIndex bounds as the rebuild path.
                        SelectedItem = TileGroups[SelectedTabIndex];
                        Console.WriteLine("Set SelectedItem to: " + SelectedItem?.Title);
                    }
                }
                
                Console.WriteLine($"[MEMORY] DashboardViewModel reactivation complete - {DateTime.Now:HH:mm:ss.fff}");
            });
            
            // Registers this instance with MemoryLeakMonitor under the name "DashboardViewModel".
            MemoryLeakMonitor.TrackObject(this, "DashboardViewModel");
            
            // The completion memory log runs only under a debugger, unlike the
            // start-of-construction log, which runs every time.
            if (Debugger.IsAttached)
            {
                MemoryLeakMonitor.LogMemoryUsage("DashboardViewModel Creation Complete");
                Console.WriteLine($"[MEMORY] DashboardViewModel created successfully - {DateTime.Now:HH:mm:ss.fff}");
            }
        }

        /// <summary>
        /// Set once in the constructor to the screen passed in; it is handed to every tile
        /// GetTileGroups creates.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Fixed route segment reported to ReactiveUI routing for this view model.
        /// </summary>
        public string UrlPathSegment => "dashboard";
        
        /// <summary>
        /// Gets the tile groups that can be shown on the dashboard.
        /// </summary>
        /// <param name="screen"></param>
        /// <returns></returns>
        IEnumerable<DashboardTileGroupViewModel> GetTileGroups(IScreen screen)
        {
            // Builds a fresh set of tiles and groups on each call. The change-set subscription
            // disposes the previous set before adding these. The client state is resolved again
            // from Locator here for the two EnableOrganizations checks below.
            var clientState = Locator.Current.GetService<IClientStateProvider>();

            #region Tile Definitions
            // Each tile receives the host screen, a navigation section, a localized title, a code
            // name, an icon, the view model type to open, an enabled flag from
            // PrincipalModulePermissionHelper, brush resource keys and the tile reference
            // provider. The doors and door groups tiles share DoorModuleEnabled.
            var doorsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Doors,
                Core.Properties.Resources.ResourceManager.GetString("DashboardDoors", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "doors",
                Core.Enums.IconPackType.Modern,
                iconKind: "DoorLockOpen",
                modelType: typeof(IManageDoorsDynamicViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.DoorModuleEnabled,
                backgroundBrushResourceKey: "SytaroLocksTileBrush",
                borderBrushResourceKey: "SytaroLocksTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            // Users and user groups share UserModuleEnabled, so one flag decides whether either
            // can appear in the dashboard group.
            var usersTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Users,
                Core.Properties.Resources.ResourceManager.GetString("DashboardUsers", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "users",
                Core.Enums.IconPackType.Modern,
                iconKind: "PeopleMultiple",
                modelType: typeof(IManageUsersDynamicViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.UserModuleEnabled,
                backgroundBrushResourceKey: "SytaroUsersTileBrush",
                borderBrushResourceKey: "SytaroUsersTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var doorGroupsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.DoorGroups,
                Core.Properties.Resources.ResourceManager.GetString("DashboardDoorGroups", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "doorgroups",
                Core.Enums.IconPackType.Modern,
                iconKind: "Places",
                modelType: typeof(IManageDoorGroupsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.DoorModuleEnabled,
                backgroundBrushResourceKey: "SytaroDoorGroupsTileBrush",
                borderBrushResourceKey: "SytaroDoorGroupsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var userGroupsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.UserGroups,
                Core.Properties.Resources.ResourceManager.GetString("DashboardUserGroups", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "usergroups",
                Core.Enums.IconPackType.FontAwesome,
                iconKind: "UserGroupSolid",
                modelType: typeof(IManageUserGroupsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.UserModuleEnabled,
                backgroundBrushResourceKey: "SytaroUserGroupsTileBrush",
                borderBrushResourceKey: "SytaroUserGroupsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var calendarTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Calendars,
                Core.Properties.Resources.ResourceManager.GetString("DashboardCalendars", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "calendars",
                Core.Enums.IconPackType.Modern,
                iconKind: "Calendar",
                modelType: typeof(IManageCalendarsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.CalendarModuleEnabled,
                backgroundBrushResourceKey: "SytaroCalendarsTileBrush",
                borderBrushResourceKey: "SytaroCalendarsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var timeSchedulesTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.TimeSchedules,
                Core.Properties.Resources.ResourceManager.GetString("DashboardTimeSchedules", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "timeschedules",
                Core.Enums.IconPackType.Modern,
                iconKind: "TimerCheck",
                modelType: typeof(IManageTimeSchedulesViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.TimeScheduleModuleEnabled,
                backgroundBrushResourceKey: "SytaroTimeSchedulesTileBrush",
                borderBrushResourceKey: "SytaroTimeSchedulesTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var accessProfilesTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.AccessProfiles,
                Core.Properties.Resources.ResourceManager.GetString("DashboardAccessProfiles", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "accessprofiles",
                Core.Enums.IconPackType.Modern,
                iconKind: "Brick",
                modelType: typeof(IManageAccessProfilesViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.AccessProfileModuleEnabled,
                backgroundBrushResourceKey: "SytaroAccessProfilesTileBrush",
                borderBrushResourceKey: "SytaroAccessProfilesTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            // Controllers and firmware share ControllerModuleEnabled.
            var controllersTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Controllers,
                Core.Properties.Resources.ResourceManager.GetString("DashboardControllers", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "controllers",
                Core.Enums.IconPackType.Modern,
                iconKind: "NetworkHome",
                modelType: typeof(IManageControllersDynamicViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.ControllerModuleEnabled,
                backgroundBrushResourceKey: "SytaroControllersTileBrush",
                borderBrushResourceKey: "SytaroControllersTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var credentialTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Credentials,
                Core.Properties.Resources.ResourceManager.GetString("DashboardCredentials", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "credentials",
                Core.Enums.IconPackType.Material,
                iconKind: "CardAccountDetails",
                modelType: typeof(IManageCredentialsDynamicViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.CredentialModuleEnabled,
                backgroundBrushResourceKey: "SytaroCredentialsTileBrush",
                borderBrushResourceKey: "SytaroCredentialsAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            // OperatorModuleEnabled is shared by the operators, operator roles, notifications and
            // organizations tiles.
            var operatorsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Operators,
                Core.Properties.Resources.ResourceManager.GetString("DashboardSysetmOperator", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "systemoperators",
                Core.Enums.IconPackType.Modern,
                iconKind: "User",
                modelType: typeof(IManageOperatorsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.OperatorModuleEnabled,
                backgroundBrushResourceKey: "SytaroSystemOperatorsTileBrush",
                borderBrushResourceKey: "SytaroSystemOperatorsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var operatorRolessTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.OperatorRoles,
                Core.Properties.Resources.ResourceManager.GetString("DashboardSystemOperatorRoles", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "systemoperatorroles",
                Core.Enums.IconPackType.Modern,
                iconKind: "FolderPeople",
                modelType: typeof(IManageOperatorRolesViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.OperatorModuleEnabled,
                backgroundBrushResourceKey: "SytaroSystemOperatorRolesTileBrush",
                borderBrushResourceKey: "SytaroSystemOperatorsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var mpdsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.MPDs,
                Core.Properties.Resources.ResourceManager.GetString("DashboardMobileDevices", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "mobiledevices",
                Core.Enums.IconPackType.Material,
                iconKind: "CellphoneCog",
                modelType: typeof(IManageOperatorMPDsDynamicViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.MobileProgrammingDeviceModuleEnabled,
                backgroundBrushResourceKey: "SytaroOperatorMPDsTileBrush",
                borderBrushResourceKey: "SytaroOperatorMPDsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            // Enabled by SettingsManagementModuleEnabled and opens IEditSettingsViewModel.
            var systemSettingsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Settings,
                Core.Properties.Resources.ResourceManager.GetString("DashboardSettings", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "settings",
                Core.Enums.IconPackType.Modern,
                iconKind: "ListGear",
                modelType: typeof(IEditSettingsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.SettingsManagementModuleEnabled,
                backgroundBrushResourceKey: "SytaroGlobalSettingsTileBrush",
                borderBrushResourceKey: "SytaroGlobalSettingsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var firmwareTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Firmware,
                Core.Properties.Resources.ResourceManager.GetString("DashboardFirmware", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "controllerfirmware",
                Core.Enums.IconPackType.Modern,
                iconKind: "Cog",
                modelType: typeof(IManageFirmwaresViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.ControllerModuleEnabled,
                backgroundBrushResourceKey: "SytaroControllerFirmwareTileBrush",
                borderBrushResourceKey: "SytaroControllerFirmwareTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var logsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Logs,
                Core.Properties.Resources.ResourceManager.GetString("DashboardLogs", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "logs",
                Core.Enums.IconPackType.Modern,
                iconKind: "BookList",
                modelType: typeof(IManageLogsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.LogManagementModuleEnabled,
                backgroundBrushResourceKey: "SytaroLogsTileBrush",
                borderBrushResourceKey: "SytaroLogsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var queriesTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Settings,
                Core.Properties.Resources.ResourceManager.GetString("DashboardQueries", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "queries",
                Core.Enums.IconPackType.Modern,
                iconKind: "GraphBar",
                modelType: typeof(IEditSettingsViewModel),
                enabled: false,
                backgroundBrushResourceKey: "SytaroQueriesTileBrush",
                borderBrushResourceKey: "SytaroQueriesTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            // CredentialModuleEnabled enables this tile, the credentials, cloud settings and
            // assistance buttons tiles, so that one flag decides whether all four can appear in
            // the dashboard group.
            var mobileCredentialtile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.MobileCredentials,
                Core.Properties.Resources.ResourceManager.GetString("DashboardMobileCredentals", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "mobilecredentials",
                Core.Enums.IconPackType.Material,
                iconKind: "CellphoneKey",
                modelType: typeof(IManageMobileCredentialsDynamicViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.CredentialModuleEnabled,
                backgroundBrushResourceKey: "SytaroMobileCredentialsTileBrush",
                borderBrushResourceKey: "SytaroMobileCredentialsAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var notificationsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Notifications,
                Core.Properties.Resources.ResourceManager.GetString("DashboardNotificaitons", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "notifications",
                Core.Enums.IconPackType.Modern,
                iconKind: "NotificationMultiple",
                modelType: typeof(IManageNotificationsDynamicViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.OperatorModuleEnabled,
                backgroundBrushResourceKey: "SytaroNotificationsTileBrush",
                borderBrushResourceKey: "SytaroNotificationsAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);
            var cloudSettingsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.CloudSettings,
                Core.Properties.Resources.ResourceManager.GetString("DashboardCloudSettings", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "cloudsettings",
                Core.Enums.IconPackType.Modern,
                iconKind: "Cloud",
                modelType: typeof(ICloudSettingsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.CredentialModuleEnabled,
                backgroundBrushResourceKey: "SytaroCloudTileBrush",
                borderBrushResourceKey: "SytaroCloudAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);

            var assistanceButtonsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.AssistanceButtons,
                Core.Properties.Resources.ResourceManager.GetString("DashboardAssistanceButtons", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "assistancebuttons",
                Core.Enums.IconPackType.Material,
                iconKind: "GestureTapButton",
                modelType: typeof(IManageAssistanceButtonsViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.CredentialModuleEnabled,
                backgroundBrushResourceKey: "SytaroAssistanceButtonsTileBrush",
                borderBrushResourceKey: "SytaroAssistanceButtonsTileAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);

            // Built on every call, but placed in a list only when clientState.EnableOrganizations
            // is true.
            var organizationsTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.Organizations,
                Core.Properties.Resources.ResourceManager.GetString("Organizations", Core.Localization.TranslationSource.Instance.CurrentCulture),
                "organizations",
                Core.Enums.IconPackType.Material,
                iconKind: "FileTree",
                modelType: typeof(ManageOrganizationViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.OperatorModuleEnabled,
                backgroundBrushResourceKey: "SytaroOrganizationsTileBrush",
                borderBrushResourceKey: "SytaroOrganizationsAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);

            // The title is a literal string rather than a resource lookup, so it does not change
            // with the current culture.
            var systemSchedulesTile = new DashboardTileViewModel(
                screen,
                NavigateSectionReference.SystemSchedules,
                "System Schedules",
                "managesytemschedules",
                Core.Enums.IconPackType.Material,
                iconKind: "WrenchClockOutline",
                modelType: typeof(ManageSystemSchedulesViewModel),
                enabled: PrincipalModulePermissionHelper.Instance.SystemAdministrationModuleEnabled,
                backgroundBrushResourceKey: "SytaroSystemScheduleTileBrush",
                borderBrushResourceKey: "SytaroOrganizationsAccentBrush",
                dashboardTileReferenceProvider: _dashboardTileReferenceProvider);

            #endregion

            // Candidate tiles for the top dashboard group. Because OrderBy is stable, this list
            // order settles ties between equal saved SortOrder values.
            var dashboardTiles = new List<DashboardTileViewModel> {
                doorsTile,
                usersTile,
                doorGroupsTile,
                userGroupsTile,
                calendarTile,
                timeSchedulesTile,
                accessProfilesTile,
                controllersTile,
                firmwareTile,
                operatorsTile,
                operatorRolessTile,
                mpdsTile,
                systemSettingsTile,
                logsTile,
                credentialTile,
                mobileCredentialtile,
                notificationsTile,
                cloudSettingsTile,
                assistanceButtonsTile,
                systemSchedulesTile
            };

            // When enabled, organizations is appended last, so it follows the others on equal sort
            // order.
            if (clientState.EnableOrganizations)
            {
                this.Log().Info($"Organization tile enabled");
                dashboardTiles.Add(organizationsTile);
            }
			else
			{
                this.Log().Info($"Organization tile disabled");
            }
            {

                // Apply the sort order from our saved dashboard tile to our in memory tiles
                var dashboardTilesWithSortOrder = dashboardTiles.Where(x =>
                        SavedSelectedDashboardTiles.Any(y =>
                            x.TileCodeName == y.TileCodeName));

                // dashboardTilesWithSortOrder is a deferred query, evaluated here to copy each
                // saved SortOrder onto the matching tile and mark it ExistsOnDashboard. Tiles with
                // no saved reference keep whatever those properties held after construction. If
                // several saved references share a code name, FirstOrDefault takes the first one's
                // SortOrder.
                foreach (var tile in dashboardTilesWithSortOrder)
                {
                    var savedTile = SavedSelectedDashboardTiles.FirstOrDefault(x => x.TileCodeName == tile.TileCodeName);
                    // The fallback to 0 applies only if no saved reference matches, which the
                    // filter above rules out while the bound collection stays unchanged.
                    tile.SortOrder = savedTile?.SortOrder ?? 0;
                    tile.ExistsOnDashboard = true;
                }

                // The query is re-composed rather than materialized, so it runs again when
                // AddRange enumerates it. Disabled tiles are dropped after sorting but keep
                // ExistsOnDashboard true. Example: saved users=2, doors=1 and logs=1, with all
                // three enabled, gives doors, logs, users, since doors precedes logs in
                // dashboardTiles.
                dashboardTilesWithSortOrder = dashboardTilesWithSortOrder.OrderBy(x => x.SortOrder).Where(x => x.Enabled);

                
                // The dashboard group passes true as its fourth argument, while the other four
                // pass expanded: false.
                var dashboardTileGroup = new DashboardTileGroupViewModel(Core.Properties.Resources.ResourceManager.GetString("Dashboard", Core.Localization.TranslationSource.Instance.CurrentCulture), "dashboard", _dashboardTileReferenceProvider, true);
                var accessTileGroup = new DashboardTileGroupViewModel(Core.Properties.Resources.ResourceManager.GetString("DashboardAccess", Core.Localization.TranslationSource.Instance.CurrentCulture), "access", _dashboardTileReferenceProvider, expanded: false);
                var administrationTileGroup = new DashboardTileGroupViewModel(Core.Properties.Resources.ResourceManager.GetString("DashboardAdmin", Core.Localization.TranslationSource.Instance.CurrentCulture), "admin", _dashboardTileReferenceProvider, expanded: false);
                var reportingTileGroup = new DashboardTileGroupViewModel(Core.Properties.Resources.ResourceManager.GetString("DashboardReporting", Core.Localization.TranslationSource.Instance.CurrentCulture), "reporting", _dashboardTileReferenceProvider, expanded: false);
                var cloudTileGroup = new DashboardTileGroupViewModel(Core.Properties.Resources.ResourceManager.GetString("DashboardCloud", Core.Localization.TranslationSource.Instance.CurrentCulture), "cloud", _dashboardTileReferenceProvider, expanded: false);

                // Only the dashboard group is filtered by saved references and Enabled. The
                // category groups below receive fixed lists whether or not each tile is enabled,
                // and tile instances are shared, so one tile can sit both here and in its category
                // group.
                dashboardTileGroup.Tiles.AddRange(dashboardTilesWithSortOrder);

                var accessTiles = new List<DashboardTileViewModel> {
                    doorsTile,
                    doorGroupsTile,
                    usersTile,
                    userGroupsTile,
                    calendarTile,
                    timeSchedulesTile,
                    accessProfilesTile,
                    controllersTile,
                    credentialTile
                };
                accessTileGroup.Tiles.AddRange(accessTiles);

                var administrationTiles = new List<DashboardTileViewModel> {
                    operatorsTile,
                    operatorRolessTile,
                    mpdsTile,
                    systemSettingsTile,
                    firmwareTile,
                    systemSchedulesTile
                };
                // Organizations joins the administration group under the same flag that added it
                // to dashboardTiles.
                if (clientState.EnableOrganizations)
                {
                    administrationTiles.Add(organizationsTile);
                }
                administrationTileGroup.Tiles.AddRange(administrationTiles);

                var reportingTiles = new List<DashboardTileViewModel> {
                    logsTile
                };
                reportingTileGroup.Tiles.AddRange(reportingTiles);

                var cloudTiles = new List<DashboardTileViewModel> {
                    mobileCredentialtile,
                    notificationsTile,
                    cloudSettingsTile,
                    assistanceButtonsTile
                };
                cloudTileGroup.Tiles.AddRange(cloudTiles);

                // Returned in this order, which is what SelectedTabIndex indexes: 0 dashboard, 1
                // access, 2 admin, 3 reporting, 4 cloud.
                var tileGroups = new List<DashboardTileGroupViewModel>
            {
                dashboardTileGroup,
                accessTileGroup,
                administrationTileGroup,
                reportingTileGroup,
                cloudTileGroup
            };

                return tileGroups;
            }
        }

        /// <summary>
        /// Wraps Dispose(true) in an IDisposable from Rx's Disposable.Create, which runs its action
        /// only on the first Dispose call.
        /// </summary>
        IDisposable GetDisposable()
            => Disposable.Create(() => Dispose(true));

    }
    
}

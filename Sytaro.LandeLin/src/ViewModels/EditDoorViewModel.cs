/*
 * Backs the door edit screen: it builds child view models for one door, arranges them as tabs and
 * keeps them informed of whether the door can be reached through a bridge. The constructor wires
 * everything. Providers come from arguments or the Splat locator, child view models are created
 * and placed into tabs, and reactive pipelines re-run the bridge check whenever the door's id
 * changes and push each result to the general, advanced settings and logs children. A new door
 * with no lock type triggers a lock-type dialog, and cancelling it navigates back. Activation
 * recreates missing children and tabs and repeats the bridge check, while one composite disposable
 * holds the header, most children and most subscriptions until Dispose.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Sytaro.Security;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using Sytaro.Core.Localization;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditDoorViewModel : DisposableReactiveObject, IRoutableViewModel, IEditDoorViewModel, IActivatableViewModel
    {
        /// <summary>
        /// Owns the header, the general, logs and advanced settings children and most constructor
        /// subscriptions, so a single Dispose releases them together.
        /// </summary>
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        private Door _door;
        private IDoorProvider _doorProvider;
        private IVideoIntegrationProvider _videoIntegrationProvider;
        private ICustomDialogManager _dialogManager;
        private HeaderViewModel _header;
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        private TabReactiveObject _selectedItem;

        /// <summary>
        /// Holds the latest result of CheckBridgeSupport and reads as false until the first check
        /// has delivered a value.
        /// </summary>
        private readonly ObservableAsPropertyHelper<bool> _isBridgeAvailable;
        private bool _hasManagementPermissions = false;
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        /// <summary>
        /// Children shared between the tabs and the bridge propagation; logs and advanced settings
        /// stay null for a door whose DoorId is 0.
        /// </summary>
        private DoorStatusViewModel _currentDoorStatusVM;
        private IViewDoorLogsViewModel _currentViewDoorLogsViewModel;
        private EditDoorGeneralViewModel _currentEditDoorGeneralViewModel;
        private IEditDoorAdvancedSettingsViewModel _currentEditDoorAdvancedSettingsViewModel;
        private Task viEnabledTask;

        public Door Door
        {
            get => _door;
            set => this.RaiseAndSetIfChanged(ref _door, value);
        }

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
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

        /// <summary>
        /// Set once from the constructor argument and reused when activation has to rebuild child
        /// view models.
        /// </summary>
        protected bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        /// <summary>
        /// Shows the lock-type dialog and runs automatically for a new door whose lock type is
        /// Unassigned.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ShowNewDialogCommand { get; }

        public ReactiveCommand<Unit, bool> CheckBridgeSupport { get; }

        /// <summary>
        /// Read by the propagation pipeline; change notifications come from the helper fed by
        /// CheckBridgeSupport.
        /// </summary>
        public bool IsBridgeAvailable => _isBridgeAvailable.Value;

        public DoorStatusViewModel CurrentDoorStatusVM
        {
            get => _currentDoorStatusVM;
            set => this.RaiseAndSetIfChanged(ref _currentDoorStatusVM, value);
        }

        public IViewDoorLogsViewModel CurrentViewDoorLogsViewModel
        {
            get => _currentViewDoorLogsViewModel;
            set => this.RaiseAndSetIfChanged(ref _currentViewDoorLogsViewModel, value);
        }

        public EditDoorGeneralViewModel CurrentEditDoorGeneralViewModel
        {
            get => _currentEditDoorGeneralViewModel;
            set => this.RaiseAndSetIfChanged(ref _currentEditDoorGeneralViewModel, value);
        }

        public IEditDoorAdvancedSettingsViewModel CurrentEditDoorAdvancedSettingsViewModel
        {
            get => _currentEditDoorAdvancedSettingsViewModel;
            set => this.RaiseAndSetIfChanged(ref _currentEditDoorAdvancedSettingsViewModel, value);
        }

        ViewModelActivator IActivatableViewModel.Activator => _viewModelActivator;

        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// Route segment the ReactiveUI router uses for this view model in its navigation stack.
        /// </summary>
        public string UrlPathSegment => "editdoor";

        /// <summary>
        /// door must not be null, because its DoorId is read at once. selectedTabIndex indexes the
        /// tab order built below and must be in range, or the indexer throws; for a new door only
        /// index 0 exists.
        /// </summary>
        public EditDoorViewModel(IScreen screen, Door door, bool hasManagementPermissions
            , IDoorProvider doorProvider = null, IVideoIntegrationProvider videoIntegrationProvider = null, int selectedTabIndex = 0)
        {
            System.Console.WriteLine($"New EditDoorViewModel instance created for DoorID {door.DoorId}");
            HostScreen = screen;
            Door = door;

            
            // Injected providers take precedence and otherwise the Splat locator supplies them;
            // the dialog manager always comes from the locator.
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _videoIntegrationProvider = videoIntegrationProvider ?? Locator.Current.GetService<IVideoIntegrationProvider>();
            _dialogManager = Locator.Current.GetService<ICustomDialogManager>();

            Header = new HeaderViewModel(screen);
            // The back label is the DoorsBackText resource in the culture currently held by
            // TranslationSource.
            Header.BackText = Resources.ResourceManager.GetString("DoorsBackText", TranslationSource.Instance.CurrentCulture);

            HasManagementPermissions = hasManagementPermissions;

            _disposables.Add(Header);

            // The status view model is not added to _disposables and is released separately in
            // Dispose.
            CurrentDoorStatusVM = new DoorStatusViewModel(door.DoorId);
            CurrentEditDoorGeneralViewModel = new EditDoorGeneralViewModel(screen, door, hasManagementPermissions, _doorProvider);
            CurrentEditDoorGeneralViewModel.ParentViewModel = this;
            _disposables.Add(CurrentEditDoorGeneralViewModel);

            // A DoorId of 0 marks a door without a stored id, so logs and advanced settings are
            // not created here and stay null until an activation sees a non-zero id.
            if (door.DoorId != 0)
            {
                CurrentViewDoorLogsViewModel = new ViewDoorLogsViewModel(screen, door, false);
                _disposables.Add(CurrentViewDoorLogsViewModel);

                CurrentEditDoorAdvancedSettingsViewModel = new EditDoorAdvancedSettingsViewModel(screen, door, hasManagementPermissions, _doorProvider);
                _disposables.Add(CurrentEditDoorAdvancedSettingsViewModel);
            }

            ShowNewDialogCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                // The dialog result supplies lock type, organization and location, and a null
                // result means no choice was made.
                var selectedDoor = await _dialogManager.ShowDialogAsync(new SelectLockTypeDialogViewModel(HostScreen));
                if (selectedDoor == null)
                {
                    // Without a lock type the edit screen is left by navigating back on the host
                    // router.
                    await HostScreen.Router.NavigateBack.Execute(Unit.Default);
                }
                else
                {
                    // Once LockType holds a value other than Unassigned, the new-door trigger
                    // below no longer passes its filter, so the dialog is not shown again.
                    Door.LockType = selectedDoor.LockType;
                    Door.OrganizationGuid = selectedDoor.OrganizationGuid;
                    Door.LocationId = selectedDoor.LocationId;
                }
            }).DisposeWith(_disposables);

            ShowNewDialogCommand.Subscribe().DisposeWith(_disposables);

            // Only offline doors can use a bridge. Their id is looked up in the provider's list of
            // connectable online door ids, and any other door type yields false without a provider
            // call. Example: offline door 17 with returned ids {5, 17} gives true, and an online
            // door gives false. No canExecute is given, and results are delivered on the main
            // thread scheduler.
            CheckBridgeSupport = ReactiveCommand.CreateFromTask(async (_) =>
            {
                System.Console.WriteLine("CheckBridgeSupport called");
                bool isBridgeAvailable = false;

                if (Door.DoorType == DoorType.Offline)
                {
                    var connectedDoorIds = await _doorProvider.GetConnectableOnlineDoorIdsAsync();
                    isBridgeAvailable = connectedDoorIds.Contains(Door.DoorId);
                    System.Console.WriteLine($"Bridge support check result: {isBridgeAvailable}");
                }
                else
                {
                    System.Console.WriteLine("Door Type NOT Offline. Hiding bridge.");
                }

                return isBridgeAvailable;
            }, null, RxApp.MainThreadScheduler);

            // Each command result becomes the new IsBridgeAvailable value and raises its change
            // notification.
            _isBridgeAvailable = CheckBridgeSupport.ObserveOn(RxApp.MainThreadScheduler)
                .ToProperty(this, x => x.IsBridgeAvailable)
                .DisposeWith(_disposables);

            // WhenAnyValue emits the current DoorId on subscription, so the first bridge check
            // starts during construction and runs again whenever a changed id is notified.
            this.WhenAnyValue(x => x.Door.DoorId)
                .Select(a => Unit.Default)
                .InvokeCommand(CheckBridgeSupport)
                .DisposeWith(_disposables);

            // Skip(1) drops the value present when this subscription is made, so only later
            // results are pushed to the children. Each child is null-checked because logs and
            // advanced settings do not exist for a door with DoorId 0.
            this.WhenAnyValue(x => x.IsBridgeAvailable)
                .Skip(1)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(isAvailable =>
                {
                    if (isAvailable == false)
                    {
                        System.Console.WriteLine($"--FALSE???? IsBridgeAvailable to {isAvailable}");
                    }

                    if (CurrentEditDoorGeneralViewModel != null)
                    {
                        CurrentEditDoorGeneralViewModel.IsBridgeAvailable = isAvailable;
                    }
                    else
                    {
                        System.Console.WriteLine($"CurrentEditDoorGeneralViewModel is NULL!");
                    }

                    if (CurrentEditDoorAdvancedSettingsViewModel != null)
                    {
                        CurrentEditDoorAdvancedSettingsViewModel.IsBridgeAvailable = isAvailable;
                    }
                    else
                    {
                        System.Console.WriteLine($"CurrentEditDoorAdvancedSettingsViewModel is NULL!");
                    }

                    if (CurrentViewDoorLogsViewModel != null)
                    {
                        CurrentViewDoorLogsViewModel.IsBridgeAvailable = isAvailable;
                    }
                    else
                    {
                        System.Console.WriteLine($"CurrentViewDoorLogsViewModel is NULL!");
                    }

                    System.Console.WriteLine($"--Setting IsBridgeAvailable to {isAvailable}");
                })
                .DisposeWith(_disposables);

            //Set tab
            _tabItems = new CustomObservableCollection<TabReactiveObject>();
            // The general tab is always first, so index 0 is valid for every door.
            _tabItems.Add(CurrentEditDoorGeneralViewModel);

            //Pop lock type menu when a new door has no lock type assigned
            this.WhenAnyValue(x => x.Door.IsNew, y => y.Door.LockType,
                (x, y) => x && y == LockType.Unassigned)
                .Where(x => x)
                .Select(a => Unit.Default)
                .InvokeCommand(ShowNewDialogCommand)
                .DisposeWith(_disposables);

            // Existing doors get the remaining tabs in a fixed order: door groups, access
            // profiles, access audit, logs (only with the log-module read claim), advanced
            // settings and cameras. The claim shifts indices. With it, index 4 is logs and 5 is
            // advanced settings; without it, index 4 is advanced settings.
            if (!door.IsNew)
            {
                _tabItems.Add(new EditDoorDoorGroupsViewModel(screen, door, hasManagementPermissions));
                _tabItems.Add(new ViewDoorAccessProfilesViewModel(screen, door, _doorProvider));
                _tabItems.Add(new ViewDoorAccessAuditViewModel(screen, door, doorProvider: _doorProvider));

                bool hasLogModuleReadClaim = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.LogModuleRead.Type);

                if (hasLogModuleReadClaim)
                {
                    // The cast requires the logs child, typed here by its interface, to derive
                    // from TabReactiveObject.
                    _tabItems.Add((TabReactiveObject)CurrentViewDoorLogsViewModel);
                }

                _tabItems.Add((TabReactiveObject)CurrentEditDoorAdvancedSettingsViewModel);

                _tabItems.Add(new EditDoorViCamerasViewModel(screen, door, hasManagementPermissions: hasManagementPermissions, _videoIntegrationProvider));

                viEnabledTask = Task.Run(async () =>
                {
                    var isVideoIntegrationEnabled = await _videoIntegrationProvider.IsVideoIntegrationEnabledAsync();
                    if (isVideoIntegrationEnabled)
                    {
                    }
                });
            }

            // Picks the initial tab by its position in the order above.
            SelectedItem = _tabItems[selectedTabIndex];

            // Runs on each activation. Items disposed through d are released on deactivation,
            // while recreated children go into _disposables and live until Dispose.
            this.WhenActivated(d =>
            {
                System.Console.WriteLine("EditDoorViewModel - WhenActivated");
                if (CurrentEditDoorGeneralViewModel == null)
                {
                    System.Console.WriteLine("Recreating CurrentEditDoorGeneralViewModel");
                    CurrentEditDoorGeneralViewModel = new EditDoorGeneralViewModel(HostScreen, Door, HasManagementPermissions, _doorProvider);
                    CurrentEditDoorGeneralViewModel.ParentViewModel = this;
                    _disposables.Add(CurrentEditDoorGeneralViewModel);
                }

                // The DoorId checks mirror the constructor, so a door that has since received a
                // non-zero id gains these children here.
                if (CurrentViewDoorLogsViewModel == null && Door.DoorId != 0)
                {
                    System.Console.WriteLine("Recreating CurrentViewDoorLogsViewModel");
                    CurrentViewDoorLogsViewModel = new ViewDoorLogsViewModel(HostScreen, Door, false);
                    _disposables.Add(CurrentViewDoorLogsViewModel);
                }

                if (CurrentEditDoorAdvancedSettingsViewModel == null && Door.DoorId != 0)
                {
                    System.Console.WriteLine("Recreating CurrentEditDoorAdvancedSettingsViewModel");
                    CurrentEditDoorAdvancedSettingsViewModel = new EditDoorAdvancedSettingsViewModel(HostScreen, Door, HasManagementPermissions, _doorProvider);
                    _disposables.Add(CurrentEditDoorAdvancedSettingsViewModel);
                }

                // Each activation repeats the bridge check, and its subscription ends on
                // deactivation.
                CheckBridgeSupport.Execute().Subscribe().DisposeWith(d);

                // The tab list is rebuilt only when it is missing or empty, for example after
                // Dispose has set it to null. The rebuild follows the constructor's order but
                // selects the first tab rather than the requested index.
                if (_tabItems == null || _tabItems.Count == 0)
                {
                    System.Console.WriteLine("Recreating tab items for EditDoorViewModel");
                    _tabItems = new CustomObservableCollection<TabReactiveObject>();
                    _tabItems.Add(CurrentEditDoorGeneralViewModel);

                    if (!Door.IsNew)
                    {
                        _tabItems.Add(new EditDoorDoorGroupsViewModel(HostScreen, Door, HasManagementPermissions));
                        _tabItems.Add(new ViewDoorAccessProfilesViewModel(HostScreen, Door, _doorProvider));
                        _tabItems.Add(new ViewDoorAccessAuditViewModel(HostScreen, Door, doorProvider: _doorProvider));

                        bool hasLogModuleReadClaim = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.LogModuleRead.Type);

                        if (hasLogModuleReadClaim)
                        {
                            _tabItems.Add((TabReactiveObject)CurrentViewDoorLogsViewModel);
                        }

                        _tabItems.Add((TabReactiveObject)CurrentEditDoorAdvancedSettingsViewModel);
                        _tabItems.Add(new EditDoorViCamerasViewModel(HostScreen, Door, hasManagementPermissions: HasManagementPermissions, _videoIntegrationProvider));
                    }

                    if (_tabItems.Count > 0)
                    {
                        SelectedItem = _tabItems[0];
                    }
                }
            });
        }

        /// <summary>
        /// Clears the tab list and selection first, then disposes the composite, which releases the
        /// header, the children added to it and the subscriptions. The status view model was never
        /// added there, so it is disposed directly.
        /// </summary>
        public void Dispose()
        {
            System.Console.WriteLine("EditDoorViewModel Disposed");
            _tabItems = null;
            viEnabledTask = null;
            SelectedItem = null;
            _disposables.Dispose();
            CurrentDoorStatusVM?.Dispose();
            CurrentEditDoorGeneralViewModel?.Dispose();
            CurrentViewDoorLogsViewModel?.Dispose();
            CurrentViewDoorLogsViewModel?.Dispose();
        }
    }
}

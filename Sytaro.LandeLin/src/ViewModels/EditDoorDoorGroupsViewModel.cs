/*
 * A view model for editing which door groups a single door belongs to. The provider's list of all
 * groups is sorted by name and bound to DoorGroups, and a local cache keyed by DoorGroupId holds
 * the door's assigned groups and feeds AssignedDoorGroups. Once DoorId is non-zero,
 * LoadAssignedDoorGroups fills that cache. The add and create commands write through the provider
 * and then reload it, while remove deletes through the provider and then drops the entry locally.
 * Editing commands depend on HasManagementPermissions, and results and errors go to the shell's
 * status text and the log.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using DynamicData.Binding;
using MahApps.Metro.IconPacks;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System.Collections.ObjectModel;
using DynamicData;
using DynamicData.Aggregation;
using Sytaro.Core.UI;
using Sytaro.Core.Properties;
using Sytaro.Core.Localization;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Edit Door DoorGroups View Model
    /// </summary>
    public class EditDoorDoorGroupsViewModel :
        TabReactiveObject,
        IRoutableViewModel, IEnableLogger, IEditDoorDoorGroupsViewModel, IActivatableViewModel
    {
        IDoorGroupProvider _doorGroupProvider;
        /// <summary>
        /// Resolved from the Splat locator when the instance is created, before the constructor
        /// body runs; all status messages are written to it.
        /// </summary>
        ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
        int _doorId;
        IEditDoorViewModel _parentViewModel;
        bool _hasManagementPermissions = false;

        /// <summary>
        /// Both readonly collections are assigned through Bind(out ...) in the constructor, which
        /// is the only place a readonly field can receive them.
        /// </summary>
        readonly ReadOnlyObservableCollection<DoorGroup> _doorGroups;
        readonly ReadOnlyObservableCollection<DoorGroup> _assignedDoorGroups;

        /// <summary>
        /// The selection and the typed text together choose the command: an existing group (id &gt;
        /// 0) enables AddDoorToDoorGroup, while no selection or id 0 with non-empty text enables
        /// CreateNewDoorGroup.
        /// </summary>
        DoorGroup _selectedDoorGroupInput;
        string _selectedDoorGroupInputText;

        /// <summary>
        /// The set DoorId is used to load the door's door groups.
        /// </summary>
        public int DoorId
        {
            get
            {
                return _doorId;
            }

            set
            {
                // RaiseAndSetIfChanged notifies only on a real change, so assigning the same id
                // again does not trigger another load.
                this.RaiseAndSetIfChanged(ref _doorId, value);
            }
        }

        /// <summary>
        /// The parent view model
        /// </summary>
        public IEditDoorViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel;
            }

            set
            {
                this.RaiseAndSetIfChanged(ref _parentViewModel, value);
            }
        }

        /// <summary>
        /// List of Door Groups available for selection
        /// </summary>
        public ReadOnlyObservableCollection<DoorGroup> DoorGroups => _doorGroups;

        /// <summary>
        /// List of Door Groups the door has been assigned to
        /// </summary>
        public ReadOnlyObservableCollection<DoorGroup> AssignedDoorGroups => _assignedDoorGroups;

        /// <summary>
        /// Selected Door Group
        /// </summary>
        public DoorGroup SelectedDoorGroupInput
        {
            get => _selectedDoorGroupInput;
            set => this.RaiseAndSetIfChanged(ref _selectedDoorGroupInput, value);
        }

        /// <summary>
        /// Text entered in the Door Group Combobox
        /// </summary>
        public string SelectedDoorGroupInputText
        {
            get { return _selectedDoorGroupInputText; }
            set { this.RaiseAndSetIfChanged(ref _selectedDoorGroupInputText, value); }
        }

        /// <summary>
        /// Loads the current door's Door Groups
        /// </summary>
        public ReactiveCommand<Unit, Unit> LoadAssignedDoorGroups { get; private set; }

        /// <summary>
        /// User has management permissions
        /// </summary>
        protected bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            // Changes are observed by the can-execute streams, so toggling this re-evaluates add,
            // create and remove availability.
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        /// <summary>
        /// Add a Door to a Door Group
        /// </summary>
        public ReactiveCommand<DoorGroup, Unit> AddDoorToDoorGroup { get; private set; }

        /// <summary>
        /// Creates a new door group and assigns the door to it.
        /// </summary>
        public ReactiveCommand<string, Unit> CreateNewDoorGroup { get; private set; }

        /// <summary>
        /// Removes a Door Group From the Door
        /// </summary>
        public ReactiveCommand<DoorGroup, Unit> RemoveDoorGroupFromDoor { get; private set; }

        /// <summary>
        /// Navigates to the selected door group
        /// </summary>
        public ReactiveCommand<DoorGroup, Unit> NavigateToDoorGroupCommand { get; private set; }
        
        /// <summary>
        /// Door Group View Model Constructor
        /// </summary>
        public EditDoorDoorGroupsViewModel(
            IScreen screen,
            Door door,
            bool hasManagementPermissions,
            IDoorGroupProvider doorGroupProvider = null)
        {
            HostScreen = screen;
            // An explicitly passed provider takes precedence; otherwise the locator's registration
            // is used.
            _doorGroupProvider = doorGroupProvider ?? Locator.Current.GetService<IDoorGroupProvider>();

            DoorId = door.DoorId;
            HasManagementPermissions = hasManagementPermissions;

            // The title is looked up in the current UI culture, and the breadcrumbs are the door's
            // name followed by that title.
            _title = Resources.ResourceManager.GetString("DoorGroups", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>(2) { door.Name, _title };

            // Setup DoorGroup Cache and reactive bindings
            _doorGroupProvider.All.Connect()
                .Sort(
                    SortExpressionComparer<DoorGroup>.Ascending(t => t.DoorGroupName ?? ""),
                    SortOptimisations.None,
                    100)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _doorGroups, 25)
                .DisposeMany()
                .Subscribe();

            // Setup Assigned DoorGroup Cache and reactive bindings
            var assignedDoorGroupCache = new SourceCache<DoorGroup, int>(doorGroup => doorGroup.DoorGroupId);

            // Loading only calls AddOrUpdate, so an entry leaves this cache only through
            // RemoveDoorGroupFromDoor. Groups with a null name sort as an empty string, ahead of
            // all others, and changes larger than the bind threshold of 25 arrive as a reset
            // instead of individual notifications.
            assignedDoorGroupCache.Connect()
                .Sort(
                    SortExpressionComparer<DoorGroup>.Ascending(t => t.DoorGroupName ?? ""),
                    SortOptimisations.None,
                    100)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _assignedDoorGroups, 25)
                .DisposeMany()
                .Subscribe();

            // Load Door's assigned Door Groups
            LoadAssignedDoorGroups = ReactiveCommand.CreateFromTask(async _ =>
            {
                // DoorId is read when the command runs, not when it was created.
                var doorGroups = await _doorGroupProvider.GetAssignedDoorGroupsAsync(DoorId);
                assignedDoorGroupCache.AddOrUpdate(doorGroups);
            });

            // Runs after each successful load.
            LoadAssignedDoorGroups.Subscribe(a => { this.Log().Debug("Loaded AssignedDoorGroups"); });

            // Subscribing to ThrownExceptions keeps a failed load from reaching ReactiveUI's
            // default exception handler; the user sees a localized status message.
            LoadAssignedDoorGroups.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not load doors");
                this.Log().DebugException("Could not load doors", ex);
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("DoorGroupsErrorAddingDoor", TranslationSource.Instance.CurrentCulture);
            });

            // WhenAnyValue emits the current value on subscription, so the load starts during
            // construction when door.DoorId is non-zero. InvokeCommand honours CanExecute, so a
            // DoorId change while a load is still running is skipped.
            this.WhenAnyValue(x => x.DoorId).Where(x => x != 0).Select(a => Unit.Default).InvokeCommand(this, x => x.LoadAssignedDoorGroups);

            // Example: with permissions, selecting a group with id 7 enables the command, while
            // the placeholder with id -1 or a typed entry with id 0 keeps it disabled.
            var canAddDoorToDoorGroup = this.WhenAnyValue(x => x.SelectedDoorGroupInput, x => x.HasManagementPermissions, (x, p) => p && x != null && x.DoorGroupId > 0);

            AddDoorToDoorGroup = ReactiveCommand.CreateFromTask(async (DoorGroup selectedDoorGroup) =>
            {
                // The command parameter is checked again because it may differ from
                // SelectedDoorGroupInput.
                if (selectedDoorGroup != null && selectedDoorGroup.DoorGroupId > 0)
                {
                    // Save to the database
                    await _doorGroupProvider.AddDoorGroupToDoorAsync(selectedDoorGroup.DoorGroupId, DoorId);
                    // The reload is awaited so that the success handler runs only after
                    // AssignedDoorGroups already contains the new group.
                    await LoadAssignedDoorGroups.Execute().GetAwaiter();
                }
            }, canAddDoorToDoorGroup);

            AddDoorToDoorGroup.Subscribe(result =>
            {
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("DoorGroupAdded", TranslationSource.Instance.CurrentCulture);
                this.Log().Info("Door Group added to Door");
            });

            AddDoorToDoorGroup.ThrownExceptions.Subscribe(ex =>
            {
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("DoorGroupsErrorAddingDoor", TranslationSource.Instance.CurrentCulture);
                this.Log().Error("Error Adding Door");
                this.Log().DebugException("Could not load doors", ex);
            });

            // Example: typing "Lobby" with nothing selected gives s null and t "Lobby", so the
            // command is enabled. Whitespace-only text passes this check but is rejected inside
            // the command.
            var canCreateNewDoorGroup = this.WhenAnyValue(vm => vm.SelectedDoorGroupInput, vm => vm.SelectedDoorGroupInputText, vm => vm.HasManagementPermissions,
                (s, t, p) => p && (s == null || s.DoorGroupId == 0) && !string.IsNullOrEmpty(t));

            CreateNewDoorGroup = ReactiveCommand.CreateFromTask(async (string newDoorGroupName) =>
            {
                // The exception goes to ThrownExceptions, which only logs it.
                if (string.IsNullOrWhiteSpace(newDoorGroupName))
                    throw new Exception("DoorGroup.Name can't be empty");

                // Order matters: save first, then reload the door's assigned groups, then refresh
                // the provider so the newly created group also appears in DoorGroups.
                await _doorGroupProvider.AddDoorToNewDoorGroupAsync(DoorId, newDoorGroupName);
                await LoadAssignedDoorGroups.Execute();
                await _doorGroupProvider.RefreshAsync();
            }, canCreateNewDoorGroup);

            CreateNewDoorGroup.Subscribe(a =>
            {                
                // Selecting a placeholder with DoorGroupId -1 resets the combobox and disables
                // both add and create until the user picks or types again.
                var newDoorGroup = new DoorGroup() { DoorGroupName = Resources.ResourceManager.GetString("DoorGroupsSelectDoorGroup", TranslationSource.Instance.CurrentCulture), DoorGroupId = -1 };
                SelectedDoorGroupInput = newDoorGroup;
                _shellViewModel.StatusUpdate = Resources.ResourceManager.GetString("DoorGroupsNewDoorGroup", TranslationSource.Instance.CurrentCulture);
                this.Log().Info("Create New DoorGroup from Door completed");
            });            

            CreateNewDoorGroup.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not load doors");
                this.Log().DebugException("Could not load doors", ex);
            });

            // Removal depends only on permissions; the parameter itself is not checked before use.
            var canRemoveDoorGroupFromDoor = this.WhenAnyValue(p => p.HasManagementPermissions);

            RemoveDoorGroupFromDoor = ReactiveCommand.CreateFromTask(async (DoorGroup selectedDoorGroup) =>
            {
                // The provider call comes first, so if it throws, the local cache and the
                // displayed list stay unchanged.
                await _doorGroupProvider.RemoveDoorGroupFromDoorAsync(selectedDoorGroup.DoorGroupId, DoorId);
                assignedDoorGroupCache.Remove(selectedDoorGroup.DoorGroupId);
                // Returning Unit makes the command's output type match ReactiveCommand<DoorGroup,
                // Unit>.
                return Unit.Default;
            }, canRemoveDoorGroupFromDoor);

            RemoveDoorGroupFromDoor.Subscribe(a => { this.Log().Info("Door Group removed from Door"); });

            RemoveDoorGroupFromDoor.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error removing door group from door", ex));

            // No can-execute is given, so navigation works without management permissions; the
            // permission flag is passed on to the target view model instead.
            NavigateToDoorGroupCommand = ReactiveCommand.CreateFromTask(async (DoorGroup selectedDoorGroup) =>
            {
                if (selectedDoorGroup != null && selectedDoorGroup.DoorGroupId > 0)
                {
                    // The group is resolved from the provider's cache by id. If it is not found
                    // there, the command completes without navigating.
                    var doorGroup = _doorGroupProvider.GetDoorGroup(selectedDoorGroup.DoorGroupId);
                    if (doorGroup != null)
                        await HostScreen.Router.Navigate.Execute(new EditDoorGroupViewModel(HostScreen, doorGroup, HasManagementPermissions, _doorGroupProvider));
                }
            });

            // Navigation failures are only logged.
            NavigateToDoorGroupCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error navigating to door group", ex));
        }

        /// <summary>
        /// The IScreen that hosts this ViewModel in a RoutingState.
        /// </summary>
        public IScreen HostScreen { get; protected set; }

        /// <summary>
        /// A unique string representing this ViewModel instance-not type.
        /// </summary>
        public string UrlPathSegment
        {
            get
            {
                // A constant, so every instance reports the same segment.
                return "editdoordoorgroups";
            }
        }

        /// <summary>
        /// The activator of this ViewModel
        /// </summary>
        public ViewModelActivator Activator
        {
            get
            {
                return _viewModelActivator;
            }
        }

        /// <summary>
        /// Created once per instance and exposed through Activator for ReactiveUI's activation
        /// handling.
        /// </summary>
        readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
    }
}

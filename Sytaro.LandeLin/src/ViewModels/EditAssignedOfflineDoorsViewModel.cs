using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData.Binding;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using CoreResources = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The controller's tab of offline doors: the doors assigned to it and the other offline doors,
    /// with the signal strength the controller hears each with. Assigning and removing change the
    /// tab only; saving sends the assignment, and leaving with unsaved changes asks first.
    /// </summary>
    public class EditAssignedOfflineDoorsViewModel : TabReactiveObject, IEditAssignedOfflineDoorsViewModel
    {
        private readonly IControllerProvider _controllerProvider;
        private readonly IDoorProvider _doorProvider;
        private readonly Interaction<string, bool> _saveConfirmation = new Interaction<string, bool>();
        private readonly Interaction<string, bool> _errorMessage = new Interaction<string, bool>();
        private readonly Interaction<string, bool> _reassignConfirmation = new Interaction<string, bool>();
        private readonly Interaction<Unit, OfflineDoorUnsavedChangesAction> _unsavedChangesConfirmation = new Interaction<Unit, OfflineDoorUnsavedChangesAction>();
        private readonly ObservableAsPropertyHelper<bool> _canRefreshDoors;
        private List<OfflineDoorRssiInfo> _otherOfflineDoors = new List<OfflineDoorRssiInfo>();
        private IEditControllerViewModel _parentViewModel;
        private IEnumerable<int> _offlineDoorIds = new List<int>();
        private bool _hideOutOfRangeDoors;
        private bool _hasUnsavedChanges;
        private bool _isScanningDoors;
        private string _scanStatusMessage;

        public EditAssignedOfflineDoorsViewModel(IScreen screen, Controller controller, IControllerProvider controllerProvider = null, IDoorProvider doorProvider = null)
        {
            HostScreen = screen;
            Controller = controller;
            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.ControllerModuleManage.Type);

            _title = CoreResources.ResourceManager.GetString("OfflineDoors", TranslationSource.Instance.CurrentCulture) ?? "Offline Doors";
            Breadcrumbs = new List<string> { controller.Name, _title };

            LoadOfflineDoorAssignments = ReactiveCommand.CreateFromTask(LoadAsync);
            LoadOfflineDoorAssignments.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error loading the offline doors of the controller", ex));

            var canManage = this.WhenAnyValue(x => x.HasManagementPermissions);
            AssignDoorCommand = ReactiveCommand.Create((OfflineDoorRssiInfo door) =>
            {
                _otherOfflineDoors.Remove(door);
                AssignedOfflineDoors.Add(door);
                ShowOtherOfflineDoors();
                ChangeAssignment();
            }, canManage);

            RemoveDoorCommand = ReactiveCommand.Create((OfflineDoorRssiInfo door) =>
            {
                AssignedOfflineDoors.Remove(door);
                _otherOfflineDoors.Add(door);
                ShowOtherOfflineDoors();
                ChangeAssignment();
            }, canManage);

            SaveCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var result = await _controllerProvider.SaveControllerAsync(Controller, OfflineDoorIds.ToList(), DoorType.Offline);
                if (result.SavedObject != null)
                {
                    HasUnsavedChanges = false;
                }
                return result;
            }, canManage);
            SaveCommand.Subscribe(async result =>
            {
                if (result.SavedObject != null)
                {
                    await _saveConfirmation.Handle(CoreResources.ResourceManager.GetString("ControllerSaved", TranslationSource.Instance.CurrentCulture));
                }
            });
            SaveCommand.ThrownExceptions.Subscribe(async ex =>
            {
                this.Log().ErrorException("Error saving the offline doors of the controller", ex);
                await _errorMessage.Handle(ex.Message);
            });

            _canRefreshDoors = this.WhenAnyValue(x => x.IsScanningDoors, scanning => !scanning)
                .ToProperty(this, x => x.CanRefreshDoors);

            // Asks the controller for a new Bluetooth scan, then reads what it hears.
            RefreshDoorsCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                IsScanningDoors = true;
                ScanStatusMessage = CoreResources.ResourceManager.GetString("ScanningDoors", TranslationSource.Instance.CurrentCulture) ?? "Scanning...";
                try
                {
                    if (Controller.ControllerGuid.HasValue)
                    {
                        await _controllerProvider.RefreshBleScanListAsync(Controller.ControllerGuid.Value);
                    }
                    await LoadAsync();
                    ScanStatusMessage = string.Empty;
                }
                finally
                {
                    IsScanningDoors = false;
                }
            }, this.WhenAnyValue(x => x.CanRefreshDoors));
            RefreshDoorsCommand.ThrownExceptions.Subscribe(ex => this.Log().ErrorException("Error scanning for offline doors", ex));

            this.WhenAnyValue(x => x.HideOutOfRangeDoors).Subscribe(_ => ShowOtherOfflineDoors());

            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper { Content = CoreResources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture), Command = SaveCommand }
            };

            // Only a saved controller has doors.
            if (!controller.IsNew)
            {
                LoadOfflineDoorAssignments.Execute().Subscribe();
            }
        }

        /// <summary>
        /// The offline doors, as assigned to the controller on the server, with what the controller
        /// hears of each.
        /// </summary>
        private async Task LoadAsync()
        {
            var assignedDoors = (await _controllerProvider.GetAssignedDoorsAsync(Controller.ControllerId, DoorType.Offline)) ?? Enumerable.Empty<Door>();
            var offlineDoors = (await _doorProvider.GetDoorsByDoorTypeAsKeyValuePairAsync(DoorType.Offline)) ?? Enumerable.Empty<SimpleKeyValueWithOrganization>();
            var heard = ((await _doorProvider.GetOfflineDoorRssiForControllerAsync(Controller.ControllerId)) ?? Enumerable.Empty<OfflineDoorRssiInfo>())
                .GroupBy(x => x.DoorId).ToDictionary(x => x.Key, x => x.First());

            OfflineDoorRssiInfo Info(int doorId, string name) =>
                heard.TryGetValue(doorId, out var info) ? info : new OfflineDoorRssiInfo { DoorId = doorId, DoorName = name };

            var assignedIds = assignedDoors.Select(x => x.DoorId).ToList();
            var assigned = assignedDoors.Select(x => Info(x.DoorId, x.Name)).ToList();
            _otherOfflineDoors = offlineDoors.Where(x => !assignedIds.Contains(x.Key)).Select(x => Info(x.Key, x.Value)).ToList();

            AssignedOfflineDoors.Load(assigned);
            ShowOtherOfflineDoors();
            OfflineDoorIds = assignedIds;
            HasUnsavedChanges = false;
        }

        private void ShowOtherOfflineDoors()
        {
            AvailableOfflineDoors.Load(_otherOfflineDoors
                .Where(x => !HideOutOfRangeDoors || x.RssiPercentage.HasValue)
                .OrderBy(x => x.DoorName));
        }

        private void ChangeAssignment()
        {
            OfflineDoorIds = AssignedOfflineDoors.Select(x => x.DoorId).ToList();
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// True when the tab may be left: nothing is unsaved, or the operator saved or discarded it.
        /// </summary>
        public async Task<bool> HandleUnsavedChangesBeforeLeaveAsync()
        {
            if (!HasUnsavedChanges)
            {
                return true;
            }

            var action = await _unsavedChangesConfirmation.Handle(Unit.Default);
            switch (action)
            {
                case OfflineDoorUnsavedChangesAction.Save:
                    var result = await SaveCommand.Execute();
                    return result.SavedObject != null;
                case OfflineDoorUnsavedChangesAction.Revert:
                    await LoadOfflineDoorAssignments.Execute();
                    return true;
                default:
                    return false;
            }
        }

        public Controller Controller { get; }

        public IEditControllerViewModel ParentViewModel
        {
            get => _parentViewModel;
            set => this.RaiseAndSetIfChanged(ref _parentViewModel, value);
        }

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        public ReactiveCommand<Unit, Unit> LoadOfflineDoorAssignments { get; }
        public ReactiveCommand<OfflineDoorRssiInfo, Unit> AssignDoorCommand { get; }
        public ReactiveCommand<OfflineDoorRssiInfo, Unit> RemoveDoorCommand { get; }
        public ReactiveCommand<Unit, Unit> RefreshDoorsCommand { get; }

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;
        public Interaction<string, bool> ErrorMessage => _errorMessage;
        public Interaction<string, bool> ReassignConfirmation => _reassignConfirmation;
        public Interaction<Unit, OfflineDoorUnsavedChangesAction> UnsavedChangesConfirmation => _unsavedChangesConfirmation;

        public IEnumerable<int> OfflineDoorIds
        {
            get => _offlineDoorIds;
            set => this.RaiseAndSetIfChanged(ref _offlineDoorIds, value);
        }

        public ObservableCollectionExtended<OfflineDoorRssiInfo> AssignedOfflineDoors { get; } = new ObservableCollectionExtended<OfflineDoorRssiInfo>();

        public ObservableCollectionExtended<OfflineDoorRssiInfo> AvailableOfflineDoors { get; } = new ObservableCollectionExtended<OfflineDoorRssiInfo>();

        public bool HideOutOfRangeDoors
        {
            get => _hideOutOfRangeDoors;
            set => this.RaiseAndSetIfChanged(ref _hideOutOfRangeDoors, value);
        }

        public bool HasUnsavedChanges
        {
            get => _hasUnsavedChanges;
            private set => this.RaiseAndSetIfChanged(ref _hasUnsavedChanges, value);
        }

        public bool IsScanningDoors
        {
            get => _isScanningDoors;
            set => this.RaiseAndSetIfChanged(ref _isScanningDoors, value);
        }

        public bool CanRefreshDoors => _canRefreshDoors.Value;

        public string ScanStatusMessage
        {
            get => _scanStatusMessage;
            set => this.RaiseAndSetIfChanged(ref _scanStatusMessage, value);
        }

        public bool HasManagementPermissions { get; }

        public string UrlPathSegment => "editassignedofflinedoors";
    }
}

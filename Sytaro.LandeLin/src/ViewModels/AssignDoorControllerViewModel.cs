/*
 * Drives a dialog that picks a controller for a door and returns it. Each load clears Controllers
 * and refills it with ControllerSuggestion rows from one of two sources. For online doors the
 * source is the controller ids the door provider reports as still free. For other doors it is the
 * controllers the door provider found near the door's Bluetooth address, strongest signal first.
 * Either source is joined to the full server controller list to get names, and View All replaces
 * the rows with every controller. OK fetches the full Controller for the chosen row and closes
 * with it, while Cancel closes with null.
 */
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
using Sytaro.Core.Helpers;
using Controller = Sytaro.Client.Entities.Controller;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels
{
	/// <summary>
	/// One row in the dialog's list; RssiPercentage stays 0 for rows from the online or full list,
	/// so only BLE scan rows show a signal.
	/// </summary>
	public class ControllerSuggestion : ReactiveObject
	{
		public int ControllerId { get; set; }
		public string Name { get; set; }
		public int RssiPercentage { get; set; }
		/// <summary>
		/// Blank for zero or below, so rows without scan data show no signal; a value of 72 gives
		/// "72%".
		/// </summary>
		public string RssiDisplay => RssiPercentage > 0 ? $"{RssiPercentage}%" : "";
	}

    /// <summary>
    /// The generic argument is the dialog's result type: OK hands a Controller, or null, to Close,
    /// and Cancel hands null.
    /// </summary>
    public class AssignDoorControllerViewModel : CustomDialogViewModel<Controller>
    {
        private readonly IDoorProvider _doorProvider;
        private readonly IControllerProvider _controllerProvider;

        private ControllerSuggestion _selectedController;
        private bool _isLoading;
        private string _statusMessage;
        private bool _isViewAll;

        public int DoorId { get; }
        public string DoorName { get; }
        public string BluetoothAddress { get; }
        public DoorType DoorType { get; }
        public bool IsOnlineDoor => DoorType == DoorType.Online;

        /// <summary>
        /// Filled by both load commands and by LoadAllControllersAsync; each command clears it
        /// first, so rows from an earlier load never mix with a new one.
        /// </summary>
        public ObservableCollectionExtended<ControllerSuggestion> Controllers { get; }

        public ControllerSuggestion SelectedController
        {
            get => _selectedController;
            set => this.RaiseAndSetIfChanged(ref _selectedController, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => this.RaiseAndSetIfChanged(ref _isLoading, value);
        }

        public string StatusMessage
        {
            get => _statusMessage;
            set => this.RaiseAndSetIfChanged(ref _statusMessage, value);
        }

        /// <summary>
        /// True while the list holds every controller and false after a suggestion list was shown;
        /// the early returns for an empty suggestion result leave it as it was.
        /// </summary>
        public bool IsViewAll
        {
            get => _isViewAll;
            set => this.RaiseAndSetIfChanged(ref _isViewAll, value);
        }

        public ReactiveCommand<Unit, Unit> LoadSuggestedControllersCommand { get; }
        public ReactiveCommand<Unit, Unit> ViewAllControllersCommand { get; }
        public ReactiveCommand<Unit, Unit> OkCommand { get; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; }

        public AssignDoorControllerViewModel(IScreen hostScreen, 
            int doorId,
            string doorName, 
            string bluetoothAddress,
            DoorType doorType,
            IDoorProvider doorProvider,
            IControllerProvider controllerProvider)
        {
            DoorId = doorId;
            DoorName = doorName;
            BluetoothAddress = bluetoothAddress;
            DoorType = doorType;
            _doorProvider = doorProvider;
            _controllerProvider = controllerProvider;
            Controllers = new ObservableCollectionExtended<ControllerSuggestion>();

            // OK stays disabled until a row is selected.
            var canSubmit = this.WhenAnyValue(vm => vm.SelectedController)
                .Select(sc => sc != null);

            // Every branch resets IsLoading itself before it returns; a thrown exception resets it
            // in the ThrownExceptions handler below.
            LoadSuggestedControllersCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                // Status and list are cleared before the first await, so the view shows an empty
                // list and the busy flag while the server calls run.
                this.IsLoading = true;
                this.StatusMessage = string.Empty;
                this.Controllers.Clear();

                if (IsOnlineDoor)
                {
                    // Get controllers still available for online doors
                    var availableControllerIds = (await _doorProvider.GetAvailableControllersForOnlineDoorAsync())?.ToList()
                                                 ?? new List<int>();

                    // A null or empty id list ends here without asking the server for controller
                    // names, and IsViewAll keeps its previous value.
                    if (availableControllerIds.Count == 0)
                    {
                        this.StatusMessage = "No available controllers found. All controllers are assigned to online doors.";
                        IsLoading = false;
                        return;
                    }

                    // Get full controller list from server to look up names
                    var allControllersFromServer = await _controllerProvider.GetControllerListAsync();
                    // Keyed by ControllerId; ToDictionary throws if the server list repeats an id,
                    // and that exception ends the command in the ThrownExceptions handler below.
                    var controllerLookup = (allControllersFromServer ?? Enumerable.Empty<Controller>())
                        .ToDictionary(c => c.ControllerId);

                    // Map and sort by name
                    var suggestions = availableControllerIds
                        .Where(id => controllerLookup.ContainsKey(id))
                        .Select(id => new ControllerSuggestion
                        {
                            ControllerId = id,
                            Name = controllerLookup[id].Name,
                            RssiPercentage = 0
                        })
                        .OrderBy(s => s.Name);

                    // Ids with no matching controller in the server list were filtered out, so the
                    // count shown can be lower than the number of free ids; for example, free ids
                    // 4, 7 and 9 with no controller 9 give two rows.
                    foreach (var suggestion in suggestions)
                    {
                        Controllers.Add(suggestion);
                    }
                    
                    this.StatusMessage = $"Showing {Controllers.Count} available controller(s).";
                    IsViewAll = false;
                    IsLoading = false;
                }
                else
                {
                    // Offline door - get nearby controllers via BLE
                    // Check if BLE address is available
                    if (string.IsNullOrWhiteSpace(BluetoothAddress))
                    {
                        // Without a Bluetooth address there is nothing to scan by, so the full
                        // list is loaded instead; a failure in that load goes to this command's
                        // ThrownExceptions handler.
                        this.StatusMessage = "No BLE address available for this door. Showing all controllers.";
                        await LoadAllControllersAsync();
                        IsViewAll = true;
                        IsLoading = false;
                        return;
                    }

                    // Get nearby controllers from server
                    var scanInfos = (await _doorProvider.GetNearbyControllersByBleAddressAsync(BluetoothAddress))?.ToList()
                                    ?? new List<ControllerBleScanInfo>();
                    
                    // No scan hits leaves the list empty and points the user at View All rather
                    // than loading every controller automatically.
                    if (scanInfos.Count == 0)
                    {
                        this.StatusMessage = "No nearby controllers found for this lock. Use View All to see all controllers.";
                        IsLoading = false;
                        return;
                    }
                    
                    // Get full controller list from server to look up names
                    var allControllersFromServer = await _controllerProvider.GetControllerListAsync();
                    var controllerLookup = (allControllersFromServer ?? Enumerable.Empty<Controller>())
                        .ToDictionary(c => c.ControllerId);
                    
                    // Map and sort by signal strength
                    var suggestions = scanInfos
                        .Where(s => controllerLookup.ContainsKey(s.ControllerId))
                        .OrderByDescending(s => s.RssiPercentage)
                        .Select(s => new ControllerSuggestion
                        {
                            ControllerId = s.ControllerId,
                            Name = controllerLookup[s.ControllerId].Name,
                            RssiPercentage = s.RssiPercentage
                        });
                    
                    // Ordering ran on the scan's RssiPercentage before the projection, so hits at
                    // 80, 45 and 12 appear in that order; hits whose controller id is unknown to
                    // the server list were skipped.
                    foreach (var suggestion in suggestions)
                    {
                        Controllers.Add(suggestion);
                    }
                    
                    this.StatusMessage = $"Showing {Controllers.Count} nearby controller(s).";
                    IsViewAll = false;
                    IsLoading = false;
                }
            });

            // Subscribing to ThrownExceptions keeps a failed load from reaching ReactiveUI's
            // default exception handler, and it clears the busy flag the command set.
            LoadSuggestedControllersCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.StatusMessage = "Failed to load controllers. Use View All to see all controllers.";
                IsLoading = false;
            });

            // Shows the full list whatever the door type; the status text counts the rows actually
            // added.
            ViewAllControllersCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.IsLoading = true;
                this.StatusMessage = string.Empty;
                this.Controllers.Clear();

                await LoadAllControllersAsync();
                
                this.StatusMessage = $"Showing all {Controllers.Count} controller(s).";
                IsViewAll = true;
                IsLoading = false;
            });

            ViewAllControllersCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.StatusMessage = "Failed to load controllers.";
                IsLoading = false;
            });

            // A row holds only an id and a name, so the full Controller is fetched by id before
            // closing; whatever GetControllerAsync returns, null included, is handed to Close.
            OkCommand = ReactiveCommand.CreateFromTask<Unit, Unit>(
                async _ =>
                {
                    Controller selectedController = null;
                    if (SelectedController != null)
                    {
                        selectedController = await _controllerProvider.GetControllerAsync(SelectedController.ControllerId);
                    }
                    Close(selectedController);
                    return Unit.Default;
                }, canSubmit);

            // Closes with null, the same result OK gives when no row is selected.
            CancelCommand = ReactiveCommand.Create(() => { Close(null); });
        }

		/// <summary>
		/// Appends without clearing, so callers must clear Controllers first. Rows are sorted by
		/// name, a null server list adds nothing, and RssiPercentage stays 0, so no signal text
		/// shows.
		/// </summary>
		private async Task LoadAllControllersAsync()
		{
            // Get all controllers from server
            var allControllersFromServer = await _controllerProvider.GetControllerListAsync();
            var allControllers = (allControllersFromServer ?? Enumerable.Empty<Controller>())
                .OrderBy(c => c.Name)
                .ToList();
            
            // Map to suggestions with 0 signal strength
            foreach (var c in allControllers)
            {
                Controllers.Add(new ControllerSuggestion
                {
                    ControllerId = c.ControllerId,
                    Name = c.Name
                });
            }
		}
	}
}

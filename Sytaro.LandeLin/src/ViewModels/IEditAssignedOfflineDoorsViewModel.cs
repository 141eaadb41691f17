/*
 * Exposes the screen for assigning offline doors to a controller: the controller, its parent edit
 * view model, and assigned and available doors with RSSI info. It has commands to load, assign,
 * remove, refresh and save. Flags cover scanning, hiding out-of-range doors, unsaved changes and
 * permissions. Four Interactions let the view answer save, error, reassign and unsaved-changes
 * prompts.
 */
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.ViewModels
{
	public interface IEditAssignedOfflineDoorsViewModel : IRoutableViewModel
	{
		string Title { get; }
		Controller Controller { get; }
		IEditControllerViewModel ParentViewModel { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
		ReactiveCommand<Unit, Unit> LoadOfflineDoorAssignments { get; }
		ReactiveCommand<OfflineDoorRssiInfo, Unit> AssignDoorCommand { get; }
		ReactiveCommand<OfflineDoorRssiInfo, Unit> RemoveDoorCommand { get; }
		ReactiveCommand<Unit, Unit> RefreshDoorsCommand { get; }
        Interaction<string, bool> SaveConfirmation { get; }
        Interaction<string, bool> ErrorMessage { get; }
        Interaction<string, bool> ReassignConfirmation { get; }
        /// <summary>
        /// Takes no input and returns an OfflineDoorUnsavedChangesAction from the view's handler,
        /// rather than the bool answer the other three Interactions give.
        /// </summary>
        Interaction<Unit, OfflineDoorUnsavedChangesAction> UnsavedChangesConfirmation { get; }
        IEnumerable<int> OfflineDoorIds { get; set; }
        ObservableCollectionExtended<OfflineDoorRssiInfo> AssignedOfflineDoors { get; }
        ObservableCollectionExtended<OfflineDoorRssiInfo> AvailableOfflineDoors { get; }
        bool HideOutOfRangeDoors { get; set; }
        bool HasUnsavedChanges { get; }
        bool IsScanningDoors { get; set; }
        bool CanRefreshDoors { get; }
        string ScanStatusMessage { get; set; }
        /// <summary>
        /// Returns a Task&lt;bool&gt;, so code leaving the screen can await the unsaved-changes
        /// handling before going on.
        /// </summary>
        Task<bool> HandleUnsavedChangesBeforeLeaveAsync();
        bool HasManagementPermissions { get; }
    }
}

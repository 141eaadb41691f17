/*
 * Handles the door general tab's user actions: saving the door, applying function templates,
 * opening calendar and location editors, assigning a controller, and sending remote configuration
 * or log-pull messages to the lock. Saving goes through the door provider, then optionally the
 * template provider, and for a new door replaces the current route with an EditDoorViewModel. Both
 * remote actions reuse CurrentDoorStatusVM, stamping it with the door id, message type and a fresh
 * Guid before sending. That same instance feeds the progress dialog so it can follow that message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DynamicData;
using DynamicData.Binding;
using IdentityModel;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Events;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public partial class EditDoorGeneralViewModel : TabReactiveObject
    {
        public async Task<GenericSaveEventArgs> SaveDoor()
        {
            var requestSave = await _doorProvider.SaveDoorAsync(Door);
            Door savedDoor = null;

            // The template is applied only after a successful save, using the DoorId of the saved
            // object, which for a new door exists only once the save has run.
            if (requestSave.SavedObject != null && HasAppliedDoorTemplateIdChanged())
            {
                // save door template changes
                savedDoor = await _doorTemplateProvider.ApplyTemplateToDoorAsync(((Door)requestSave.SavedObject).DoorId, Door.AppliedDoorTemplateId);
                MergeDoor(savedDoor);
                // Records the applied template id as the baseline in
                // _originalAppliedDoorTemplateId once the template has been applied.
                _originalAppliedDoorTemplateId = Door.AppliedDoorTemplateId;
            }

            if (requestSave.SavedObject != null)
            {
                // Get Saved Object, and make sure that we show door information on a regular EditDoorView
                await _saveConfirmation.Handle(string.Format(Core.Properties.Resources.ResourceManager.GetString("DoorsSaveConfirm", Core.Localization.TranslationSource.Instance.CurrentCulture)));

                if (requestSave.IsNew)
                {
                    // _door is replaced by the saved object here, so the template result merged
                    // earlier is merged again into this new instance.
                    _door = (Door)requestSave.SavedObject;
                    if (savedDoor != null) MergeDoor(savedDoor);
                    await AutoEnrollDoorToDoorGroupsAsync(_door);
                    _door.IsNew = false;
                    // Popping the top entry before navigating makes the EditDoorViewModel take the
                    // place of the new-door view instead of stacking above it.
                    HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                    await HostScreen.Router.Navigate.Execute(new EditDoorViewModel(HostScreen, _door, HasManagementPermissions, _doorProvider));
                }
            }

            // When SavedObject is null the raw result is returned with no confirmation, template
            // change or navigation.
            return requestSave;
        }

        #region UI Events

        /// <summary>
        /// The updated door is only returned, not merged; the caller decides what to do with it.
        /// </summary>
        public async Task<Door> OnApplyTemplate()
        {
            var updatedDoor = await _doorTemplateProvider.ApplyTemplateToDoorAsync(Door.DoorId, Door.AppliedDoorTemplateId);

            // alert user function template has been updated
            await _saveConfirmation.Handle(string.Format("Door Function Template Applied"));

            return updatedDoor;
        }

        public async Task OnAddNewCalendar()
        {
            var manageCalendarsVM = new ManageCalendarsViewModel(HostScreen, calendarProvider: _calendarProvider, navigationSource: "Door");
            await HostScreen.Router.Navigate.Execute(manageCalendarsVM);

            // Matches Door.Calendar by name, first in the manager's list and otherwise in the
            // provider's calendars; with no match the selection stays unchanged.
            var calendar = manageCalendarsVM.Calendars?.FirstOrDefault(c => c.CalendarName == Door.Calendar) ?? _calendarProvider.GetCalendars().FirstOrDefault(x => x.CalendarName == Door.Calendar);

            if (calendar != null) manageCalendarsVM.SelectedCalendar = calendar;
        }

        public async Task<bool> OnRemoteDoorUpdate()
        {
            // A new Guid per request lets the status view model tie progress updates to this one
            // message.
            Guid uuid = Guid.NewGuid();

            // update door with new uuid
            if (CurrentDoorStatusVM != null)
                CurrentDoorStatusVM.DoorId = Door.DoorId;
            else
                CurrentDoorStatusVM = new DoorStatusViewModel(Door.DoorId);

            CurrentDoorStatusVM.CurrentLockMessageType = Core.Enums.LockMessageType.LM_LOCK_CONFIG;
            CurrentDoorStatusVM.CurrentLockMessageUuid = uuid;

            // Update Door Remote
            bool remoteUpdateSuccess = await _doorProvider.SendRemoteUpdateDoorMessageAsync(Door.DoorId, uuid);

            var progressVM = new BridgeProgressDialogViewModel(HostScreen, Core.Properties.Resources.ResourceManager.GetString("DoorsRemoteDoorSync", Core.Localization.TranslationSource.Instance.CurrentCulture), "", CurrentDoorStatusVM);
            bool result = await _dialogManager.ShowDialogAsync(progressVM);

            // The value returned is whether the message was sent, read only after the progress
            // dialog has closed.
            return remoteUpdateSuccess;
        }

        public async Task<bool> OnPullLogs()
        {
            Guid uuid = Guid.NewGuid();

            // The user's answer is passed along with the pull request to say whether the lock
            // should clear its logs afterwards.
            bool ClearLogs = await _clearLogsAfterPullPrompt.Handle("");


            // Set current door status so we can present the progress to the user
            if (CurrentDoorStatusVM != null)
                CurrentDoorStatusVM.DoorId = Door.DoorId;
            else
                CurrentDoorStatusVM = new DoorStatusViewModel(Door.DoorId);

            CurrentDoorStatusVM.CurrentLockMessageType = Core.Enums.LockMessageType.LM_REQUEST_AUDITS;
            CurrentDoorStatusVM.CurrentLockMessageUuid = uuid;
            CurrentDoorStatusVM.CurrentLockMessageUuid = uuid;

            // Request for log activities remotely
            bool PullLogsSuccess = await _doorProvider.SendRemotePullLogsMessageAsync(Door.DoorId, uuid, ClearLogs);

            // Show progress dialog
            var progressVM = new BridgeProgressDialogViewModel(HostScreen, Core.Properties.Resources.ResourceManager.GetString("DoorBridgePullingLogs", Core.Localization.TranslationSource.Instance.CurrentCulture), "", CurrentDoorStatusVM);
            bool result = await _dialogManager.ShowDialogAsync(progressVM);

            return PullLogsSuccess;
        }

        /// <summary>
        /// Only shows the dialog and hands back its result; the door itself is not changed here.
        /// </summary>
        public async Task<int> OnAddNewLocation()
        {
            Location newLocation = new Location();

            var editLocationDialogVM = new EditLocationDialogViewModel(HostScreen, newLocation, Core.Properties.Resources.ResourceManager.GetString("DoorsAddNewLocation", Core.Localization.TranslationSource.Instance.CurrentCulture));
            int result = await _dialogManager.ShowDialogAsync(editLocationDialogVM);

            return result;
        }

        public async Task<int> OnEditLocation()
        {
            // The first location whose name equals Door.LocationName is edited; if none matches,
            // an exception is thrown before any dialog opens.
            Location editLocation = Locations.Where(location => location.LocationName == Door.LocationName).FirstOrDefault() ?? throw new Exception("Selected location was not found in location list");

            var editLocationDialogVM = new EditLocationDialogViewModel(HostScreen, editLocation, string.Format(Core.Properties.Resources.ResourceManager.GetString("Edit", Core.Localization.TranslationSource.Instance.CurrentCulture) + " {0}", editLocation.LocationName), _locationProvider);
            int result = await _dialogManager.ShowDialogAsync(editLocationDialogVM);
            
            // A nonzero result is taken as the saved location's id; zero leaves the door
            // untouched.
            if (result != 0)
            {
                var savedLocationId = result;
                // Setting 0 first makes the final assignment a real change even when the saved id
                // equals the current one, so setters that react only to changed values still fire.
                Door.LocationId = 0;
                Door.LocationId = savedLocationId;
            }

            return result;
        }

        public async Task OnAssignDoorController()
        {
            // Falls back to an empty string when there are no extended properties or no stored
            // address.
            string existingBluetoothAddress = DoorExtendedProperties?.BluetoothAddress ?? string.Empty;

            var assignDoorControllerVM = new AssignDoorControllerViewModel(HostScreen, Door.DoorId, Door.Name, existingBluetoothAddress, Door.DoorType, _doorProvider, _controllerProvider);
            Controller controller = await _dialogManager.ShowDialogAsync(assignDoorControllerVM);

            // A null result means no controller was chosen, so ControllerId keeps its old value.
            if (controller != null)
            {
                Door.ControllerId = controller.ControllerId;
            }
        }

        #endregion
    }
}

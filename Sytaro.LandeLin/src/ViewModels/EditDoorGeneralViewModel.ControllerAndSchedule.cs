/*
 * Handles two door-editing actions: assigning a controller through a dialog, and opening the
 * time-schedule manager filtered to a chosen schedule. The controller dialog gets the door's id,
 * name, type and Bluetooth address, and its result is written back into Door.ControllerId. The
 * schedule action moves the host router to a new page instead of opening a dialog.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Communication.Common;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.ViewModels
{
    public partial class EditDoorGeneralViewModel : TabReactiveObject
    {
        private delegate bool CalendarSave(bool hasCalendar, int calendarID);

        private async Task DoAssignControllerFromDoor()
        {
            // Falls back to an empty address when the door has no extended properties.
            var bluetoothAddress = DoorExtendedProperties?.BluetoothAddress ?? string.Empty;
            var assignDoorControllerViewModel = new AssignDoorControllerViewModel(HostScreen, Door.DoorId, Door.Name, bluetoothAddress, Door.DoorType, _doorProvider, _controllerProvider);
            var controller = await _dialogManager.ShowDialogAsync<Controller>(assignDoorControllerViewModel);
            // Only a non-null dialog result changes the door, so a null result leaves the current
            // controller assignment as it is.
            if (controller != null)
            {
                Door.ControllerId = controller.ControllerId;
            }
        }

        private async Task DoSelectTimeSchedule(int? timeScheduleId)
        {
            // A null, zero or negative id does nothing.
            if ((timeScheduleId ?? 0) > 0)
            {
                // If the list is null or has no matching id, the search text becomes null.
                var timeSchedule = TimeSchedules?.FirstOrDefault(x => x.TimeScheduleId == timeScheduleId.Value);

                var ManageTimeScheduleVM = new ManageTimeSchedulesViewModel(HostScreen, null, _timeScheduleProvider, null, "Door")
                {
                    SearchText = timeSchedule?.Name,
                };

                await HostScreen.Router.Navigate.Execute(ManageTimeScheduleVM);

            }
        }
    }
}

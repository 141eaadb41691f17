/*
 * Declares the members a door's general-settings editor exposes for binding. These cover the door
 * and its controller, extended properties, calendars and time schedules, one wrapper view model
 * per setting, remote door commands, and boolean flags for showing sections and warnings.
 * Extending IRoutableViewModel makes it reachable through UrlPathSegment and HostScreen.
 */
using System;
using System.Collections.Generic;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Client.Entities;
using Sytaro.Security;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Core;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditDoorGeneralViewModel : IRoutableViewModel
    {
        #region Properties
        string Title { get; }
        Door Door { get; }
        SimpleDoorViewModel SimpleDoorVM { get; }
        Controller AssignedController { get; }
        DoorExtendedProperties DoorExtendedProperties { get; }
        /// <summary>
        /// Calendars and the two load commands are settable, while TimeSchedules is get-only, so
        /// implementers may swap the calendar list but only change the schedule list in place.
        /// </summary>
        ReactiveList<SimpleKeyValuePair> Calendars { get; set; }
        ReactiveList<SimpleKeyValuePair> TimeSchedules { get; }
        /// <summary>
        /// The selected unlock schedule is typed as object, so its value is not limited to
        /// SimpleKeyValuePair by this contract.
        /// </summary>
        object SelectedUnlockSchedule { get; set; }
        ReactiveCommand<GenericSaveEventArgs> SaveCommand { get; }
        /// <summary>
        /// These remote commands each produce a bool result. ClearLogsAfterPullPrompt takes a
        /// string and answers with a bool.
        /// </summary>
        ReactiveCommand<bool> RemoteUpdateDoor { get; }
        ReactiveCommand<bool> RemotePullLogs { get; }
        Interaction<string, bool> ClearLogsAfterPullPrompt { get; }
        ReactiveCommand<bool> RemoteUpdateFirmware { get; }
        ReactiveCommand<IEnumerable<SimpleKeyValuePair>> LoadTimeSchedules { get; set; }
        ReactiveCommand<IEnumerable<SimpleKeyValuePair>> LoadCalendars { get; set; }
        ReactiveCommand<DoorExtendedProperties> GetDoorExtendedProperties { get; }
        ReactiveCommand<int> NewLocationCommand { get; }
        ReactiveCommand<int> EditLocationCommand { get; }
        ReactiveCommand<IEnumerable<DoorStateNotification>> GetDoorStateNotificationsCommand { get; }
        ReactiveCommand<IEnumerable<DoorReaderStateNotification>> GetDoorReaderStateNotificationsCommand { get; }
        ReactiveCommand<Object> NavigateToControllerCommand { get; }
        IEditDoorViewModel ParentViewModel { get; }
        /// <summary>
        /// SaveConfirmation follows the same string-in, bool-out shape as ClearLogsAfterPullPrompt.
        /// </summary>
        Interaction<string, bool> SaveConfirmation { get; }
        List<string> TimeZones { get; }
        /// <summary>
        /// Each *WithDefaultViewModel property wraps one door setting, typed by the kind of value
        /// it holds: integer, bool, lock mode, string choice, relay, door position switch,
        /// request-to-exit or alarm options.
        /// </summary>
        IntegerWithDefaultViewModel UnlockTimeVM { get; }
        IntegerWithDefaultViewModel UnlockTimeExtentedVM { get; }
        IntegerWithDefaultViewModel DoorHeldOpenDetectTimeVM { get; }
        IntegerWithDefaultViewModel DoorHeldOpenDetectTimeExtendedVM { get; }
        BoolWithDefaultViewModel FirstPersonInVM { get; }
        LockModeWithDefaultViewModel LockModeVM { get; }
        StringComboWithDefaultViewModel TimeZoneVM { get; }
        BoolWithDefaultViewModel ButtonToggleEnabledVM { get; }
        BoolWithDefaultViewModel ButtonLockdownEnabledVM { get; }
        BoolWithDefaultViewModel LockdownRequiresHandleVM { get; }
        IntegerWithDefaultViewModel LockdownGestureTimerVM { get; }
        BoolWithDefaultViewModel DeadboltEnablesLockdownVM { get; }
        RelayOptionWithDefaultViewModel RelayOptionVM { get; }
        DoorPostionSwitchOptionWithDefaultViewModel DoorPositionSwitchOptionVM { get; }
        RequestToExitOptionWithDefaultViewModel RequestToExitOptionVM { get; }
        DoorAlarmOptionsWithDefaultViewModel DoorHeldOpenAlarmVM { get; }
        DoorAlarmOptionsWithDefaultViewModel DoorForcedOpenAlarmVM { get; }
        BoolWithDefaultViewModel MotorEnabledVM { get; }
        BoolWithDefaultViewModel EncryptReaderCommunicationsVM { get; }
        string LastModifiedStatus { get; }
        string BatteryStatus { get; }
        /// <summary>
        /// Locations is read-only for consumers, so the view cannot add or remove entries through
        /// this property.
        /// </summary>
        IReadOnlyReactiveList<Location> Locations { get; }
        /// <summary>
        /// All of these flags are get-only except IsBridgeAvailable, which is the only one a caller
        /// may set.
        /// </summary>
        bool HasValidLocation { get; }
        bool HasValidCalendar { get; }
        bool HasValidName { get; }
        bool HasHolidayCalendar { get; }
        bool HasUnlockSchedule { get; }
        bool HasFirstPersonIn { get; }
        bool HasAllowToggleSchedule { get; }
        bool HasCardOnlySchedule { get; }
        bool HasDoorHeldOpen { get; }
        bool IsBridgeAvailable { get; set; }
        bool HasMortiseProperties { get; }
        bool HasCylindricalProperties { get; }
        bool HasCylindricalLockdownProperties { get; }
        bool HasLockdown { get; }
        bool HasRelayOutProperties { get; }
        bool HasREXProperties { get; }
        bool ShowForcedOpenConfigWarning { get; }
        bool ShowDPSConfigWarning { get; }
        bool HasControllerProperties { get; }
        bool HasBatteryProperties { get; }
        bool EnableHasUpdates { get; }
        bool HasDoorPositionProperties { get; }
        /// <summary>
        /// LockTypeOptions is a plain List, so it raises no change notifications.
        /// </summary>
        List<LockTypeKeyValuePair> LockTypeOptions { get; }
        /// <summary>
        /// The two status view models are settable, so an implementer can replace them as new
        /// status arrives.
        /// </summary>
        DoorStatusViewModel CurrentDoorStatusVM { get; set; }
        ReaderCommStatusViewModel CurrentReaderCommStatusVM { get; set; }
        #endregion
    }
}

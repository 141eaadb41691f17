/*
 * Helper methods for the door-editing view model. They fill the time-schedule list while keeping
 * the door's chosen schedules, log errors from its commands, and fetch door, controller and state
 * data from injected providers. They also compute the flags that decide which controls are
 * enabled, and wire up activation. On activation, the edited Door is first synced from the
 * provider's stored copy and its schedule ids are snapshotted and restored. The load commands then
 * start, and subscriptions keep door type, lock type and the selected template in step with Door.
 * Nearly every method reads or writes the shared Door instance, so their effects show up in
 * whatever is bound to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public partial class EditDoorGeneralViewModel : TabReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Replaces TimeSchedules with the given list, but only when it has items; a null or empty
        /// list leaves the current schedules untouched.
        /// </summary>
        private void LoadDataForDoor(IEnumerable<TimeSchedule> timeSchedules)
        {
            if (timeSchedules != null && timeSchedules.Count() > 0)
            {
                // Store current properties before clearing collections
                var currentUnlockTimeScheduleId = Door.UnlockTimeScheduleId;
                // Both ids are read before the clear because emptying the bound collection can
                // reset the door's schedule selections.
                var currentToggleEnableTimeScheduleId = Door.ToggleEnableTimeScheduleId;
                
                // After this call the door's schedule ids may be null or 0, which the checks below
                // repair.
                this.TimeSchedules.Clear();

                foreach (var timeSchedule in timeSchedules)
                {
                    this.TimeSchedules.Add(timeSchedule);
                }
                
                // Restore UnlockTimeSchedule properties if they were cleared
                if (currentUnlockTimeScheduleId.HasValue && 
                    (!Door.UnlockTimeScheduleId.HasValue || Door.UnlockTimeScheduleId.Value == 0))
                {
                    Door.UnlockTimeScheduleId = currentUnlockTimeScheduleId;
                }
                
                // A snapshot is restored only if it had a value and the current id is now null or
                // 0. Example: 5 before and null after gives 5 again, while 5 before and 7 after
                // stays 7.
                if (currentToggleEnableTimeScheduleId.HasValue && 
                    (!Door.ToggleEnableTimeScheduleId.HasValue || Door.ToggleEnableTimeScheduleId.Value == 0))
                {
                    Door.ToggleEnableTimeScheduleId = currentToggleEnableTimeScheduleId;
                }
            }
        }

        private void OnLoadTimeSchedulesError(Exception ex)
        {
            Splat.LogHost.Log(this).ErrorException("Error loading time schedules for Edit Door General", ex);
        }

        /// <summary>
        /// Predicate matching a calendar to the door's CalendarId, for picking the door's calendar
        /// out of a loaded list.
        /// </summary>
        private bool IsDoorCalendar(Calendar calendar) => calendar.CalendarId == Door.CalendarId;

        private void OnNavigateToCalendarError(Exception ex) =>
            Splat.LogHost.Log(this).ErrorException("Error navigating to calendar", ex);

        /// <summary>
        /// Both navigation helpers pass the door's nullable schedule id through to the shared
        /// NavigateToTimeScheduleAsync.
        /// </summary>
        private Task NavigateToUnlockTimeScheduleAsync() => NavigateToTimeScheduleAsync(Door.UnlockTimeScheduleId);

        private void OnNavigateToUnlockTimeScheduleError(Exception ex) =>
            Splat.LogHost.Log(this).ErrorException("Error navigating to unlock time schedule", ex);

        private Task NavigateToToggleTimeScheduleAsync() => NavigateToTimeScheduleAsync(Door.ToggleEnableTimeScheduleId);

        private void OnNavigateToToggleTimeScheduleError(Exception ex) =>
            Splat.LogHost.Log(this).ErrorException("Error navigating to toggle time schedule", ex);

        private void OnRemoteDoorUpdateError(Exception ex)
        {
            Splat.LogHost.Log(this).ErrorException("Error with remote door update", ex);
        }

        /// <summary>
        /// The result is ignored. Two timers run one after the other, so GetDoorBundleVersionInfo
        /// is invoked about 0.5 s and again about 2.5 s after the call; InvokeCommand skips either
        /// tick if the command cannot execute then.
        /// </summary>
        private void RefreshDoorBundleVersionInfo(bool result)
        {
            Observable.Timer(TimeSpan.FromMilliseconds(500))
                .Concat(Observable.Timer(TimeSpan.FromMilliseconds(2000)))
                .Select(_ => Unit.Default)
                .InvokeCommand(GetDoorBundleVersionInfo);
        }

        /// <summary>
        /// The cancellation token is accepted to fit the command signature but is not passed to the
        /// provider.
        /// </summary>
        private async Task<IEnumerable<DoorStateNotification>> LoadDoorStateNotificationsAsync(CancellationToken _)
        {
            return await _doorStateProvider.GetDoorStateNotificationsAsync();
        }

        private void OnGetDoorStateNotificationError(Exception ex)
        {
            Splat.LogHost.Log(this).ErrorException("Unable to run GetDoorStateNotificationCommand", ex);
        }

        private async Task<IEnumerable<DoorReaderStateNotification>> LoadDoorReaderStateNotificationsAsync(CancellationToken _)
        {
            return await _doorStateProvider.GetDoorReaderStateNotificationsAsync();
        }

        private void OnGetDoorReaderStateNotificationError(Exception ex)
        {
            Splat.LogHost.Log(this).ErrorException("Unable to run GetDoorReaderStateNotificationCommand", ex);
        }

        /// <summary>
        /// Uses the current Door.DoorId, so for an unsaved door this asks for id 0.
        /// </summary>
        private Task<DoorExtendedProperties> LoadDoorExtendedPropertiesAsync(CancellationToken _)
        {
            return _doorProvider.GetDoorExtendedPropertiesAsync(Door.DoorId);
        }

        private void OnGetDoorExtendedPropertiesError(Exception ex)
        {
            Splat.LogHost.Log(this).ErrorException("Error getting extended door properties", ex);
        }

        /// <summary>
        /// Sets the door to the location id passed in.
        /// </summary>
        private void SetDoorLocation(int locationId)
        {
            Door.LocationId = locationId;
        }

        private void OnCreateLocationError(Exception ex)
        {
            Splat.LogHost.Log(this).ErrorException("Error creating new location", ex);
        }

        /// <summary>
        /// Predicate matching a location to the door's LocationId.
        /// </summary>
        private bool IsDoorLocation(Location location) => location.LocationId == Door.LocationId;

        private void OnEditLocationError(Exception ex)
        {
            Splat.LogHost.Log(this).ErrorException("Error editing location", ex);
        }

        /// <summary>
        /// A door without a controller asks for controller id 0, since a null ControllerId becomes
        /// 0.
        /// </summary>
        private Task<Controller> LoadAssignedControllerAsync(CancellationToken _)
        {
            return _controllerProvider.GetControllerAsync(Door.ControllerId.GetValueOrDefault(0));
        }

        private IObservable<IRoutableViewModel> NavigateToAssignedController()
        {
            // Builds the controller editor from the AssignedController value and pushes it through
            // the host screen's router.
            var controllerViewModel = new EditControllerViewModel(HostScreen, AssignedController, null);
            return HostScreen.Router.Navigate.Execute(controllerViewModel);
        }

        private Task<DoorBundleVersionInfo> LoadDoorBundleVersionInfoAsync(CancellationToken _)
        {
            return _doorProvider.GetDoorBundleVersionInfoAsync(Door.DoorId);
        }

        /// <summary>
        /// The third tuple element is ignored. A door can be assigned only if it is Online, or
        /// Offline with a Bluetooth address valid for assignment. It must also have no controller
        /// yet and the user must hold management permissions.
        /// </summary>
        private bool CanAssignDoor((DoorType, int?, bool, DoorExtendedProperties) values, bool hasManagementPermissions)
        {
            var (doorType, controllerId, _, extendedProperties) = values;
            var isAssignableOfflineDoor = doorType == DoorType.Offline && HasValidBluetoothAddressForAssignment(extendedProperties);
            var isOnlineDoor = doorType == DoorType.Online;
            // With a nullable id, null > 0 is false, so an unassigned door passes. Example:
            // Online, controllerId null, permissions true gives true, while controllerId 3 gives
            // false.
            return (isAssignableOfflineDoor || isOnlineDoor) && !(controllerId > 0) && hasManagementPermissions;
        }

        private bool ButtonCancelsLockdown(BoolWithDefault setting, bool hasProperties)
        {
            // Uses DefaultValue when IsDefault is set, otherwise LocalValue, which must then have
            // a value; the result is true only if hasProperties is also true. Example: IsDefault
            // false, LocalValue true, hasProperties false gives false.
            var res = (setting.IsDefault ? setting.DefaultValue : setting.LocalValue.Value) && hasProperties;

            Splat.LogHost.Log(this).Info($"ButtonCancelsLockdown - IsDefault: {setting.IsDefault}, DefaultValue: {setting.DefaultValue}, LocalValue: {setting.LocalValue}, HasProps: {hasProperties}, Result: {res}");

            return res;
        }

        private void HasUpdatesChange(bool updateRequired)
        {
            Splat.LogHost.Log(this).Debug($"EnableHasUpdates:{updateRequired}");
        }

        /// <summary>
        /// Stores the variant options offered for the current lock type.
        /// </summary>
        private void HardwareVariantOptionUpdate(HardwareVariant[] options)
        {
            HardwareVariantOptions = options;
            if (Door.HardwareVariant == HardwareVariant.None)
                Door.HardwareVariant = HardwareVariant.None;
        }
        private void LockTypeUpdate(Sytaro.Core.Enums.LockType lockType)
        {
            // Clear hardware variants the selected lock type cannot have
            if(lockType == Sytaro.Core.Enums.LockType.Mini_IQ && 
               (Door.HardwareVariant == HardwareVariant.Deadbolt || Door.HardwareVariant == HardwareVariant.Button))
                Door.HardwareVariant = HardwareVariant.None;
            else if(lockType == Sytaro.Core.Enums.LockType.Mortise && 
                    Door.HardwareVariant == HardwareVariant.OnboardPIR)
                Door.HardwareVariant = HardwareVariant.None;
        }

        private bool ButtonLockdown(BoolWithDefault setting, bool hasProperties)
        {
            var res = setting.IsDefault ? setting.DefaultValue : setting.LocalValue.Value && hasProperties;

            // Logs every input and the result at Warn level for tracing.
            Splat.LogHost.Log(this).Warn($"ButtonLockdown - IsDefault: {setting.IsDefault}, DefaultValue: {setting.DefaultValue}, LocalValue: {setting.LocalValue}, HasProps: {hasProperties}, Result: {res}");

            return res;
        }

        private bool DeadboltLockdown(WithDefault<bool?, bool, bool> setting, bool hasProperties)
        {
            // LocalValue is used, together with hasProperties, only when the setting is not
            // default and LocalValue has a value. Otherwise DefaultValue is returned and
            // hasProperties has no effect. Example: IsDefault false, LocalValue null gives
            // DefaultValue.
            var res = !setting.IsDefault && setting.LocalValue.HasValue
                ? setting.LocalValue.Value && hasProperties
                : setting.DefaultValue;

            Splat.LogHost.Log(this).Warn($"DeadboltLockdown - IsDefault: {setting.IsDefault}, DefaultValue: {setting.DefaultValue}, LocalValue: {setting.LocalValue}, HasProps: {hasProperties}, Result: {res}");

            return res;
        }

        /// <summary>
        /// The Unit argument only lets this serve as a selector on an observable; the answer
        /// depends on the license check alone.
        /// </summary>
        private bool CanUseAdvancedDoorFeatures(Unit _) => HasAdvancedDoorFeaturesLicense();

        /// <summary>
        /// Thin wrappers that let the shared Rex and DoorHeld checks be used directly as combine
        /// selectors.
        /// </summary>
        private bool CheckRexSetting(Sytaro.Core.Enums.LockType type, HardwareVariant variant, REX_Options rex, DPS_Options dps, bool enableDPS, DoorAlarmOptions alarm) =>
            RexSettingCheck(type, variant, rex, dps, enableDPS, alarm);

        private bool CheckDoorHeldSetting(Sytaro.Core.Enums.LockType type, DPS_Options dps, bool enableDPS, DoorAlarmOptions alarm) =>
            DoorHeldSettingCheck(type, dps, enableDPS, alarm);

        private void RefreshDoorsAfterSave(bool saved)
        {
            _doorProvider.RefreshAsync();
        }

        /// <summary>
        /// True only when the given guid equals the master organization guid from the organization
        /// provider.
        /// </summary>
        private bool IsMasterOrganization(Guid organizationGuid) => organizationGuid == _organizationProvider.GetMasterOrgGuid();

        /// <summary>
        /// The order matters. The door is first synced from the stored copy, then its schedule ids
        /// are snapshotted, the simple-door wrapper is set up, and the ids are put back before any
        /// load command runs.
        /// </summary>
        private void OnActivated(CompositeDisposable disposables, Sytaro.LandeLin.Providers.IDoorProvider doorProvider, Door door)
        {
            // A DoorId of 0 is treated as not yet stored, so nothing is looked up.
            if (Door.DoorId != 0)
            {
                var storedDoor = doorProvider.GetDoor(Door.DoorId);
                if (storedDoor != null)
                    UpdateChangedDoorProperties(storedDoor);
            }

            var unlockTimeScheduleId = Door.UnlockTimeScheduleId;
            var toggleEnableTimeScheduleId = Door.ToggleEnableTimeScheduleId;

            // Lazy means the wrapper is built only on first use. The disposal registered next
            // tears it down when activation ends.
            _simpleDoorVM = new Lazy<SimpleDoorViewModel>(() => CreateSimpleDoorViewModel(door));
            disposables.Add(Disposable.Create(DisposeSimpleDoorViewModel));

            Splat.LogHost.Log(this).Info($"After SimpleDoor creation - Door has UnlockTimeScheduleId={Door.UnlockTimeScheduleId}, ToggleEnableTimeScheduleId={Door.ToggleEnableTimeScheduleId}, CalendarId={Door.CalendarId}");

            // Any schedule id that changed since the snapshot is set back to its snapshot value,
            // so the values chosen when activation began win.
            if (Door.UnlockTimeScheduleId != unlockTimeScheduleId)
            {
                Splat.LogHost.Log(this).Info($"Restoring UnlockTimeScheduleId from {Door.UnlockTimeScheduleId} to {unlockTimeScheduleId}");
                Door.UnlockTimeScheduleId = unlockTimeScheduleId;
            }

            if (Door.ToggleEnableTimeScheduleId != toggleEnableTimeScheduleId)
            {
                Splat.LogHost.Log(this).Info($"Restoring ToggleEnableTimeScheduleId from {Door.ToggleEnableTimeScheduleId} to {toggleEnableTimeScheduleId}");
                Door.ToggleEnableTimeScheduleId = toggleEnableTimeScheduleId;
            }

            Splat.LogHost.Log(this).Info($"After restoration - Door has UnlockTimeScheduleId={Door.UnlockTimeScheduleId}, ToggleEnableTimeScheduleId={Door.ToggleEnableTimeScheduleId}, CalendarId={Door.CalendarId}");

            // Each load is subscribed once per activation and cancelled through disposables when
            // the view deactivates.
            LoadTimeSchedules.Execute().Subscribe().DisposeWith(disposables);
            LoadCalendars.Execute().Subscribe().DisposeWith(disposables);
            LoadDoorTemplates.Execute().Subscribe().DisposeWith(disposables);

            // WhenAnyValue emits the current value first, so DoorType is recomputed from LockType
            // at once on activation and again on every later change.
            this.WhenAnyValue(x => x.Door.LockType)
                .Subscribe(UpdateDoorTypeFromLockType)
                .DisposeWith(disposables);

            this.WhenAnyValue(x => x.Door.AppliedDoorTemplateId)
                .Subscribe(SelectAppliedDoorTemplate)
                .DisposeWith(disposables);

            // The applied-template selection is re-resolved whenever a non-null template list
            // arrives, since the id may be set before the templates have loaded.
            this.WhenAnyValue(x => x.DoorTemplates)
                .Where(templates => templates != null)
                .Subscribe(_ => UpdateSelectedDoorTemplateFromAppliedId())
                .DisposeWith(disposables);

            // Skip(1) drops the initial value, so activation itself does not write
            // AppliedDoorTemplateId back. Only later user or code selections are applied.
            this.WhenAnyValue(x => x.SelectedDoorTemplate)
                .Skip(1)
                .Subscribe(ApplySelectedDoorTemplate)
                .DisposeWith(disposables);
        }

        /// <summary>
        /// Copies into Door each writable public property whose stored value differs, using
        /// reflection; DoorId is never overwritten.
        /// </summary>
        private void UpdateChangedDoorProperties(Door storedDoor)
        {
            foreach (PropertyInfo property in typeof(Door).GetProperties())
            {
                if (!property.CanWrite || property.Name == "DoorId")
                    continue;

                var currentValue = property.GetValue(Door);
                var storedValue = property.GetValue(storedDoor);
                var changed = false;

                // Properties whose runtime type name ends in "WithDefault" are compared by their
                // LocalValue, DefaultValue and IsDefault members, not by the object itself.
                if (currentValue != null && storedValue != null &&
                    currentValue.GetType().Name.EndsWith("WithDefault") &&
                    storedValue.GetType().Name.EndsWith("WithDefault"))
                {
                    var currentLocal = GetPropertyValue(currentValue, "LocalValue");
                    var storedLocal = GetPropertyValue(storedValue, "LocalValue");
                    var currentDefault = GetPropertyValue(currentValue, "DefaultValue");
                    var storedDefault = GetPropertyValue(storedValue, "DefaultValue");
                    var currentIsDefault = GetPropertyValue(currentValue, "IsDefault");
                    var storedIsDefault = GetPropertyValue(storedValue, "IsDefault");

                    // When the stored LocalValue is null or prints as empty, the property is
                    // counted as unchanged and the current value is kept.
                    if (storedLocal != null && !string.IsNullOrEmpty(storedLocal.ToString()))
                    {
                        changed = !(object.Equals(currentLocal, storedLocal) && object.Equals(currentDefault, storedDefault)) ||
                                  !object.Equals(currentIsDefault, storedIsDefault);
                        if (changed)
                        {
                            Splat.LogHost.Log(this).Info("Updating door property " + property.Name + ":" +
                                $"\n  LocalValue: {currentLocal} -> {storedLocal}" +
                                $"\n  DefaultValue: {currentDefault} -> {storedDefault}" +
                                $"\n  IsDefault: {currentIsDefault} -> {storedIsDefault}");
                        }
                    }
                }
                else
                {
                    changed = !object.Equals(currentValue, storedValue);
                    if (changed)
                        Splat.LogHost.Log(this).Info($"Updating door property {property.Name} from {currentValue} to {storedValue}");
                }

                // The stored value object itself is assigned, not the individual members that were
                // compared.
                if (changed)
                    property.SetValue(Door, storedValue);
            }
        }

        /// <summary>
        /// Returns null when the named property does not exist on the instance's runtime type.
        /// </summary>
        private static object GetPropertyValue(object instance, string propertyName) =>
            instance.GetType().GetProperty(propertyName)?.GetValue(instance);

        private SimpleDoorViewModel CreateSimpleDoorViewModel(Door door)
        {
            // Falls back to an empty SimpleDoor when the provider's cache has none for this door
            // id.
            var simpleDoor = _doorProvider.GetSimpleDoorFromCache(door.DoorId) ?? new SimpleDoor();
            return new SimpleDoorViewModel(simpleDoor, null, null);
        }

        private void DisposeSimpleDoorViewModel()
        {
            // Checking IsValueCreated avoids building a wrapper just to dispose it. The cast makes
            // this require SimpleDoorViewModel to implement IDisposable.
            if (_simpleDoorVM.IsValueCreated)
                ((IDisposable)_simpleDoorVM.Value)?.Dispose();
        }

        /// <summary>
        /// Cylindrical, Mini_IQ and Mortise locks make the door Offline, Controller makes it Online
        /// and Unassigned makes it Unassigned. Any other lock type also falls back to Offline.
        /// </summary>
        private void UpdateDoorTypeFromLockType(Sytaro.Core.Enums.LockType lockType)
        {
            if (lockType == Sytaro.Core.Enums.LockType.Cylindrical ||
                lockType == Sytaro.Core.Enums.LockType.Mini_IQ ||
                lockType == Sytaro.Core.Enums.LockType.Mortise)
                Door.DoorType = DoorType.Offline;
            else if (lockType == Sytaro.Core.Enums.LockType.Controller)
                Door.DoorType = DoorType.Online;
            else if (lockType == Sytaro.Core.Enums.LockType.Unassigned)
                Door.DoorType = DoorType.Unassigned;
            else
                Door.DoorType = DoorType.Offline;
        }

        /// <summary>
        /// The ReferenceEquals guard avoids re-setting the same template, which would fire the
        /// SelectedDoorTemplate subscription again. An id that matches no loaded template leaves
        /// the selection as it is.
        /// </summary>
        private void SelectAppliedDoorTemplate(string appliedTemplateId)
        {
            if (!string.IsNullOrEmpty(appliedTemplateId))
            {
                var template = FindDoorTemplateById(appliedTemplateId);
                if (template != null && !ReferenceEquals(SelectedDoorTemplate, template))
                    SelectedDoorTemplate = template;
            }
            else
            {
                SelectedDoorTemplate = null;
            }
        }

        /// <summary>
        /// The string comparison stops the write when the id already matches. Without it, the
        /// AppliedDoorTemplateId and SelectedDoorTemplate subscriptions would keep triggering each
        /// other.
        /// </summary>
        private void ApplySelectedDoorTemplate(DoorTemplate selectedTemplate)
        {
            if (selectedTemplate != null &&
                Door.AppliedDoorTemplateId != selectedTemplate.TemplateId.ToString())
            {
                Door.AppliedDoorTemplateId = selectedTemplate.TemplateId.ToString();
            }
        }
    }
}

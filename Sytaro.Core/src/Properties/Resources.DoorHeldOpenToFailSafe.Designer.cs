namespace Sytaro.Core.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Alert on door held open event.
        /// </summary>
        public static string DoorHeldOpenAlertlbl {
            get {
                return ResourceManager.GetString("DoorHeldOpenAlertlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Held Open should latch while in holiday (use for example in offices) Warning! Use with caution and ensure use case compliance with any local fire regulations.
        /// </summary>
        public static string DoorHeldOpenExtendedLbl {
            get {
                return ResourceManager.GetString("DoorHeldOpenExtendedLbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door held open mode.
        /// </summary>
        public static string DoorHeldOpenLbl {
            get {
                return ResourceManager.GetString("DoorHeldOpenLbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Imported.
        /// </summary>
        public static string DoorImportImported {
            get {
                return ResourceManager.GetString("DoorImportImported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import skipped.
        /// </summary>
        public static string DoorImportImportSkipped {
            get {
                return ResourceManager.GetString("DoorImportImportSkipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No doors to import.
        /// </summary>
        public static string DoorImportNoDoors {
            get {
                return ResourceManager.GetString("DoorImportNoDoors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installation Date*.
        /// </summary>
        public static string DoorInstallationDatelbl {
            get {
                return ResourceManager.GetString("DoorInstallationDatelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interior LED illuminates during Lockdown.
        /// </summary>
        public static string DoorInteriorLEDLockdownlbl {
            get {
                return ResourceManager.GetString("DoorInteriorLEDLockdownlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid access attempts.
        /// </summary>
        public static string DoorInvalidAccessAttemptslbl {
            get {
                return ResourceManager.GetString("DoorInvalidAccessAttemptslbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access LED Illumination.
        /// </summary>
        public static string DoorLEDIlluminationAccesslbl {
            get {
                return ResourceManager.GetString("DoorLEDIlluminationAccesslbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;Invalid Acc Tok&quot; Illumintion.
        /// </summary>
        public static string DoorLEDIlluminationInvalidAccesslbl {
            get {
                return ResourceManager.GetString("DoorLEDIlluminationInvalidAccesslbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lockdown Cancel mode timer.
        /// </summary>
        public static string DoorLockdownCancelDelayTimelbl {
            get {
                return ResourceManager.GetString("DoorLockdownCancelDelayTimelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lockdown Configuration.
        /// </summary>
        public static string DoorLockdownConfiguration {
            get {
                return ResourceManager.GetString("DoorLockdownConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door.
        /// </summary>
        public static string DoorLockdownDoor {
            get {
                return ResourceManager.GetString("DoorLockdownDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock events.
        /// </summary>
        public static string DoorLockEventslbl {
            get {
                return ResourceManager.GetString("DoorLockEventslbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Model.
        /// </summary>
        public static string DoorLockModelbl {
            get {
                return ResourceManager.GetString("DoorLockModelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Model*.
        /// </summary>
        public static string DoorLockModellbl {
            get {
                return ResourceManager.GetString("DoorLockModellbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Lock No.
        /// </summary>
        public static string DoorLockNumberlbl {
            get {
                return ResourceManager.GetString("DoorLockNumberlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Type.
        /// </summary>
        public static string DoorLockTypelbl {
            get {
                return ResourceManager.GetString("DoorLockTypelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Logs for {0}.
        /// </summary>
        public static string DoorLogsForDoor {
            get {
                return ResourceManager.GetString("DoorLogsForDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Validation Date.
        /// </summary>
        public static string DoorMinimumValidationDatelbl {
            get {
                return ResourceManager.GetString("DoorMinimumValidationDatelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parallel Resistor.
        /// </summary>
        public static string DoorParrallelResistorlbl {
            get {
                return ResourceManager.GetString("DoorParrallelResistorlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pass Through Cancels Lockdown.
        /// </summary>
        public static string DoorPassThroughCancelsLockdownlbl {
            get {
                return ResourceManager.GetString("DoorPassThroughCancelsLockdownlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Position Switch.
        /// </summary>
        public static string DoorPositionSwitchlbl {
            get {
                return ResourceManager.GetString("DoorPositionSwitchlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle Mode Only. Door Position Detection switch must be enabled on the lock.
        /// </summary>
        public static string DoorPositionSwitchToolTip {
            get {
                return ResourceManager.GetString("DoorPositionSwitchToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Privileged Access Admin.
        /// </summary>
        public static string DoorPrivledgeAssignment {
            get {
                return ResourceManager.GetString("DoorPrivledgeAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Unlock.
        /// </summary>
        public static string DoorQuickUnlock {
            get {
                return ResourceManager.GetString("DoorQuickUnlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request latest door state.
        /// </summary>
        public static string DoorRefreshState {
            get {
                return ResourceManager.GetString("DoorRefreshState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove Camera.
        /// </summary>
        public static string DoorRemoveCamera {
            get {
                return ResourceManager.GetString("DoorRemoveCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door removed.
        /// </summary>
        public static string DoorRemoved {
            get {
                return ResourceManager.GetString("DoorRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove door from group.
        /// </summary>
        public static string DoorRemoveDoorFromGroup {
            get {
                return ResourceManager.GetString("DoorRemoveDoorFromGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string DoorReset {
            get {
                return ResourceManager.GetString("DoorReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string DoorResetCancel {
            get {
                return ResourceManager.GetString("DoorResetCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset door.
        /// </summary>
        public static string DoorResetDoor {
            get {
                return ResourceManager.GetString("DoorResetDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset door {0} to factory default clearing out programmed access credentials and other settings.  This action is irreversible.  Are you certain you want to reset door {0} to factory default.
        /// </summary>
        public static string DoorResetDoorTooltip {
            get {
                return ResourceManager.GetString("DoorResetDoorTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Errors occured while resetting door {0} -- {1}.
        /// </summary>
        public static string DoorResetError {
            get {
                return ResourceManager.GetString("DoorResetError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set PIN and factory reset.
        /// </summary>
        public static string DoorResetForHardware {
            get {
                return ResourceManager.GetString("DoorResetForHardware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DangerZone: Doing this should only be done if you plan to reinstall your lock hardware. new PIN and reset target physical lock to factory default. The lock will be moved to unknown state on Entrypoint.
        /// </summary>
        public static string DoorResetForHardwareDesc {
            get {
                return ResourceManager.GetString("DoorResetForHardwareDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset door (hardware &amp; Software).
        /// </summary>
        public static string DoorResetHardware {
            get {
                return ResourceManager.GetString("DoorResetHardware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Soft Reset.
        /// </summary>
        public static string DoorResetNormal {
            get {
                return ResourceManager.GetString("DoorResetNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roll bluetooth keys.
        /// </summary>
        public static string DoorRollBluetoothKey {
            get {
                return ResourceManager.GetString("DoorRollBluetoothKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rolls the bluetooth keys on this door and all doors in the same bundle to new values.  This action is destructive and users will need a new key sometimes resulting in door access issues.  Use this tool with caution.  Would you like to roll the bundle keys on this door?.
        /// </summary>
        public static string DoorRollBluetoothKeyTooltip {
            get {
                return ResourceManager.GetString("DoorRollBluetoothKeyTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Roll bundle key.
        /// </summary>
        public static string DoorRollBundleKey {
            get {
                return ResourceManager.GetString("DoorRollBundleKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rolls the bundle key on this door and all doors in the same bundle to new values.  This action is destructive and users will need a new key sometimes resulting in door access issues.  Use this tool with caution.  Would you like to roll the bundle keys on this door?.
        /// </summary>
        public static string DoorRollBundleKeyTooltip {
            get {
                return ResourceManager.GetString("DoorRollBundleKeyTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Doors.
        /// </summary>
        public static string Doors {
            get {
                return ResourceManager.GetString("Doors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to + Add new location.
        /// </summary>
        public static string DoorsAddNewLocation {
            get {
                return ResourceManager.GetString("DoorsAddNewLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock to activate on Auth Failed.
        /// </summary>
        public static string DoorsAuthenticationFailedLockdown {
            get {
                return ResourceManager.GetString("DoorsAuthenticationFailedLockdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Door.
        /// </summary>
        public static string DoorSaved {
            get {
                return ResourceManager.GetString("DoorSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The door has been saved.
        /// </summary>
        public static string DoorSavedDesc {
            get {
                return ResourceManager.GetString("DoorSavedDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door has been saved.
        /// </summary>
        public static string DoorSavedTitle {
            get {
                return ResourceManager.GetString("DoorSavedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error saving door.
        /// </summary>
        public static string DoorSaveError {
            get {
                return ResourceManager.GetString("DoorSaveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to . ‚Üê.
        /// </summary>
        public static string DoorsBackText {
            get {
                return ResourceManager.GetString("DoorsBackText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Doors.
        /// </summary>
        public static string DoorsBreadcrumb {
            get {
                return ResourceManager.GetString("DoorsBreadcrumb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have Successfully assigned the camera to the door.
        /// </summary>
        public static string DoorsCameraAdded {
            get {
                return ResourceManager.GetString("DoorsCameraAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancelling lockdown ....
        /// </summary>
        public static string DoorsCancellingLockdown {
            get {
                return ResourceManager.GetString("DoorsCancellingLockdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calendar ID.
        /// </summary>
        public static string DoorSearchablePropertiesCalendarId {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesCalendarId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Card Only Time Schedule ID.
        /// </summary>
        public static string DoorSearchablePropertiesCardOnlyTimeScheduleId {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesCardOnlyTimeScheduleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;First Person In&quot; Support.
        /// </summary>
        public static string DoorSearchablePropertiesFirstPersonIn {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesFirstPersonIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Installation Date.
        /// </summary>
        public static string DoorSearchablePropertiesInstallationDate {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesInstallationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Last Update Date/Time.
        /// </summary>
        public static string DoorSearchablePropertiesLastUpdateDateTime {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesLastUpdateDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Model.
        /// </summary>
        public static string DoorSearchablePropertiesLockModel {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesLockModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Battery Last Changed.
        /// </summary>
        public static string DoorSearchablePropertiesMinimumBatteryLastChanged {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesMinimumBatteryLastChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimum Validation Date.
        /// </summary>
        public static string DoorSearchablePropertiesMinimumValidationDate {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesMinimumValidationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string DoorSearchablePropertiesName {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable/Toggle Delay.
        /// </summary>
        public static string DoorSearchablePropertiesToggleEnableTimeScheduleId {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesToggleEnableTimeScheduleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlock delay Schedule ID.
        /// </summary>
        public static string DoorSearchablePropertiesUnlockTimeScheduleId {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesUnlockTimeScheduleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Update Required.
        /// </summary>
        public static string DoorSearchablePropertiesUpdateRequired {
            get {
                return ResourceManager.GetString("DoorSearchablePropertiesUpdateRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select Camera.
        /// </summary>
        public static string DoorSelectCamera {
            get {
                return ResourceManager.GetString("DoorSelectCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Series Resistor.
        /// </summary>
        public static string DoorSeriesResistorlbl {
            get {
                return ResourceManager.GetString("DoorSeriesResistorlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera was not assigned to this door. Hint, a camera can only be assigned to one door at time. Please check the camera is removed from any other doors.
        /// </summary>
        public static string DoorsErrorAddingCamera {
            get {
                return ResourceManager.GetString("DoorsErrorAddingCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when loading the camera for this door.
        /// </summary>
        public static string DoorsErrorLoadingCameras {
            get {
                return ResourceManager.GetString("DoorsErrorLoadingCameras", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when returning the filtered door locations.
        /// </summary>
        public static string DoorsErrorReturningFiltered {
            get {
                return ResourceManager.GetString("DoorsErrorReturningFiltered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when setting the isconnected state for the record.
        /// </summary>
        public static string DoorsErrorSettingIsConnected {
            get {
                return ResourceManager.GetString("DoorsErrorSettingIsConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when setting the isonline state for the record.
        /// </summary>
        public static string DoorsErrorSettingIsOnline {
            get {
                return ResourceManager.GetString("DoorsErrorSettingIsOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when setting the new lockdown state.
        /// </summary>
        public static string DoorsErrorSettingLockdown {
            get {
                return ResourceManager.GetString("DoorsErrorSettingLockdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error(s) loading cameras for doors. Error(s): {0}.
        /// </summary>
        public static string DoorsErrorsLoadingCamerasForDoors {
            get {
                return ResourceManager.GetString("DoorsErrorsLoadingCamerasForDoors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Settings.
        /// </summary>
        public static string DoorSettings {
            get {
                return ResourceManager.GetString("DoorSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following doors have been removed: {0}.
        /// </summary>
        public static string DoorsFollowingRemoved {
            get {
                return ResourceManager.GetString("DoorsFollowingRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to General.
        /// </summary>
        public static string DoorsGeneral {
            get {
                return ResourceManager.GetString("DoorsGeneral", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Doors.
        /// </summary>
        public static string Doorshdr {
            get {
                return ResourceManager.GetString("Doorshdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import doors.
        /// </summary>
        public static string DoorsImportDoors {
            get {
                return ResourceManager.GetString("DoorsImportDoors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lockdown Status.
        /// </summary>
        public static string DoorsLockdownStatus {
            get {
                return ResourceManager.GetString("DoorsLockdownStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lockdown has been successfully cancelled.
        /// </summary>
        public static string DoorsLockdownSuccessfullyCancelled {
            get {
                return ResourceManager.GetString("DoorsLockdownSuccessfullyCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No door has been selected to remove.
        /// </summary>
        public static string DoorsNoDoorSelected {
            get {
                return ResourceManager.GetString("DoorsNoDoorSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote Door Sync.
        /// </summary>
        public static string DoorsRemoteDoorSync {
            get {
                return ResourceManager.GetString("DoorsRemoteDoorSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removed {0}.
        /// </summary>
        public static string DoorsRemovedTotal {
            get {
                return ResourceManager.GetString("DoorsRemovedTotal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Saved see Door Navigation Menu for Door Info.
        /// </summary>
        public static string DoorsSaveConfirm {
            get {
                return ResourceManager.GetString("DoorsSaveConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error saving door.
        /// </summary>
        public static string DoorsSaveError {
            get {
                return ResourceManager.GetString("DoorsSaveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search Doors.
        /// </summary>
        public static string DoorsSearch {
            get {
                return ResourceManager.GetString("DoorsSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select the doors you wish to remove from this group. .
        /// </summary>
        public static string DoorsSelectedDoors {
            get {
                return ResourceManager.GetString("DoorsSelectedDoors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lockdown.
        /// </summary>
        public static string DoorStateLockdown {
            get {
                return ResourceManager.GetString("DoorStateLockdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Momentary Unlock.
        /// </summary>
        public static string DoorStateMomentaryUnlockState {
            get {
                return ResourceManager.GetString("DoorStateMomentaryUnlockState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlocked.
        /// </summary>
        public static string DoorStateNormal {
            get {
                return ResourceManager.GetString("DoorStateNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Privacy.
        /// </summary>
        public static string DoorStatePrivacy {
            get {
                return ResourceManager.GetString("DoorStatePrivacy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string DoorStateUnassigned {
            get {
                return ResourceManager.GetString("DoorStateUnassigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locked.
        /// </summary>
        public static string DoorStateUnlock {
            get {
                return ResourceManager.GetString("DoorStateUnlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End of line supervision.
        /// </summary>
        public static string DoorSupervisionlbl {
            get {
                return ResourceManager.GetString("DoorSupervisionlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video Integration.
        /// </summary>
        public static string DoorsVideoIntegration {
            get {
                return ResourceManager.GetString("DoorsVideoIntegration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Extinguished.
        /// </summary>
        public static string DoorTimeExtinguishedlbl {
            get {
                return ResourceManager.GetString("DoorTimeExtinguishedlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Illuminated.
        /// </summary>
        public static string DoorTimeIlluminatedlbl {
            get {
                return ResourceManager.GetString("DoorTimeIlluminatedlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable/Toggle Delay Timer.
        /// </summary>
        public static string DoorToggleDelayTimelbl {
            get {
                return ResourceManager.GetString("DoorToggleDelayTimelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock/Unlock.
        /// </summary>
        public static string DoorToggleLockUnlock {
            get {
                return ResourceManager.GetString("DoorToggleLockUnlock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door type*.
        /// </summary>
        public static string DoorTypelbl {
            get {
                return ResourceManager.GetString("DoorTypelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline.
        /// </summary>
        public static string DoorTypeOffline {
            get {
                return ResourceManager.GetString("DoorTypeOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Online.
        /// </summary>
        public static string DoorTypeOnline {
            get {
                return ResourceManager.GetString("DoorTypeOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unassigned.
        /// </summary>
        public static string DoorTypeUnassigned {
            get {
                return ResourceManager.GetString("DoorTypeUnassigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door unavailable.
        /// </summary>
        public static string DoorUnavailable {
            get {
                return ResourceManager.GetString("DoorUnavailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlock Schedule*.
        /// </summary>
        public static string DoorUnlockSchedulelbl {
            get {
                return ResourceManager.GetString("DoorUnlockSchedulelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid access attempts.
        /// </summary>
        public static string DoorValidAccessAttemptslbl {
            get {
                return ResourceManager.GetString("DoorValidAccessAttemptslbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door was removed by Operator.
        /// </summary>
        public static string DoorWasRemovedByOperator {
            get {
                return ResourceManager.GetString("DoorWasRemovedByOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download config.
        /// </summary>
        public static string DownloadConfigTooltip {
            get {
                return ResourceManager.GetString("DownloadConfigTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download configuration.
        /// </summary>
        public static string DownloadConfiguration {
            get {
                return ResourceManager.GetString("DownloadConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download the configuration set in control center to the door lock.
        /// </summary>
        public static string DownloadConfigurationTooltip {
            get {
                return ResourceManager.GetString("DownloadConfigurationTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        public static string DPS_OptionsDisabled {
            get {
                return ResourceManager.GetString("DPS_OptionsDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normally Closed.
        /// </summary>
        public static string DPS_OptionsNormallyClosed {
            get {
                return ResourceManager.GetString("DPS_OptionsNormallyClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normally Open.
        /// </summary>
        public static string DPS_OptionsNormallyOpen {
            get {
                return ResourceManager.GetString("DPS_OptionsNormallyOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal quality.
        /// </summary>
        public static string dsfa {
            get {
                return ResourceManager.GetString("dsfa", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Access Profile.
        /// </summary>
        public static string EditAccessProfile {
            get {
                return ResourceManager.GetString("EditAccessProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit.
        /// </summary>
        public static string Editbtn {
            get {
                return ResourceManager.GetString("Editbtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Credential.
        /// </summary>
        public static string EditCredential {
            get {
                return ResourceManager.GetString("EditCredential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default value (optional).
        /// </summary>
        public static string EditCustomField_DefaultValue {
            get {
                return ResourceManager.GetString("EditCustomField_DefaultValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display name*.
        /// </summary>
        public static string EditCustomField_DisplayName {
            get {
                return ResourceManager.GetString("EditCustomField_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to update custom fields.
        /// </summary>
        public static string EditCustomField_JsonMutation_Error {
            get {
                return ResourceManager.GetString("EditCustomField_JsonMutation_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property name (auto-generated, click to edit).
        /// </summary>
        public static string EditCustomField_PropertyName {
            get {
                return ResourceManager.GetString("EditCustomField_PropertyName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The property name is the unique identifier for this field and cannot be changed after creation.
        /// </summary>
        public static string EditCustomField_PropertyName_Info {
            get {
                return ResourceManager.GetString("EditCustomField_PropertyName_Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This custom field already exists.
        /// </summary>
        public static string EditCustomField_PropertyName_Validation_Duplicate {
            get {
                return ResourceManager.GetString("EditCustomField_PropertyName_Validation_Duplicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A unique name will be generated.
        /// </summary>
        public static string EditCustomField_PropertyName_Validation_Empty {
            get {
                return ResourceManager.GetString("EditCustomField_PropertyName_Validation_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property name must contain only letters, numbers, underscores, and hyphens.
        /// </summary>
        public static string EditCustomField_PropertyName_Validation_InvalidFormat {
            get {
                return ResourceManager.GetString("EditCustomField_PropertyName_Validation_InvalidFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string EditCustomField_Remove {
            get {
                return ResourceManager.GetString("EditCustomField_Remove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to remove this custom field and all associated data? This action cannot be undone..
        /// </summary>
        public static string EditCustomField_Remove_Confirm_Message {
            get {
                return ResourceManager.GetString("EditCustomField_Remove_Confirm_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove Custom Field.
        /// </summary>
        public static string EditCustomField_Remove_Confirm_Title {
            get {
                return ResourceManager.GetString("EditCustomField_Remove_Confirm_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You do not have permission to remove custom field..
        /// </summary>
        public static string EditCustomField_Remove_NoPermission {
            get {
                return ResourceManager.GetString("EditCustomField_Remove_NoPermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The original name will be saved as the display name. You can change the display name afterwards if needed..
        /// </summary>
        public static string EditCustomField_RenamePropertyName_Description {
            get {
                return ResourceManager.GetString("EditCustomField_RenamePropertyName_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename Property Name.
        /// </summary>
        public static string EditCustomField_RenamePropertyName_Title {
            get {
                return ResourceManager.GetString("EditCustomField_RenamePropertyName_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename property name.
        /// </summary>
        public static string EditCustomField_RenamePropertyName_Tooltip {
            get {
                return ResourceManager.GetString("EditCustomField_RenamePropertyName_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property source*.
        /// </summary>
        public static string EditCustomField_Source {
            get {
                return ResourceManager.GetString("EditCustomField_Source", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Egress cancels lockdown.
        /// </summary>
        public static string EgressCancelsLockdownlbl {
            get {
                return ResourceManager.GetString("EgressCancelsLockdownlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email.
        /// </summary>
        public static string Emailhdr {
            get {
                return ResourceManager.GetString("Emailhdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Email*.
        /// </summary>
        public static string Emaillbl {
            get {
                return ResourceManager.GetString("Emaillbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable.
        /// </summary>
        public static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Reader Configuration Posting.
        /// </summary>
        public static string EnableConfigureController {
            get {
                return ResourceManager.GetString("EnableConfigureController", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string Enabledhdr {
            get {
                return ResourceManager.GetString("Enabledhdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string Enabledlbl {
            get {
                return ResourceManager.GetString("Enabledlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable Event Recording.
        /// </summary>
        public static string EnableEventRecordingToCardlbl {
            get {
                return ResourceManager.GetString("EnableEventRecordingToCardlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encrypt Reader Communications.
        /// </summary>
        public static string EncryptReaderCommunicationslbl {
            get {
                return ResourceManager.GetString("EncryptReaderCommunicationslbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End.
        /// </summary>
        public static string End {
            get {
                return ResourceManager.GetString("End", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error cancelling lockdown.
        /// </summary>
        public static string ErrorCancellingLockdown {
            get {
                return ResourceManager.GetString("ErrorCancellingLockdown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred loading the enabled value for the record.
        /// </summary>
        public static string ErrorLoadingEnabledState {
            get {
                return ResourceManager.GetString("ErrorLoadingEnabledState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Something went wrong when trying to connect.
        /// </summary>
        public static string ErrorTryingToConnect {
            get {
                return ResourceManager.GetString("ErrorTryingToConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Code.
        /// </summary>
        public static string EventCodehdr {
            get {
                return ResourceManager.GetString("EventCodehdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Code*.
        /// </summary>
        public static string EventCodelbl {
            get {
                return ResourceManager.GetString("EventCodelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Accessed.
        /// </summary>
        public static string EventCodeTypeACCESSED {
            get {
                return ResourceManager.GetString("EventCodeTypeACCESSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alerts.
        /// </summary>
        public static string EventCodeTypeALERTS {
            get {
                return ResourceManager.GetString("EventCodeTypeALERTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Communications.
        /// </summary>
        public static string EventCodeTypeCOMMUNICATIONS {
            get {
                return ResourceManager.GetString("EventCodeTypeCOMMUNICATIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contact Point.
        /// </summary>
        public static string EventCodeTypeCONTACT_POINT {
            get {
                return ResourceManager.GetString("EventCodeTypeCONTACT_POINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Alert.
        /// </summary>
        public static string EventCodeTypeDOOR_ALERT {
            get {
                return ResourceManager.GetString("EventCodeTypeDOOR_ALERT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed.
        /// </summary>
        public static string EventCodeTypeFAILED {
            get {
                return ResourceManager.GetString("EventCodeTypeFAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Access.
        /// </summary>
        public static string EventCodeTypeINVALID_ACCESS {
            get {
                return ResourceManager.GetString("EventCodeTypeINVALID_ACCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Added.
        /// </summary>
        public static string EventCodeTypeITEM_ADDED {
            get {
                return ResourceManager.GetString("EventCodeTypeITEM_ADDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Created.
        /// </summary>
        public static string EventCodeTypeITEM_CREATED {
            get {
                return ResourceManager.GetString("EventCodeTypeITEM_CREATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Deleted.
        /// </summary>
        public static string EventCodeTypeITEM_DELETED {
            get {
                return ResourceManager.GetString("EventCodeTypeITEM_DELETED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Relationship Added.
        /// </summary>
        public static string EventCodeTypeITEM_RELATIONSHIP_ADDED {
            get {
                return ResourceManager.GetString("EventCodeTypeITEM_RELATIONSHIP_ADDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Relationship Removed.
        /// </summary>
        public static string EventCodeTypeITEM_RELATIONSHIP_REMOVED {
            get {
                return ResourceManager.GetString("EventCodeTypeITEM_RELATIONSHIP_REMOVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Removed.
        /// </summary>
        public static string EventCodeTypeITEM_REMOVED {
            get {
                return ResourceManager.GetString("EventCodeTypeITEM_REMOVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Item Updated.
        /// </summary>
        public static string EventCodeTypeITEM_UPDATED {
            get {
                return ResourceManager.GetString("EventCodeTypeITEM_UPDATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Code Type*.
        /// </summary>
        public static string EventCodeTypelbl {
            get {
                return ResourceManager.GetString("EventCodeTypelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Event.
        /// </summary>
        public static string EventCodeTypeLOCK_EVENT {
            get {
                return ResourceManager.GetString("EventCodeTypeLOCK_EVENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote Admin Action.
        /// </summary>
        public static string EventCodeTypeREMOTE_ADMIN_ACTION {
            get {
                return ResourceManager.GetString("EventCodeTypeREMOTE_ADMIN_ACTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Status.
        /// </summary>
        public static string EventCodeTypeREMOTE_LOCK_STATUS {
            get {
                return ResourceManager.GetString("EventCodeTypeREMOTE_LOCK_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid Access.
        /// </summary>
        public static string EventCodeTypeVALID_ACCESS {
            get {
                return ResourceManager.GetString("EventCodeTypeVALID_ACCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local Event Date/Time.
        /// </summary>
        public static string EventDateTimeLocalhdr {
            get {
                return ResourceManager.GetString("EventDateTimeLocalhdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Date/Time (UTC).
        /// </summary>
        public static string EventDateTimeUTChdr {
            get {
                return ResourceManager.GetString("EventDateTimeUTChdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Logs.
        /// </summary>
        public static string EventLogs {
            get {
                return ResourceManager.GetString("EventLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Name*.
        /// </summary>
        public static string EventNamelbl {
            get {
                return ResourceManager.GetString("EventNamelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access Profiles.
        /// </summary>
        public static string EventSourceTypeAccessProfile {
            get {
                return ResourceManager.GetString("EventSourceTypeAccessProfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audits.
        /// </summary>
        public static string EventSourceTypeAuditLog {
            get {
                return ResourceManager.GetString("EventSourceTypeAuditLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calendars.
        /// </summary>
        public static string EventSourceTypeCalendar {
            get {
                return ResourceManager.GetString("EventSourceTypeCalendar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Controllers.
        /// </summary>
        public static string EventSourceTypeController {
            get {
                return ResourceManager.GetString("EventSourceTypeController", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Credentials.
        /// </summary>
        public static string EventSourceTypeCredential {
            get {
                return ResourceManager.GetString("EventSourceTypeCredential", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Doors.
        /// </summary>
        public static string EventSourceTypeDoor {
            get {
                return ResourceManager.GetString("EventSourceTypeDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Groups.
        /// </summary>
        public static string EventSourceTypeDoorGroup {
            get {
                return ResourceManager.GetString("EventSourceTypeDoorGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Audits.
        /// </summary>
        public static string EventSourceTypeLockAudit {
            get {
                return ResourceManager.GetString("EventSourceTypeLockAudit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock Audit Batches.
        /// </summary>
        public static string EventSourceTypeLockAuditBatch {
            get {
                return ResourceManager.GetString("EventSourceTypeLockAuditBatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operators.
        /// </summary>
        public static string EventSourceTypeOperator {
            get {
                return ResourceManager.GetString("EventSourceTypeOperator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operator MPDs.
        /// </summary>
        public static string EventSourceTypeOperatorMPD {
            get {
                return ResourceManager.GetString("EventSourceTypeOperatorMPD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operator Roles.
        /// </summary>
        public static string EventSourceTypeOperatorRole {
            get {
                return ResourceManager.GetString("EventSourceTypeOperatorRole", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other.
        /// </summary>
        public static string EventSourceTypeOther {
            get {
                return ResourceManager.GetString("EventSourceTypeOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Events.
        /// </summary>
        public static string EventSourceTypeSystemEvents {
            get {
                return ResourceManager.GetString("EventSourceTypeSystemEvents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time Schedules.
        /// </summary>
        public static string EventSourceTypeTimeSchedule {
            get {
                return ResourceManager.GetString("EventSourceTypeTimeSchedule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users.
        /// </summary>
        public static string EventSourceTypeUser {
            get {
                return ResourceManager.GetString("EventSourceTypeUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Groups.
        /// </summary>
        public static string EventSourceTypeUserGroup {
            get {
                return ResourceManager.GetString("EventSourceTypeUserGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Every.
        /// </summary>
        public static string Every {
            get {
                return ResourceManager.GetString("Every", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit.
        /// </summary>
        public static string Exithdr {
            get {
                return ResourceManager.GetString("Exithdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiration Date.
        /// </summary>
        public static string ExpirationDate {
            get {
                return ResourceManager.GetString("ExpirationDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiration Date*.
        /// </summary>
        public static string ExpirationDatelbl {
            get {
                return ResourceManager.GetString("ExpirationDatelbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expiration*.
        /// </summary>
        public static string Expirationlbl {
            get {
                return ResourceManager.GetString("Expirationlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expired.
        /// </summary>
        public static string Expired {
            get {
                return ResourceManager.GetString("Expired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export.
        /// </summary>
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ExternalId,Name,DeviceId,Type,ModelType.
        /// </summary>
        public static string ExportCSVHeader {
            get {
                return ResourceManager.GetString("ExportCSVHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following locks were skipped due to no changed data to be exported: {0}.
        /// </summary>
        public static string ExportSkippedDoors {
            get {
                return ResourceManager.GetString("ExportSkippedDoors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following user groups were skipped due to no changed data to be exported: {0}.
        /// </summary>
        public static string ExportSkippedUserGroups {
            get {
                return ResourceManager.GetString("ExportSkippedUserGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following users were skipped due to no changed data to be exported: {0}.
        /// </summary>
        public static string ExportSkippedUsers {
            get {
                return ResourceManager.GetString("ExportSkippedUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External LED.
        /// </summary>
        public static string ExteriorLEDlbl {
            get {
                return ResourceManager.GetString("ExteriorLEDlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External Id.
        /// </summary>
        public static string ExternalIdhdr {
            get {
                return ResourceManager.GetString("ExternalIdhdr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External Id*.
        /// </summary>
        public static string ExternalIdlbl {
            get {
                return ResourceManager.GetString("ExternalIdlbl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail As Is.
        /// </summary>
        public static string FailureConditionFailAsIs {
            get {
                return ResourceManager.GetString("FailureConditionFailAsIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fail Safe.
        /// </summary>
        public static string FailureConditionFailSafe {
            get {
                return ResourceManager.GetString("FailureConditionFailSafe", resourceCulture);
            }
        }
    }
}

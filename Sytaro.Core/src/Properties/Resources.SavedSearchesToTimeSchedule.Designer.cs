namespace Sytaro.Core.Properties {
    public partial class Resources {

        public static string SavedSearches {
            get {
                return ResourceManager.GetString("SavedSearches", resourceCulture);
            }
        }

        public static string SavedSearcheshdr {
            get {
                return ResourceManager.GetString("SavedSearcheshdr", resourceCulture);
            }
        }

        public static string SaveNow {
            get {
                return ResourceManager.GetString("SaveNow", resourceCulture);
            }
        }
        
        public static string SaveResults {
            get {
                return ResourceManager.GetString("SaveResults", resourceCulture);
            }
        }
        
        public static string ScanWithSytaro {
            get {
                return ResourceManager.GetString("ScanWithSytaro", resourceCulture);
            }
        }
        
        public static string ScanWithSytaroMobileApp {
            get {
                return ResourceManager.GetString("ScanWithSytaroMobileApp", resourceCulture);
            }
        }
        
        public static string Search {
            get {
                return ResourceManager.GetString("Search", resourceCulture);
            }
        }
        
        public static string Search_ {
            get {
                return ResourceManager.GetString("Search_", resourceCulture);
            }
        }
        
        public static string SearchAccessProfiles {
            get {
                return ResourceManager.GetString("SearchAccessProfiles", resourceCulture);
            }
        }
        
        public static string SearchApplicationhdr {
            get {
                return ResourceManager.GetString("SearchApplicationhdr", resourceCulture);
            }
        }
        
        public static string SearchApplicationW {
            get {
                return ResourceManager.GetString("SearchApplicationW", resourceCulture);
            }
        }
        
        public static string SearchControllers {
            get {
                return ResourceManager.GetString("SearchControllers", resourceCulture);
            }
        }

        public static string SearchCredentials {
            get {
                return ResourceManager.GetString("SearchCredentials", resourceCulture);
            }
        }

        public static string SearchName {
            get {
                return ResourceManager.GetString("SearchName", resourceCulture);
            }
        }
        
        public static string SearchResultshdr {
            get {
                return ResourceManager.GetString("SearchResultshdr", resourceCulture);
            }
        }
        
        public static string SearchUsersW {
            get {
                return ResourceManager.GetString("SearchUsersW", resourceCulture);
            }
        }
        
        public static string SearchW {
            get {
                return ResourceManager.GetString("SearchW", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string SelectAccessProfileW {
            get {
                return ResourceManager.GetString("SelectAccessProfileW", resourceCulture);
            }
        }
        
        public static string SelectCountry {
            get {
                return ResourceManager.GetString("SelectCountry", resourceCulture);
            }
        }
        
        public static string SelectDeliveryMethod {
            get {
                return ResourceManager.GetString("SelectDeliveryMethod", resourceCulture);
            }
        }
        
        public static string SelectDeliveryMethodW {
            get {
                return ResourceManager.GetString("SelectDeliveryMethodW", resourceCulture);
            }
        }
        
        public static string SelectDoor {
            get {
                return ResourceManager.GetString("SelectDoor", resourceCulture);
            }
        }
        
        public static string SelectDoorGroup {
            get {
                return ResourceManager.GetString("SelectDoorGroup", resourceCulture);
            }
        }
        
        public static string SelectPostalCode {
            get {
                return ResourceManager.GetString("SelectPostalCode", resourceCulture);
            }
        }
        
        public static string SelectTimeSchedule {
            get {
                return ResourceManager.GetString("SelectTimeSchedule", resourceCulture);
            }
        }
        
        public static string SelectUserAssignCredentiallbl {
            get {
                return ResourceManager.GetString("SelectUserAssignCredentiallbl", resourceCulture);
            }
        }
        
        public static string SelectUserlbl {
            get {
                return ResourceManager.GetString("SelectUserlbl", resourceCulture);
            }
        }
        
        public static string SelectUserW {
            get {
                return ResourceManager.GetString("SelectUserW", resourceCulture);
            }
        }
        
        public static string SeriesResistorlbl {
            get {
                return ResourceManager.GetString("SeriesResistorlbl", resourceCulture);
            }
        }

        public static string ServerStatuslbl {
            get {
                return ResourceManager.GetString("ServerStatuslbl", resourceCulture);
            }
        }
        
        public static string ServiceSecurePortlbl {
            get {
                return ResourceManager.GetString("ServiceSecurePortlbl", resourceCulture);
            }
        }
        
        public static string ServiceUnsecurePortlbl {
            get {
                return ResourceManager.GetString("ServiceUnsecurePortlbl", resourceCulture);
            }
        }
        
        public static string SetPassword {
            get {
                return ResourceManager.GetString("SetPassword", resourceCulture);
            }
        }
        
        public static string SetPasswordIgnore {
            get {
                return ResourceManager.GetString("SetPasswordIgnore", resourceCulture);
            }
        }
        
        public static string SetPasswordMessage {
            get {
                return ResourceManager.GetString("SetPasswordMessage", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string Settings_Accesslbl {
            get {
                return ResourceManager.GetString("Settings_Accesslbl", resourceCulture);
            }
        }
        
        public static string Settings_AccessNotPermittedTimelbl {
            get {
                return ResourceManager.GetString("Settings_AccessNotPermittedTimelbl", resourceCulture);
            }
        }
        
        public static string Settings_AccessUnderDuresslbl {
            get {
                return ResourceManager.GetString("Settings_AccessUnderDuresslbl", resourceCulture);
            }
        }
        
        public static string Settings_AccessUnderDuressLockdownlbl {
            get {
                return ResourceManager.GetString("Settings_AccessUnderDuressLockdownlbl", resourceCulture);
            }
        }
        
        public static string Settings_AccessUnderLockdownlbl {
            get {
                return ResourceManager.GetString("Settings_AccessUnderLockdownlbl", resourceCulture);
            }
        }
        
        public static string Settings_AntipassbackViolationlbl {
            get {
                return ResourceManager.GetString("Settings_AntipassbackViolationlbl", resourceCulture);
            }
        }
        
        public static string Settings_AuditLog {
            get {
                return ResourceManager.GetString("Settings_AuditLog", resourceCulture);
            }
        }
        
        public static string Settings_AuditLogSaved {
            get {
                return ResourceManager.GetString("Settings_AuditLogSaved", resourceCulture);
            }
        }
        
        public static string Settings_BatteriesReplacedlbl {
            get {
                return ResourceManager.GetString("Settings_BatteriesReplacedlbl", resourceCulture);
            }
        }
        
        public static string Settings_BatteryFailureFaillbl {
            get {
                return ResourceManager.GetString("Settings_BatteryFailureFaillbl", resourceCulture);
            }
        }
        
        public static string Settings_BatteryFailureFailSafelbl {
            get {
                return ResourceManager.GetString("Settings_BatteryFailureFailSafelbl", resourceCulture);
            }
        }
        
        public static string Settings_BatteryFailureFailSecurelbl {
            get {
                return ResourceManager.GetString("Settings_BatteryFailureFailSecurelbl", resourceCulture);
            }
        }
        
        public static string Settings_CardFormatNotSupportedlbl {
            get {
                return ResourceManager.GetString("Settings_CardFormatNotSupportedlbl", resourceCulture);
            }
        }
        
        public static string Settings_CommunicationLostSytaroHostlbl {
            get {
                return ResourceManager.GetString("Settings_CommunicationLostSytaroHostlbl", resourceCulture);
            }
        }
        
        public static string Settings_CommunicationLostToReaderlbl {
            get {
                return ResourceManager.GetString("Settings_CommunicationLostToReaderlbl", resourceCulture);
            }
        }
        
        public static string Settings_CommunicationRestoredSytaroHostlbl {
            get {
                return ResourceManager.GetString("Settings_CommunicationRestoredSytaroHostlbl", resourceCulture);
            }
        }
        
        public static string Settings_CommunicationRestoredReaderlbl {
            get {
                return ResourceManager.GetString("Settings_CommunicationRestoredReaderlbl", resourceCulture);
            }
        }
        
        public static string Settings_Communications {
            get {
                return ResourceManager.GetString("Settings_Communications", resourceCulture);
            }
        }
        
        public static string Settings_CredentialDefaults {
            get {
                return ResourceManager.GetString("Settings_CredentialDefaults", resourceCulture);
            }
        }
        
        public static string Settings_CredentialDefaultsSaved {
            get {
                return ResourceManager.GetString("Settings_CredentialDefaultsSaved", resourceCulture);
            }
        }
        
        public static string Settings_CredentialHasExpiredlbl {
            get {
                return ResourceManager.GetString("Settings_CredentialHasExpiredlbl", resourceCulture);
            }
        }
        
        public static string Settings_CredentialNotLockPermissionslbl {
            get {
                return ResourceManager.GetString("Settings_CredentialNotLockPermissionslbl", resourceCulture);
            }
        }
        
        public static string Settings_CredentialNotYetActivatedlbl {
            get {
                return ResourceManager.GetString("Settings_CredentialNotYetActivatedlbl", resourceCulture);
            }
        }
        
        public static string Settings_CriticalBatteryWarninglbl {
            get {
                return ResourceManager.GetString("Settings_CriticalBatteryWarninglbl", resourceCulture);
            }
        }
        
        public static string Settings_CustomField {
            get {
                return ResourceManager.GetString("Settings_CustomField", resourceCulture);
            }
        }

        public static string Settings_CustomField_Validation_ErrorFormat {
            get {
                return ResourceManager.GetString("Settings_CustomField_Validation_ErrorFormat", resourceCulture);
            }
        }

        public static string Settings_CustomFieldSaved {
            get {
                return ResourceManager.GetString("Settings_CustomFieldSaved", resourceCulture);
            }
        }
        
        public static string Settings_DigitalId {
            get {
                return ResourceManager.GetString("Settings_DigitalId", resourceCulture);
            }
        }
        
        public static string Settings_DigitalIdSaved {
            get {
                return ResourceManager.GetString("Settings_DigitalIdSaved", resourceCulture);
            }
        }
        
        public static string Settings_DisplayLanguagelbl {
            get {
                return ResourceManager.GetString("Settings_DisplayLanguagelbl", resourceCulture);
            }
        }
        
        public static string Settings_DodActivelbl {
            get {
                return ResourceManager.GetString("Settings_DodActivelbl", resourceCulture);
            }
        }
        
        public static string Settings_DodFaultOpenlbl {
            get {
                return ResourceManager.GetString("Settings_DodFaultOpenlbl", resourceCulture);
            }
        }
        
        public static string Settings_DodFaultShortlbl {
            get {
                return ResourceManager.GetString("Settings_DodFaultShortlbl", resourceCulture);
            }
        }
        
        public static string Settings_DodSecurelbl {
            get {
                return ResourceManager.GetString("Settings_DodSecurelbl", resourceCulture);
            }
        }
        
        public static string Settings_DoorAlerts {
            get {
                return ResourceManager.GetString("Settings_DoorAlerts", resourceCulture);
            }
        }
        
        public static string Settings_DoorAlertsDoorForcedOpenCancellbl {
            get {
                return ResourceManager.GetString("Settings_DoorAlertsDoorForcedOpenCancellbl", resourceCulture);
            }
        }
        
        public static string Settings_DoorAlertsDoorForcedOpenlbl {
            get {
                return ResourceManager.GetString("Settings_DoorAlertsDoorForcedOpenlbl", resourceCulture);
            }
        }
        
        public static string Settings_DoorAlertsDoorHeldOpenCancellbl {
            get {
                return ResourceManager.GetString("Settings_DoorAlertsDoorHeldOpenCancellbl", resourceCulture);
            }
        }
        
        public static string Settings_DoorAlertsDoorHeldOpenlbl {
            get {
                return ResourceManager.GetString("Settings_DoorAlertsDoorHeldOpenlbl", resourceCulture);
            }
        }
        
        public static string Settings_DoorAlertsDoorTamperClosedlbl {
            get {
                return ResourceManager.GetString("Settings_DoorAlertsDoorTamperClosedlbl", resourceCulture);
            }
        }
        
        public static string Settings_DoorAlertsDoorTamperOpenlbl {
            get {
                return ResourceManager.GetString("Settings_DoorAlertsDoorTamperOpenlbl", resourceCulture);
            }
        }
        
        public static string Settings_DoorDefaults {
            get {
                return ResourceManager.GetString("Settings_DoorDefaults", resourceCulture);
            }
        }
        
        public static string Settings_DoorDefaultSaved {
            get {
                return ResourceManager.GetString("Settings_DoorDefaultSaved", resourceCulture);
            }
        }
        
        public static string Settings_DoorLockAuditEvent {
            get {
                return ResourceManager.GetString("Settings_DoorLockAuditEvent", resourceCulture);
            }
        }
        
        public static string Settings_DoorSettingsSave {
            get {
                return ResourceManager.GetString("Settings_DoorSettingsSave", resourceCulture);
            }
        }
        
        public static string Settings_EgressDetectedlbl {
            get {
                return ResourceManager.GetString("Settings_EgressDetectedlbl", resourceCulture);
            }
        }
        
        public static string Settings_Entrylbl {
            get {
                return ResourceManager.GetString("Settings_Entrylbl", resourceCulture);
            }
        }
        
        public static string Settings_EntryUnderDuresslbl {
            get {
                return ResourceManager.GetString("Settings_EntryUnderDuresslbl", resourceCulture);
            }
        }
        
        public static string Settings_EntryUnderDuressLockdownlbl {
            get {
                return ResourceManager.GetString("Settings_EntryUnderDuressLockdownlbl", resourceCulture);
            }
        }
        
        public static string Settings_EntryUnderLockdownlbl {
            get {
                return ResourceManager.GetString("Settings_EntryUnderLockdownlbl", resourceCulture);
            }
        }
        
        public static string Settings_Exitlbl {
            get {
                return ResourceManager.GetString("Settings_Exitlbl", resourceCulture);
            }
        }
        
        public static string Settings_ExitUnderDuresslbl {
            get {
                return ResourceManager.GetString("Settings_ExitUnderDuresslbl", resourceCulture);
            }
        }
        
        public static string Settings_ExitUnderDuressLockdownlbl {
            get {
                return ResourceManager.GetString("Settings_ExitUnderDuressLockdownlbl", resourceCulture);
            }
        }
        
        public static string Settings_ExitUnderLockdownlbl {
            get {
                return ResourceManager.GetString("Settings_ExitUnderLockdownlbl", resourceCulture);
            }
        }
        
        public static string Settings_FactoryDefaultResetlbl {
            get {
                return ResourceManager.GetString("Settings_FactoryDefaultResetlbl", resourceCulture);
            }
        }
        
        public static string Settings_GeneralSettings {
            get {
                return ResourceManager.GetString("Settings_GeneralSettings", resourceCulture);
            }
        }
        
        public static string Settings_InvalidAccessAccessEvents {
            get {
                return ResourceManager.GetString("Settings_InvalidAccessAccessEvents", resourceCulture);
            }
        }
        
        public static string Settings_InvalidSystemIDlbl {
            get {
                return ResourceManager.GetString("Settings_InvalidSystemIDlbl", resourceCulture);
            }
        }
        
        public static string Settings_LockDatabaseProgrammablelbl {
            get {
                return ResourceManager.GetString("Settings_LockDatabaseProgrammablelbl", resourceCulture);
            }
        }
        
        public static string Settings_LockdownCanceledlbl {
            get {
                return ResourceManager.GetString("Settings_LockdownCanceledlbl", resourceCulture);
            }
        }
        
        public static string Settings_LockdownInitiatedlbl {
            get {
                return ResourceManager.GetString("Settings_LockdownInitiatedlbl", resourceCulture);
            }
        }
        
        public static string Settings_LockEventslbl {
            get {
                return ResourceManager.GetString("Settings_LockEventslbl", resourceCulture);
            }
        }
        
        public static string Settings_LockParametersProgrammablelbl {
            get {
                return ResourceManager.GetString("Settings_LockParametersProgrammablelbl", resourceCulture);
            }
        }
        
        public static string Settings_LockProgramCodeFlashedlbl {
            get {
                return ResourceManager.GetString("Settings_LockProgramCodeFlashedlbl", resourceCulture);
            }
        }
        
        public static string Settings_LowBatteryWarninglbl {
            get {
                return ResourceManager.GetString("Settings_LowBatteryWarninglbl", resourceCulture);
            }
        }

        public static string Settings_MechanicalKeyAcceslbl {
            get {
                return ResourceManager.GetString("Settings_MechanicalKeyAcceslbl", resourceCulture);
            }
        }
        
        public static string Settings_NoAccessGrantedToThisDoorlbl {
            get {
                return ResourceManager.GetString("Settings_NoAccessGrantedToThisDoorlbl", resourceCulture);
            }
        }
        
        public static string Settings_PowerOnResetlbl {
            get {
                return ResourceManager.GetString("Settings_PowerOnResetlbl", resourceCulture);
            }
        }
        
        public static string Settings_RepeatedInvalidAttemptslbl {
            get {
                return ResourceManager.GetString("Settings_RepeatedInvalidAttemptslbl", resourceCulture);
            }
        }
        
        public static string Settings_RevalidationPeriodHasExpiredlbl {
            get {
                return ResourceManager.GetString("Settings_RevalidationPeriodHasExpiredlbl", resourceCulture);
            }
        }
        
        public static string Settings_RexActivelbl {
            get {
                return ResourceManager.GetString("Settings_RexActivelbl", resourceCulture);
            }
        }
        
        public static string Settings_RexFaultOpenlbl {
            get {
                return ResourceManager.GetString("Settings_RexFaultOpenlbl", resourceCulture);
            }
        }
        
        public static string Settings_RexFaultShortlbl {
            get {
                return ResourceManager.GetString("Settings_RexFaultShortlbl", resourceCulture);
            }
        }
        
        public static string Settings_RexSecurelbl {
            get {
                return ResourceManager.GetString("Settings_RexSecurelbl", resourceCulture);
            }
        }
        
        public static string Settings_Saved {
            get {
                return ResourceManager.GetString("Settings_Saved", resourceCulture);
            }
        }
        
        public static string Settings_SaveError {
            get {
                return ResourceManager.GetString("Settings_SaveError", resourceCulture);
            }
        }
        
        public static string Settings_System {
            get {
                return ResourceManager.GetString("Settings_System", resourceCulture);
            }
        }
        
        public static string Settings_TamperActivelbl {
            get {
                return ResourceManager.GetString("Settings_TamperActivelbl", resourceCulture);
            }
        }
        
        public static string Settings_TamperSecurelbl {
            get {
                return ResourceManager.GetString("Settings_TamperSecurelbl", resourceCulture);
            }
        }
        
        public static string Settings_TimeChangedlbl {
            get {
                return ResourceManager.GetString("Settings_TimeChangedlbl", resourceCulture);
            }
        }

        public static string Settings_ToggleLockedlbl {
            get {
                return ResourceManager.GetString("Settings_ToggleLockedlbl", resourceCulture);
            }
        }
        
        public static string Settings_ToggleUnlockedlbl {
            get {
                return ResourceManager.GetString("Settings_ToggleUnlockedlbl", resourceCulture);
            }
        }
        
        public static string Settings_ValidAccessEvents {
            get {
                return ResourceManager.GetString("Settings_ValidAccessEvents", resourceCulture);
            }
        }
        
        public static string SettingsAuditSettingsSaved {
            get {
                return ResourceManager.GetString("SettingsAuditSettingsSaved", resourceCulture);
            }
        }
        
        public static string SettingsAuditSettingsSavedDesc {
            get {
                return ResourceManager.GetString("SettingsAuditSettingsSavedDesc", resourceCulture);
            }
        }
        
        public static string SettingsCredentialSettingsSaved {
            get {
                return ResourceManager.GetString("SettingsCredentialSettingsSaved", resourceCulture);
            }
        }
        
        public static string SettingsCredentialSettingsSavedDesc {
            get {
                return ResourceManager.GetString("SettingsCredentialSettingsSavedDesc", resourceCulture);
            }
        }
        
        public static string SettingsCustomFieldSettingsSaved {
            get {
                return ResourceManager.GetString("SettingsCustomFieldSettingsSaved", resourceCulture);
            }
        }
        
        public static string SettingsCustomFieldSettingsSavedDesc {
            get {
                return ResourceManager.GetString("SettingsCustomFieldSettingsSavedDesc", resourceCulture);
            }
        }
        
        public static string SettingsDigitalIdSettingsSaved {
            get {
                return ResourceManager.GetString("SettingsDigitalIdSettingsSaved", resourceCulture);
            }
        }
        
        public static string SettingsDigitalIdSettingsSavedDesc {
            get {
                return ResourceManager.GetString("SettingsDigitalIdSettingsSavedDesc", resourceCulture);
            }
        }
        
        public static string SettingsDoorSettingsSaved {
            get {
                return ResourceManager.GetString("SettingsDoorSettingsSaved", resourceCulture);
            }
        }
        
        public static string SettingsDoorSettingsSavedDesc {
            get {
                return ResourceManager.GetString("SettingsDoorSettingsSavedDesc", resourceCulture);
            }
        }
        
        public static string ShareableData {
            get {
                return ResourceManager.GetString("ShareableData", resourceCulture);
            }
        }
        
        public static string ShareableData_CatalogHelp {
            get {
                return ResourceManager.GetString("ShareableData_CatalogHelp", resourceCulture);
            }
        }
        
        public static string ShareableData_ControllerLogs {
            get {
                return ResourceManager.GetString("ShareableData_ControllerLogs", resourceCulture);
            }
        }
        
        public static string ShareableData_EnableSharing {
            get {
                return ResourceManager.GetString("ShareableData_EnableSharing", resourceCulture);
            }
        }
        
        public static string ShareableData_Expiration1Hour {
            get {
                return ResourceManager.GetString("ShareableData_Expiration1Hour", resourceCulture);
            }
        }
        
        public static string ShareableData_Expiration1Week {
            get {
                return ResourceManager.GetString("ShareableData_Expiration1Week", resourceCulture);
            }
        }
        
        public static string ShareableData_Expiration24Hours {
            get {
                return ResourceManager.GetString("ShareableData_Expiration24Hours", resourceCulture);
            }
        }
        
        public static string ShareableData_Expiration30Minutes {
            get {
                return ResourceManager.GetString("ShareableData_Expiration30Minutes", resourceCulture);
            }
        }
        
        public static string ShareableData_Expiration48Hours {
            get {
                return ResourceManager.GetString("ShareableData_Expiration48Hours", resourceCulture);
            }
        }
        
        public static string ShareableData_FileExpiration {
            get {
                return ResourceManager.GetString("ShareableData_FileExpiration", resourceCulture);
            }
        }
        
        public static string ShareableData_HelpAdmin {
            get {
                return ResourceManager.GetString("ShareableData_HelpAdmin", resourceCulture);
            }
        }
        
        public static string ShareableData_HelpOverview {
            get {
                return ResourceManager.GetString("ShareableData_HelpOverview", resourceCulture);
            }
        }
        
        public static string ShareableData_Saved {
            get {
                return ResourceManager.GetString("ShareableData_Saved", resourceCulture);
            }
        }
        
        public static string ShareableData_SearchControllers {
            get {
                return ResourceManager.GetString("ShareableData_SearchControllers", resourceCulture);
            }
        }
        
        public static string ShareableData_ServerLogs {
            get {
                return ResourceManager.GetString("ShareableData_ServerLogs", resourceCulture);
            }
        }
        
        public static string ShareableData_ShareNow {
            get {
                return ResourceManager.GetString("ShareableData_ShareNow", resourceCulture);
            }
        }
        
        public static string ShareableData_ShareNowFailed {
            get {
                return ResourceManager.GetString("ShareableData_ShareNowFailed", resourceCulture);
            }
        }
        
        public static string ShareableData_ShareNowHelp {
            get {
                return ResourceManager.GetString("ShareableData_ShareNowHelp", resourceCulture);
            }
        }

        public static string ShareableData_ShareNowInProgress {
            get {
                return ResourceManager.GetString("ShareableData_ShareNowInProgress", resourceCulture);
            }
        }
        
        public static string ShareableData_ShareNowRequiresSave {
            get {
                return ResourceManager.GetString("ShareableData_ShareNowRequiresSave", resourceCulture);
            }
        }
        
        public static string ShareableData_ShareNowSelectItems {
            get {
                return ResourceManager.GetString("ShareableData_ShareNowSelectItems", resourceCulture);
            }
        }
        
        public static string ShareableData_ShareNowSuccess {
            get {
                return ResourceManager.GetString("ShareableData_ShareNowSuccess", resourceCulture);
            }
        }
        
        public static string ShellAddClientConfiguration {
            get {
                return ResourceManager.GetString("ShellAddClientConfiguration", resourceCulture);
            }
        }
        
        public static string ShellClientConfigurations {
            get {
                return ResourceManager.GetString("ShellClientConfigurations", resourceCulture);
            }
        }
        
        public static string ShellDeleteClientConfigurations_ {
            get {
                return ResourceManager.GetString("ShellDeleteClientConfigurations_", resourceCulture);
            }
        }
        
        public static string ShellEditClientConfigurations_ {
            get {
                return ResourceManager.GetString("ShellEditClientConfigurations_", resourceCulture);
            }
        }
        
        public static string ShellFailedLicense {
            get {
                return ResourceManager.GetString("ShellFailedLicense", resourceCulture);
            }
        }
        
        public static string ShellHomeDashboard {
            get {
                return ResourceManager.GetString("ShellHomeDashboard", resourceCulture);
            }
        }
        
        public static string ShellLoadLicense {
            get {
                return ResourceManager.GetString("ShellLoadLicense", resourceCulture);
            }
        }
        
        public static string ShellNotifcationFlyout {
            get {
                return ResourceManager.GetString("ShellNotifcationFlyout", resourceCulture);
            }
        }
        
        public static string ShellPinNotificationFlyout {
            get {
                return ResourceManager.GetString("ShellPinNotificationFlyout", resourceCulture);
            }
        }
        
        public static string ShellSettings {
            get {
                return ResourceManager.GetString("ShellSettings", resourceCulture);
            }
        }
        
        public static string ShellSignOut {
            get {
                return ResourceManager.GetString("ShellSignOut", resourceCulture);
            }
        }
        
        public static string ShellToggleFileMenu {
            get {
                return ResourceManager.GetString("ShellToggleFileMenu", resourceCulture);
            }
        }
        
        public static string ShellUSBDevice {
            get {
                return ResourceManager.GetString("ShellUSBDevice", resourceCulture);
            }
        }
        
        public static string ShellWindow {
            get {
                return ResourceManager.GetString("ShellWindow", resourceCulture);
            }
        }
        
        public static string SignOuthdr {
            get {
                return ResourceManager.GetString("SignOuthdr", resourceCulture);
            }
        }
        
        public static string Skip {
            get {
                return ResourceManager.GetString("Skip", resourceCulture);
            }
        }
        
        public static string Someone {
            get {
                return ResourceManager.GetString("Someone", resourceCulture);
            }
        }
        
        public static string SouceUserOperatorhdr {
            get {
                return ResourceManager.GetString("SouceUserOperatorhdr", resourceCulture);
            }
        }
        
        public static string SourceItemNamehdr {
            get {
                return ResourceManager.GetString("SourceItemNamehdr", resourceCulture);
            }
        }
        
        public static string SourceItemNamelbl {
            get {
                return ResourceManager.GetString("SourceItemNamelbl", resourceCulture);
            }
        }
        
        public static string SourceTypelbl {
            get {
                return ResourceManager.GetString("SourceTypelbl", resourceCulture);
            }
        }
        
        public static string SourceUserOperhdr {
            get {
                return ResourceManager.GetString("SourceUserOperhdr", resourceCulture);
            }
        }
        
        public static string SplashUpdatingDatabase {
            get {
                return ResourceManager.GetString("SplashUpdatingDatabase", resourceCulture);
            }
        }
        
        public static string StampedId {
            get {
                return ResourceManager.GetString("StampedId", resourceCulture);
            }
        }
        
        public static string StampedIdlbl {
            get {
                return ResourceManager.GetString("StampedIdlbl", resourceCulture);
            }
        }
        
        public static string Start {
            get {
                return ResourceManager.GetString("Start", resourceCulture);
            }
        }
        
        public static string Starting {
            get {
                return ResourceManager.GetString("Starting", resourceCulture);
            }
        }
        
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string Statushdr {
            get {
                return ResourceManager.GetString("Statushdr", resourceCulture);
            }
        }
        
        public static string Statuslbl {
            get {
                return ResourceManager.GetString("Statuslbl", resourceCulture);
            }
        }
        
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }

        public static string Supervisionlbl {
            get {
                return ResourceManager.GetString("Supervisionlbl", resourceCulture);
            }
        }
        
        public static string Thumbnailhdr {
            get {
                return ResourceManager.GetString("Thumbnailhdr", resourceCulture);
            }
        }
        
        public static string Thumbnailshdr {
            get {
                return ResourceManager.GetString("Thumbnailshdr", resourceCulture);
            }
        }
        
        public static string TimeExtinguishedlbl {
            get {
                return ResourceManager.GetString("TimeExtinguishedlbl", resourceCulture);
            }
        }
        
        public static string TimeIlluminatedlbl {
            get {
                return ResourceManager.GetString("TimeIlluminatedlbl", resourceCulture);
            }
        }
        
        public static string Timelbl {
            get {
                return ResourceManager.GetString("Timelbl", resourceCulture);
            }
        }
        
        public static string TimeSchduleDefaultNotes {
            get {
                return ResourceManager.GetString("TimeSchduleDefaultNotes", resourceCulture);
            }
        }
        
        public static string TimeSchduleModule {
            get {
                return ResourceManager.GetString("TimeSchduleModule", resourceCulture);
            }
        }
        
        public static string TimeSchedule {
            get {
                return ResourceManager.GetString("TimeSchedule", resourceCulture);
            }
        }
        
        public static string TimeSchedule_Always {
            get {
                return ResourceManager.GetString("TimeSchedule_Always", resourceCulture);
            }
        }
        
        public static string TimeSchedule_Never {
            get {
                return ResourceManager.GetString("TimeSchedule_Never", resourceCulture);
            }
        }
        
        public static string Timeschedule_Upper {
            get {
                return ResourceManager.GetString("Timeschedule_Upper", resourceCulture);
            }
        }
        
        public static string TimeScheduleAddTimeInterval {
            get {
                return ResourceManager.GetString("TimeScheduleAddTimeInterval", resourceCulture);
            }
        }
        
        public static string TimeScheduleCreateNew {
            get {
                return ResourceManager.GetString("TimeScheduleCreateNew", resourceCulture);
            }
        }
        
        public static string TimeScheduleDeleteConfirm {
            get {
                return ResourceManager.GetString("TimeScheduleDeleteConfirm", resourceCulture);
            }
        }
        
        public static string TimeScheduleDeleteConfirmDesc {
            get {
                return ResourceManager.GetString("TimeScheduleDeleteConfirmDesc", resourceCulture);
            }
        }
        
        public static string TimeScheduleDisplayName__ {
            get {
                return ResourceManager.GetString("TimeScheduleDisplayName__", resourceCulture);
            }
        }
        
        public static string TimeSchedulehdr {
            get {
                return ResourceManager.GetString("TimeSchedulehdr", resourceCulture);
            }
        }
        
        public static string TimeScheduleMidnight {
            get {
                return ResourceManager.GetString("TimeScheduleMidnight", resourceCulture);
            }
        }
        
        public static string TImeScheduleNA {
            get {
                return ResourceManager.GetString("TImeScheduleNA", resourceCulture);
            }
        }
        
        public static string TimeScheduleNewNameW {
            get {
                return ResourceManager.GetString("TimeScheduleNewNameW", resourceCulture);
            }
        }
        
        public static string TimeScheduleNoon {
            get {
                return ResourceManager.GetString("TimeScheduleNoon", resourceCulture);
            }
        }
        
        public static string TimeScheduleRemoveError {
            get {
                return ResourceManager.GetString("TimeScheduleRemoveError", resourceCulture);
            }
        }
        
        public static string TimeSchedules {
            get {
                return ResourceManager.GetString("TimeSchedules", resourceCulture);
            }
        }
        
        public static string TImeScheduleSaveError {
            get {
                return ResourceManager.GetString("TImeScheduleSaveError", resourceCulture);
            }
        }
        
        public static string TimeScheduleSearchTooltip {
            get {
                return ResourceManager.GetString("TimeScheduleSearchTooltip", resourceCulture);
            }
        }
    }
}

namespace Sytaro.Core.Properties {
    public partial class Resources {

        public static string Credential_AdditionalActions {
            get {
                return ResourceManager.GetString("Credential_AdditionalActions", resourceCulture);
            }
        }
        
        public static string Credential_AdvancedSearch {
            get {
                return ResourceManager.GetString("Credential_AdvancedSearch", resourceCulture);
            }
        }
        
        public static string Credential_CreateNewUser {
            get {
                return ResourceManager.GetString("Credential_CreateNewUser", resourceCulture);
            }
        }
        
        public static string Credential_Deleted {
            get {
                return ResourceManager.GetString("Credential_Deleted", resourceCulture);
            }
        }
        
        public static string Credential_DigitalId {
            get {
                return ResourceManager.GetString("Credential_DigitalId", resourceCulture);
            }
        }
        
        public static string Credential_EnableSwitchTechAdmin {
            get {
                return ResourceManager.GetString("Credential_EnableSwitchTechAdmin", resourceCulture);
            }
        }
        
        public static string Credential_ExternalId {
            get {
                return ResourceManager.GetString("Credential_ExternalId", resourceCulture);
            }
        }
        
        public static string Credential_MobileCredential {
            get {
                return ResourceManager.GetString("Credential_MobileCredential", resourceCulture);
            }
        }
        
        public static string Credential_MPDLabel {
            get {
                return ResourceManager.GetString("Credential_MPDLabel", resourceCulture);
            }
        }
        
        public static string Credential_Name {
            get {
                return ResourceManager.GetString("Credential_Name", resourceCulture);
            }
        }
        
        public static string Credential_PrivilegeSummary {
            get {
                return ResourceManager.GetString("Credential_PrivilegeSummary", resourceCulture);
            }
        }
        
        public static string Credential_PrivilegeUsageFormat {
            get {
                return ResourceManager.GetString("Credential_PrivilegeUsageFormat", resourceCulture);
            }
        }
        
        public static string Credential_RegistrationToken {
            get {
                return ResourceManager.GetString("Credential_RegistrationToken", resourceCulture);
            }
        }
        
        public static string CredentialAssignNewCredential {
            get {
                return ResourceManager.GetString("CredentialAssignNewCredential", resourceCulture);
            }
        }
        
        public static string CredentialAssignNewCredentialUser {
            get {
                return ResourceManager.GetString("CredentialAssignNewCredentialUser", resourceCulture);
            }
        }
        
        public static string CredentialCardUpdated {
            get {
                return ResourceManager.GetString("CredentialCardUpdated", resourceCulture);
            }
        }
        
        public static string CredentialCreateUserAssignlbl {
            get {
                return ResourceManager.GetString("CredentialCreateUserAssignlbl", resourceCulture);
            }
        }
        
        public static string CredentialEditablePropertiesBlacklist {
            get {
                return ResourceManager.GetString("CredentialEditablePropertiesBlacklist", resourceCulture);
            }
        }
        
        public static string CredentialEditablePropertiesExpirationDate {
            get {
                return ResourceManager.GetString("CredentialEditablePropertiesExpirationDate", resourceCulture);
            }
        }
        
        public static string CredentialEditablePropertiesMobileCredential {
            get {
                return ResourceManager.GetString("CredentialEditablePropertiesMobileCredential", resourceCulture);
            }
        }
        
        public static string CredentialEditablePropertiesName {
            get {
                return ResourceManager.GetString("CredentialEditablePropertiesName", resourceCulture);
            }
        }
        
        public static string CredentialEditablePropertiesUser {
            get {
                return ResourceManager.GetString("CredentialEditablePropertiesUser", resourceCulture);
            }
        }
        
        public static string CredentialErrorTimeout {
            get {
                return ResourceManager.GetString("CredentialErrorTimeout", resourceCulture);
            }
        }
        
        public static string CredentialErrorWrite {
            get {
                return ResourceManager.GetString("CredentialErrorWrite", resourceCulture);
            }
        }
        
        public static string CredentialErrorWrongCard {
            get {
                return ResourceManager.GetString("CredentialErrorWrongCard", resourceCulture);
            }
        }
        
        public static string CredentialModule {
            get {
                return ResourceManager.GetString("CredentialModule", resourceCulture);
            }
        }
        
        public static string CredentialName {
            get {
                return ResourceManager.GetString("CredentialName", resourceCulture);
            }
        }
        
        public static string CredentialNamehdr {
            get {
                return ResourceManager.GetString("CredentialNamehdr", resourceCulture);
            }
        }
        
        public static string CredentialNewCredential {
            get {
                return ResourceManager.GetString("CredentialNewCredential", resourceCulture);
            }
        }
        
        public static string CredentialNotAssigned {
            get {
                return ResourceManager.GetString("CredentialNotAssigned", resourceCulture);
            }
        }
        
        public static string CredentialReadCredential {
            get {
                return ResourceManager.GetString("CredentialReadCredential", resourceCulture);
            }
        }
        
        public static string CredentialRemoveConfirm {
            get {
                return ResourceManager.GetString("CredentialRemoveConfirm", resourceCulture);
            }
        }
        
        public static string CredentialRemoveConfirmCaution {
            get {
                return ResourceManager.GetString("CredentialRemoveConfirmCaution", resourceCulture);
            }
        }
        
        public static string CredentialRemoveConfirmDesc {
            get {
                return ResourceManager.GetString("CredentialRemoveConfirmDesc", resourceCulture);
            }
        }
        
        public static string Credentials {
            get {
                return ResourceManager.GetString("Credentials", resourceCulture);
            }
        }
        
        public static string CredentialSaveConfirm {
            get {
                return ResourceManager.GetString("CredentialSaveConfirm", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesActivationDate {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesActivationDate", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesBlacklist {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesBlacklist", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesCreatedDateTime {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesCreatedDateTime", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesCredentialId {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesCredentialId", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesExpirationDate {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesExpirationDate", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesModifiedDateTime {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesModifiedDateTime", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesName {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesName", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesRevalidationDate {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesRevalidationDate", resourceCulture);
            }
        }
        
        public static string CredentialSearchablePropertiesUser {
            get {
                return ResourceManager.GetString("CredentialSearchablePropertiesUser", resourceCulture);
            }
        }
        
        public static string CredentialsNavigationSource {
            get {
                return ResourceManager.GetString("CredentialsNavigationSource", resourceCulture);
            }
        }
        
        public static string CredentialsNoCredentialsSelected {
            get {
                return ResourceManager.GetString("CredentialsNoCredentialsSelected", resourceCulture);
            }
        }
        
        public static string CredentialsSelectedCredentials {
            get {
                return ResourceManager.GetString("CredentialsSelectedCredentials", resourceCulture);
            }
        }
        
        public static string CredentialsSelectedCredentialsList {
            get {
                return ResourceManager.GetString("CredentialsSelectedCredentialsList", resourceCulture);
            }
        }
        
        public static string CredentialStatusActive {
            get {
                return ResourceManager.GetString("CredentialStatusActive", resourceCulture);
            }
        }
        
        public static string CredentialStatusDamaged {
            get {
                return ResourceManager.GetString("CredentialStatusDamaged", resourceCulture);
            }
        }
        
        public static string CredentialStatusDeactivated {
            get {
                return ResourceManager.GetString("CredentialStatusDeactivated", resourceCulture);
            }
        }
        
        public static string CredentialStatusLost {
            get {
                return ResourceManager.GetString("CredentialStatusLost", resourceCulture);
            }
        }
        
        public static string CredentialStatusOther {
            get {
                return ResourceManager.GetString("CredentialStatusOther", resourceCulture);
            }
        }
        
        public static string CredentialStatusReturned {
            get {
                return ResourceManager.GetString("CredentialStatusReturned", resourceCulture);
            }
        }
        
        public static string CredentialWriteToCare {
            get {
                return ResourceManager.GetString("CredentialWriteToCare", resourceCulture);
            }
        }
        
        public static string CurrentFirmwarelbl {
            get {
                return ResourceManager.GetString("CurrentFirmwarelbl", resourceCulture);
            }
        }
        
        public static string CustomFields {
            get {
                return ResourceManager.GetString("CustomFields", resourceCulture);
            }
        }
        
        public static string CustomFieldSettings_CustomCredentialFields {
            get {
                return ResourceManager.GetString("CustomFieldSettings_CustomCredentialFields", resourceCulture);
            }
        }
        
        public static string CustomFieldSettings_CustomDoorFields {
            get {
                return ResourceManager.GetString("CustomFieldSettings_CustomDoorFields", resourceCulture);
            }
        }
        
        public static string CustomFieldSettings_CustomDoorGroupFields {
            get {
                return ResourceManager.GetString("CustomFieldSettings_CustomDoorGroupFields", resourceCulture);
            }
        }
        
        public static string CustomFieldSettings_CustomOrganizationFields {
            get {
                return ResourceManager.GetString("CustomFieldSettings_CustomOrganizationFields", resourceCulture);
            }
        }
        
        public static string CustomFieldSettings_CustomSystemFields {
            get {
                return ResourceManager.GetString("CustomFieldSettings_CustomSystemFields", resourceCulture);
            }
        }
        
        public static string CustomFieldSettings_CustomUserFields {
            get {
                return ResourceManager.GetString("CustomFieldSettings_CustomUserFields", resourceCulture);
            }
        }
        
        public static string CustomFieldSettings_CustomUserGroupFields {
            get {
                return ResourceManager.GetString("CustomFieldSettings_CustomUserGroupFields", resourceCulture);
            }
        }
        
        public static string CylindricalLock {
            get {
                return ResourceManager.GetString("CylindricalLock", resourceCulture);
            }
        }
        
        public static string Dashboard {
            get {
                return ResourceManager.GetString("Dashboard", resourceCulture);
            }
        }
        
        public static string DashboardAccess {
            get {
                return ResourceManager.GetString("DashboardAccess", resourceCulture);
            }
        }
        
        public static string DashboardAccessProfiles {
            get {
                return ResourceManager.GetString("DashboardAccessProfiles", resourceCulture);
            }
        }
        
        public static string DashboardAddToDashboard {
            get {
                return ResourceManager.GetString("DashboardAddToDashboard", resourceCulture);
            }
        }
        
        public static string DashboardAdmin {
            get {
                return ResourceManager.GetString("DashboardAdmin", resourceCulture);
            }
        }
        
        public static string DashboardAssistanceButtons {
            get {
                return ResourceManager.GetString("DashboardAssistanceButtons", resourceCulture);
            }
        }
        
        public static string DashboardAudits_Events {
            get {
                return ResourceManager.GetString("DashboardAudits_Events", resourceCulture);
            }
        }
        
        public static string DashboardCalendars {
            get {
                return ResourceManager.GetString("DashboardCalendars", resourceCulture);
            }
        }
        
        public static string DashboardCloud {
            get {
                return ResourceManager.GetString("DashboardCloud", resourceCulture);
            }
        }
        
        public static string DashboardCloudSettings {
            get {
                return ResourceManager.GetString("DashboardCloudSettings", resourceCulture);
            }
        }
        
        public static string DashboardControllers {
            get {
                return ResourceManager.GetString("DashboardControllers", resourceCulture);
            }
        }
        
        public static string DashboardCredentials {
            get {
                return ResourceManager.GetString("DashboardCredentials", resourceCulture);
            }
        }
        
        public static string DashboardDoorGroups {
            get {
                return ResourceManager.GetString("DashboardDoorGroups", resourceCulture);
            }
        }
        
        public static string DashboardDoors {
            get {
                return ResourceManager.GetString("DashboardDoors", resourceCulture);
            }
        }
        
        public static string DashboardFirmware {
            get {
                return ResourceManager.GetString("DashboardFirmware", resourceCulture);
            }
        }
        
        public static string DashboardLogs {
            get {
                return ResourceManager.GetString("DashboardLogs", resourceCulture);
            }
        }
        
        public static string DashboardMobileCredentals {
            get {
                return ResourceManager.GetString("DashboardMobileCredentals", resourceCulture);
            }
        }
        
        public static string DashboardMobileDevices {
            get {
                return ResourceManager.GetString("DashboardMobileDevices", resourceCulture);
            }
        }
        
        public static string DashboardMoblieDevices {
            get {
                return ResourceManager.GetString("DashboardMoblieDevices", resourceCulture);
            }
        }
        
        public static string DashboardNotificaitons {
            get {
                return ResourceManager.GetString("DashboardNotificaitons", resourceCulture);
            }
        }
        
        public static string DashboardOpenInNewWindow {
            get {
                return ResourceManager.GetString("DashboardOpenInNewWindow", resourceCulture);
            }
        }
        
        public static string DashboardOrganizations {
            get {
                return ResourceManager.GetString("DashboardOrganizations", resourceCulture);
            }
        }
        
        public static string DashboardQueries {
            get {
                return ResourceManager.GetString("DashboardQueries", resourceCulture);
            }
        }
        
        public static string DashboardRemoveFromDashboard {
            get {
                return ResourceManager.GetString("DashboardRemoveFromDashboard", resourceCulture);
            }
        }
        
        public static string DashboardReporting {
            get {
                return ResourceManager.GetString("DashboardReporting", resourceCulture);
            }
        }
        
        public static string DashboardSettings {
            get {
                return ResourceManager.GetString("DashboardSettings", resourceCulture);
            }
        }
        
        public static string DashboardSysetmOperator {
            get {
                return ResourceManager.GetString("DashboardSysetmOperator", resourceCulture);
            }
        }
        
        public static string DashboardSystemOperatorRoles {
            get {
                return ResourceManager.GetString("DashboardSystemOperatorRoles", resourceCulture);
            }
        }
        
        public static string DashboardTimeSchedules {
            get {
                return ResourceManager.GetString("DashboardTimeSchedules", resourceCulture);
            }
        }
        
        public static string DashboardUserGroups {
            get {
                return ResourceManager.GetString("DashboardUserGroups", resourceCulture);
            }
        }
        
        public static string DashboardUsers {
            get {
                return ResourceManager.GetString("DashboardUsers", resourceCulture);
            }
        }
        
        public static string Datelbl {
            get {
                return ResourceManager.GetString("Datelbl", resourceCulture);
            }
        }
        
        public static string DateRange {
            get {
                return ResourceManager.GetString("DateRange", resourceCulture);
            }
        }
        
        public static string DAY_FriUpper {
            get {
                return ResourceManager.GetString("DAY_FriUpper", resourceCulture);
            }
        }
        
        public static string DAY_HolidayUpper {
            get {
                return ResourceManager.GetString("DAY_HolidayUpper", resourceCulture);
            }
        }
        
        public static string DAY_MonUpper {
            get {
                return ResourceManager.GetString("DAY_MonUpper", resourceCulture);
            }
        }
        
        public static string DAY_NotesUpper {
            get {
                return ResourceManager.GetString("DAY_NotesUpper", resourceCulture);
            }
        }
        
        public static string DAY_SatUpper {
            get {
                return ResourceManager.GetString("DAY_SatUpper", resourceCulture);
            }
        }
        
        public static string DAY_SunUpper {
            get {
                return ResourceManager.GetString("DAY_SunUpper", resourceCulture);
            }
        }
        
        public static string DAY_ThursUpper {
            get {
                return ResourceManager.GetString("DAY_ThursUpper", resourceCulture);
            }
        }
        
        public static string DAY_TuesUpper {
            get {
                return ResourceManager.GetString("DAY_TuesUpper", resourceCulture);
            }
        }
        
        public static string DAY_WedUpper {
            get {
                return ResourceManager.GetString("DAY_WedUpper", resourceCulture);
            }
        }
        
        public static string Daylbl {
            get {
                return ResourceManager.GetString("Daylbl", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string DeadboltEnablesLockdownlbl {
            get {
                return ResourceManager.GetString("DeadboltEnablesLockdownlbl", resourceCulture);
            }
        }
        
        public static string DebugLogslbl {
            get {
                return ResourceManager.GetString("DebugLogslbl", resourceCulture);
            }
        }
        
        public static string DefaultAccessProfilelbl {
            get {
                return ResourceManager.GetString("DefaultAccessProfilelbl", resourceCulture);
            }
        }
        
        public static string DefaultRemoteMobileEnrollmentDevicelbl {
            get {
                return ResourceManager.GetString("DefaultRemoteMobileEnrollmentDevicelbl", resourceCulture);
            }
        }
        
        public static string Deletebtn {
            get {
                return ResourceManager.GetString("Deletebtn", resourceCulture);
            }
        }
        
        public static string DeleteSelected {
            get {
                return ResourceManager.GetString("DeleteSelected", resourceCulture);
            }
        }
        
        public static string DeliveryMethodhdr {
            get {
                return ResourceManager.GetString("DeliveryMethodhdr", resourceCulture);
            }
        }
        
        public static string DeliveryScheduleIntervalDAY {
            get {
                return ResourceManager.GetString("DeliveryScheduleIntervalDAY", resourceCulture);
            }
        }
        
        public static string DeliveryScheduleIntervalWEEK {
            get {
                return ResourceManager.GetString("DeliveryScheduleIntervalWEEK", resourceCulture);
            }
        }
        
        public static string DeliveryTypeUSER_EMAIL {
            get {
                return ResourceManager.GetString("DeliveryTypeUSER_EMAIL", resourceCulture);
            }
        }
        
        public static string Descriptionhdr {
            get {
                return ResourceManager.GetString("Descriptionhdr", resourceCulture);
            }
        }
        
        public static string DeviceCommunicationCodes {
            get {
                return ResourceManager.GetString("DeviceCommunicationCodes", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_AddField {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_AddField", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_BarCodeType {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_BarCodeType", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_CustomField {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_CustomField", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_EntityField {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_EntityField", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_FieldType {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_FieldType", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_Position {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_Position", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_Remove {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_Remove", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_ShowPropertyName {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_ShowPropertyName", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_SourceEntity {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_SourceEntity", resourceCulture);
            }
        }
        
        public static string DigitalIdMetaField_Type {
            get {
                return ResourceManager.GetString("DigitalIdMetaField_Type", resourceCulture);
            }
        }
        
        public static string DigitalIdSettings_AddLogo {
            get {
                return ResourceManager.GetString("DigitalIdSettings_AddLogo", resourceCulture);
            }
        }
        
        public static string DigitalIdSettings_BackgroundColorHex {
            get {
                return ResourceManager.GetString("DigitalIdSettings_BackgroundColorHex", resourceCulture);
            }
        }
        
        public static string DigitalIdSettings_CustomFields {
            get {
                return ResourceManager.GetString("DigitalIdSettings_CustomFields", resourceCulture);
            }
        }
        
        public static string DigitalIdSettings_Enabled {
            get {
                return ResourceManager.GetString("DigitalIdSettings_Enabled", resourceCulture);
            }
        }
        
        public static string DigitalIdSettings_HeaderName {
            get {
                return ResourceManager.GetString("DigitalIdSettings_HeaderName", resourceCulture);
            }
        }
        
        public static string DigitalIdSettings_HeaderType {
            get {
                return ResourceManager.GetString("DigitalIdSettings_HeaderType", resourceCulture);
            }
        }
        
        public static string DirectPrivledgeshdr {
            get {
                return ResourceManager.GetString("DirectPrivledgeshdr", resourceCulture);
            }
        }
        
        public static string Disable {
            get {
                return ResourceManager.GetString("Disable", resourceCulture);
            }
        }
        
        public static string DiscardChanges {
            get {
                return ResourceManager.GetString("DiscardChanges", resourceCulture);
            }
        }
        
        public static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        public static string Door {
            get {
                return ResourceManager.GetString("Door", resourceCulture);
            }
        }
        
        public static string Door_Alarm_Audible {
            get {
                return ResourceManager.GetString("Door_Alarm_Audible", resourceCulture);
            }
        }
        
        public static string Door_Alarm_AuditOnly {
            get {
                return ResourceManager.GetString("Door_Alarm_AuditOnly", resourceCulture);
            }
        }
        
        public static string Door_Alarm_OptionsDisabled {
            get {
                return ResourceManager.GetString("Door_Alarm_OptionsDisabled", resourceCulture);
            }
        }
        
        public static string DoorAccessAudit {
            get {
                return ResourceManager.GetString("DoorAccessAudit", resourceCulture);
            }
        }
        
        public static string DoorAccessAuditPriveleges {
            get {
                return ResourceManager.GetString("DoorAccessAuditPriveleges", resourceCulture);
            }
        }
        
        public static string DoorAddNewDoor {
            get {
                return ResourceManager.GetString("DoorAddNewDoor", resourceCulture);
            }
        }
        
        public static string DoorAllowToggleSchedulelbl {
            get {
                return ResourceManager.GetString("DoorAllowToggleSchedulelbl", resourceCulture);
            }
        }
        
        public static string DoorAudioVisualFeedback {
            get {
                return ResourceManager.GetString("DoorAudioVisualFeedback", resourceCulture);
            }
        }
        
        public static string DoorAuditOverwritelbl {
            get {
                return ResourceManager.GetString("DoorAuditOverwritelbl", resourceCulture);
            }
        }
        
        public static string DoorAvailable {
            get {
                return ResourceManager.GetString("DoorAvailable", resourceCulture);
            }
        }
        
        public static string DoorBatteryReplacedDatelbl {
            get {
                return ResourceManager.GetString("DoorBatteryReplacedDatelbl", resourceCulture);
            }
        }
        
        public static string DoorBatteryStatuslbl {
            get {
                return ResourceManager.GetString("DoorBatteryStatuslbl", resourceCulture);
            }
        }
        
        public static string DoorBeepAccessDeniedlbl {
            get {
                return ResourceManager.GetString("DoorBeepAccessDeniedlbl", resourceCulture);
            }
        }
        
        public static string DoorBeepAccessGrantedlbl {
            get {
                return ResourceManager.GetString("DoorBeepAccessGrantedlbl", resourceCulture);
            }
        }
        
        public static string DoorBeepProgramminglbl {
            get {
                return ResourceManager.GetString("DoorBeepProgramminglbl", resourceCulture);
            }
        }
        
        public static string DoorBluetoothKeyError {
            get {
                return ResourceManager.GetString("DoorBluetoothKeyError", resourceCulture);
            }
        }
        
        public static string DoorBridgePullingLogs {
            get {
                return ResourceManager.GetString("DoorBridgePullingLogs", resourceCulture);
            }
        }
        
        public static string DoorBundleKeyChanged {
            get {
                return ResourceManager.GetString("DoorBundleKeyChanged", resourceCulture);
            }
        }
        
        public static string DoorBundleKeyRollError {
            get {
                return ResourceManager.GetString("DoorBundleKeyRollError", resourceCulture);
            }
        }
        
        public static string DoorCancelLockdown {
            get {
                return ResourceManager.GetString("DoorCancelLockdown", resourceCulture);
            }
        }
        
        public static string DoorCardOnlyScheudlelbl {
            get {
                return ResourceManager.GetString("DoorCardOnlyScheudlelbl", resourceCulture);
            }
        }
        
        public static string DoorCommunicationslbl {
            get {
                return ResourceManager.GetString("DoorCommunicationslbl", resourceCulture);
            }
        }
        
        public static string DoorConfirmLockdown {
            get {
                return ResourceManager.GetString("DoorConfirmLockdown", resourceCulture);
            }
        }
        
        public static string DoorConfirmLockdownDesc {
            get {
                return ResourceManager.GetString("DoorConfirmLockdownDesc", resourceCulture);
            }
        }
        
        public static string DoorConfirmRemoval {
            get {
                return ResourceManager.GetString("DoorConfirmRemoval", resourceCulture);
            }
        }
        
        public static string DoorConfirmRemovalDesc {
            get {
                return ResourceManager.GetString("DoorConfirmRemovalDesc", resourceCulture);
            }
        }
        
        public static string DoorContactPointslbl {
            get {
                return ResourceManager.GetString("DoorContactPointslbl", resourceCulture);
            }
        }
        
        public static string DoorCreateNewDoorGroup {
            get {
                return ResourceManager.GetString("DoorCreateNewDoorGroup", resourceCulture);
            }
        }
        
        public static string DoorCurrentInteriorFirmwarelbl {
            get {
                return ResourceManager.GetString("DoorCurrentInteriorFirmwarelbl", resourceCulture);
            }
        }
        
        public static string DoorCurrentLockBundleVersion {
            get {
                return ResourceManager.GetString("DoorCurrentLockBundleVersion", resourceCulture);
            }
        }
        
        public static string DoorDirectUsers {
            get {
                return ResourceManager.GetString("DoorDirectUsers", resourceCulture);
            }
        }
        
        public static string DoorEgressCancelsLockdownlbl {
            get {
                return ResourceManager.GetString("DoorEgressCancelsLockdownlbl", resourceCulture);
            }
        }
        
        public static string DoorEnableEventRecordingCardlbl {
            get {
                return ResourceManager.GetString("DoorEnableEventRecordingCardlbl", resourceCulture);
            }
        }
        
        public static string DoorEnterDoorGroupW {
            get {
                return ResourceManager.GetString("DoorEnterDoorGroupW", resourceCulture);
            }
        }
        
        public static string DoorEnterNewDoorW {
            get {
                return ResourceManager.GetString("DoorEnterNewDoorW", resourceCulture);
            }
        }
        
        public static string DoorErrorCancelingDoorLockdown {
            get {
                return ResourceManager.GetString("DoorErrorCancelingDoorLockdown", resourceCulture);
            }
        }
        
        public static string DoorErrorCancellingLockdown {
            get {
                return ResourceManager.GetString("DoorErrorCancellingLockdown", resourceCulture);
            }
        }
        
        public static string DoorErrorRemovingDoor {
            get {
                return ResourceManager.GetString("DoorErrorRemovingDoor", resourceCulture);
            }
        }
        
        public static string DoorErrorReturningLogs {
            get {
                return ResourceManager.GetString("DoorErrorReturningLogs", resourceCulture);
            }
        }
        
        public static string DoorEventRecordingCard {
            get {
                return ResourceManager.GetString("DoorEventRecordingCard", resourceCulture);
            }
        }
        
        public static string DoorExteriorLEDlbl {
            get {
                return ResourceManager.GetString("DoorExteriorLEDlbl", resourceCulture);
            }
        }
        
        public static string DoorExternalLockIdlbl {
            get {
                return ResourceManager.GetString("DoorExternalLockIdlbl", resourceCulture);
            }
        }
        
        public static string DoorFailureConditionlbl {
            get {
                return ResourceManager.GetString("DoorFailureConditionlbl", resourceCulture);
            }
        }
        
        public static string DoorForcedOpenAlertlbl {
            get {
                return ResourceManager.GetString("DoorForcedOpenAlertlbl", resourceCulture);
            }
        }
        
        public static string DoorGroup {
            get {
                return ResourceManager.GetString("DoorGroup", resourceCulture);
            }
        }
        
        public static string DoorGroupAdded {
            get {
                return ResourceManager.GetString("DoorGroupAdded", resourceCulture);
            }
        }
        
        public static string DoorGroupAddNewDoorGroup {
            get {
                return ResourceManager.GetString("DoorGroupAddNewDoorGroup", resourceCulture);
            }
        }
        
        public static string DoorGroupAllDoors {
            get {
                return ResourceManager.GetString("DoorGroupAllDoors", resourceCulture);
            }
        }
        
        public static string DoorGroupEdit {
            get {
                return ResourceManager.GetString("DoorGroupEdit", resourceCulture);
            }
        }
        
        public static string DoorGrouphdr {
            get {
                return ResourceManager.GetString("DoorGrouphdr", resourceCulture);
            }
        }
        
        public static string DoorGroupNamelbl {
            get {
                return ResourceManager.GetString("DoorGroupNamelbl", resourceCulture);
            }
        }
        
        public static string DoorGroupPrivelegeAssignment {
            get {
                return ResourceManager.GetString("DoorGroupPrivelegeAssignment", resourceCulture);
            }
        }
        
        public static string DoorGroupRemoveConfirm {
            get {
                return ResourceManager.GetString("DoorGroupRemoveConfirm", resourceCulture);
            }
        }
        
        public static string DoorGroupRemoveConfirmDesc {
            get {
                return ResourceManager.GetString("DoorGroupRemoveConfirmDesc", resourceCulture);
            }
        }
        
        public static string DoorGroups {
            get {
                return ResourceManager.GetString("DoorGroups", resourceCulture);
            }
        }
        
        public static string DoorGroupSaveConfirm {
            get {
                return ResourceManager.GetString("DoorGroupSaveConfirm", resourceCulture);
            }
        }
        
        public static string DoorGroupSaved {
            get {
                return ResourceManager.GetString("DoorGroupSaved", resourceCulture);
            }
        }
        
        public static string DoorGroupSaveError {
            get {
                return ResourceManager.GetString("DoorGroupSaveError", resourceCulture);
            }
        }
        
        public static string DoorGroupsBackText {
            get {
                return ResourceManager.GetString("DoorGroupsBackText", resourceCulture);
            }
        }
        
        public static string DoorGroupsBreadcrumb {
            get {
                return ResourceManager.GetString("DoorGroupsBreadcrumb", resourceCulture);
            }
        }
        
        public static string DoorGroupsErrorAddingDoor {
            get {
                return ResourceManager.GetString("DoorGroupsErrorAddingDoor", resourceCulture);
            }
        }
        
        public static string DoorGroupsErrorLoadingDoors {
            get {
                return ResourceManager.GetString("DoorGroupsErrorLoadingDoors", resourceCulture);
            }
        }
        
        public static string DoorGroupsErrorRefreshing {
            get {
                return ResourceManager.GetString("DoorGroupsErrorRefreshing", resourceCulture);
            }
        }
        
        public static string DoorGroupsFollowingRemoved {
            get {
                return ResourceManager.GetString("DoorGroupsFollowingRemoved", resourceCulture);
            }
        }
        
        public static string DoorGroupsImportDoorGroups {
            get {
                return ResourceManager.GetString("DoorGroupsImportDoorGroups", resourceCulture);
            }
        }
        
        public static string DoorGroupsNewDoorGroup {
            get {
                return ResourceManager.GetString("DoorGroupsNewDoorGroup", resourceCulture);
            }
        }
        
        public static string DoorGroupsSelectDoorGroup {
            get {
                return ResourceManager.GetString("DoorGroupsSelectDoorGroup", resourceCulture);
            }
        }
        
        public static string Doorhdr {
            get {
                return ResourceManager.GetString("Doorhdr", resourceCulture);
            }
        }
    }
}

namespace Sytaro.Core.Properties {
    public partial class Resources {

        public static string FailureConditionFailSecure {
            get {
                return ResourceManager.GetString("FailureConditionFailSecure", resourceCulture);
            }
        }
        
        public static string FailureConditionlbl {
            get {
                return ResourceManager.GetString("FailureConditionlbl", resourceCulture);
            }
        }
        
        public static string FailureConditionUnassigned {
            get {
                return ResourceManager.GetString("FailureConditionUnassigned", resourceCulture);
            }
        }
        
        public static string FALSE {
            get {
                return ResourceManager.GetString("FALSE", resourceCulture);
            }
        }
        
        public static string FilterBy {
            get {
                return ResourceManager.GetString("FilterBy", resourceCulture);
            }
        }
        
        public static string Fingerprint {
            get {
                return ResourceManager.GetString("Fingerprint", resourceCulture);
            }
        }
        
        public static string Firmware {
            get {
                return ResourceManager.GetString("Firmware", resourceCulture);
            }
        }
        
        public static string FirmwareBackText {
            get {
                return ResourceManager.GetString("FirmwareBackText", resourceCulture);
            }
        }
        
        public static string FirmwareDeletedMessage {
            get {
                return ResourceManager.GetString("FirmwareDeletedMessage", resourceCulture);
            }
        }
        
        public static string FirmwareExteriorlbl {
            get {
                return ResourceManager.GetString("FirmwareExteriorlbl", resourceCulture);
            }
        }
        
        public static string FirmwareInteriorlbl {
            get {
                return ResourceManager.GetString("FirmwareInteriorlbl", resourceCulture);
            }
        }
        
        public static string FirmwareNewControllerFirmware {
            get {
                return ResourceManager.GetString("FirmwareNewControllerFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareNoControllerSelected {
            get {
                return ResourceManager.GetString("FirmwareNoControllerSelected", resourceCulture);
            }
        }
        
        public static string FirmwareSelectedControllerFirmware {
            get {
                return ResourceManager.GetString("FirmwareSelectedControllerFirmware", resourceCulture);
            }
        }
        
        public static string FirmwareSettings {
            get {
                return ResourceManager.GetString("FirmwareSettings", resourceCulture);
            }
        }
        
        public static string FirmwareTypeController {
            get {
                return ResourceManager.GetString("FirmwareTypeController", resourceCulture);
            }
        }
        
        public static string FirmwareTypehdr {
            get {
                return ResourceManager.GetString("FirmwareTypehdr", resourceCulture);
            }
        }
        
        public static string FirmwareTypeLockExterior {
            get {
                return ResourceManager.GetString("FirmwareTypeLockExterior", resourceCulture);
            }
        }
        
        public static string FirmwareTypeLockInterior {
            get {
                return ResourceManager.GetString("FirmwareTypeLockInterior", resourceCulture);
            }
        }
        
        public static string FirmwareUploaded {
            get {
                return ResourceManager.GetString("FirmwareUploaded", resourceCulture);
            }
        }
        
        public static string FirmwareUploadedDesc {
            get {
                return ResourceManager.GetString("FirmwareUploadedDesc", resourceCulture);
            }
        }
        
        public static string FirmwareUploadNew {
            get {
                return ResourceManager.GetString("FirmwareUploadNew", resourceCulture);
            }
        }
        
        public static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        public static string FirstNamehdr {
            get {
                return ResourceManager.GetString("FirstNamehdr", resourceCulture);
            }
        }
        
        public static string FirstNamelbl {
            get {
                return ResourceManager.GetString("FirstNamelbl", resourceCulture);
            }
        }
        
        public static string FirstNameRequiredTooltip {
            get {
                return ResourceManager.GetString("FirstNameRequiredTooltip", resourceCulture);
            }
        }
        
        public static string FirstPersonIn {
            get {
                return ResourceManager.GetString("FirstPersonIn", resourceCulture);
            }
        }
        
        public static string FirstPersonInhdr {
            get {
                return ResourceManager.GetString("FirstPersonInhdr", resourceCulture);
            }
        }
        
        public static string FirstPersonInLbl {
            get {
                return ResourceManager.GetString("FirstPersonInLbl", resourceCulture);
            }
        }
        
        public static string FROM_Upper {
            get {
                return ResourceManager.GetString("FROM_Upper", resourceCulture);
            }
        }
        
        public static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        public static string GeneralAdvanced {
            get {
                return ResourceManager.GetString("GeneralAdvanced", resourceCulture);
            }
        }
        
        public static string GeneralSettings {
            get {
                return ResourceManager.GetString("GeneralSettings", resourceCulture);
            }
        }
        
        public static string GlobalLockdown {
            get {
                return ResourceManager.GetString("GlobalLockdown", resourceCulture);
            }
        }
        
        public static string Go {
            get {
                return ResourceManager.GetString("Go", resourceCulture);
            }
        }
        
        public static string Hardware {
            get {
                return ResourceManager.GetString("Hardware", resourceCulture);
            }
        }
        
        public static string HardwareComopatibility {
            get {
                return ResourceManager.GetString("HardwareComopatibility", resourceCulture);
            }
        }
        
        public static string HideDoorsOutOfRangelbl {
            get {
                return ResourceManager.GetString("HideDoorsOutOfRangelbl", resourceCulture);
            }
        }
        
        public static string HolidayCalanderlbl {
            get {
                return ResourceManager.GetString("HolidayCalanderlbl", resourceCulture);
            }
        }
        
        public static string Host {
            get {
                return ResourceManager.GetString("Host", resourceCulture);
            }
        }
        
        public static string Hostlbl {
            get {
                return ResourceManager.GetString("Hostlbl", resourceCulture);
            }
        }
        
        public static string IdentityClientSecretlbl {
            get {
                return ResourceManager.GetString("IdentityClientSecretlbl", resourceCulture);
            }
        }
        
        public static string Ignore {
            get {
                return ResourceManager.GetString("Ignore", resourceCulture);
            }
        }
        
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        public static string ImportErrorLoad {
            get {
                return ResourceManager.GetString("ImportErrorLoad", resourceCulture);
            }
        }
        
        public static string ImportErrorRead {
            get {
                return ResourceManager.GetString("ImportErrorRead", resourceCulture);
            }
        }
        
        public static string ImportResultsFileName {
            get {
                return ResourceManager.GetString("ImportResultsFileName", resourceCulture);
            }
        }
        
        public static string ImportStatusImported {
            get {
                return ResourceManager.GetString("ImportStatusImported", resourceCulture);
            }
        }
        
        public static string ImportStatusInvalidFormat {
            get {
                return ResourceManager.GetString("ImportStatusInvalidFormat", resourceCulture);
            }
        }
        
        public static string ImportStatusMissingExternalId {
            get {
                return ResourceManager.GetString("ImportStatusMissingExternalId", resourceCulture);
            }
        }
        
        public static string ImportStatusReadyForImport {
            get {
                return ResourceManager.GetString("ImportStatusReadyForImport", resourceCulture);
            }
        }
        
        public static string ImportStatusSkipped {
            get {
                return ResourceManager.GetString("ImportStatusSkipped", resourceCulture);
            }
        }
        
        public static string ImportStatusUnknownError {
            get {
                return ResourceManager.GetString("ImportStatusUnknownError", resourceCulture);
            }
        }
        
        public static string ImportStatusUpdated {
            get {
                return ResourceManager.GetString("ImportStatusUpdated", resourceCulture);
            }
        }
        
        public static string ImportSucceeded {
            get {
                return ResourceManager.GetString("ImportSucceeded", resourceCulture);
            }
        }
        
        public static string Inactive {
            get {
                return ResourceManager.GetString("Inactive", resourceCulture);
            }
        }
        
        public static string InitializationComplete {
            get {
                return ResourceManager.GetString("InitializationComplete", resourceCulture);
            }
        }
        
        public static string InitializationFailed {
            get {
                return ResourceManager.GetString("InitializationFailed", resourceCulture);
            }
        }
        
        public static string Initializing {
            get {
                return ResourceManager.GetString("Initializing", resourceCulture);
            }
        }
        
        public static string Initiated {
            get {
                return ResourceManager.GetString("Initiated", resourceCulture);
            }
        }
        
        public static string InputTriggeredOnControllerFormat {
            get {
                return ResourceManager.GetString("InputTriggeredOnControllerFormat", resourceCulture);
            }
        }
        
        public static string InstallationId {
            get {
                return ResourceManager.GetString("InstallationId", resourceCulture);
            }
        }
        
        public static string InteriorLEDLockdownlbl {
            get {
                return ResourceManager.GetString("InteriorLEDLockdownlbl", resourceCulture);
            }
        }
        
        public static string InvalidFirmware {
            get {
                return ResourceManager.GetString("InvalidFirmware", resourceCulture);
            }
        }
        
        public static string InvalidFirmwareDesc {
            get {
                return ResourceManager.GetString("InvalidFirmwareDesc", resourceCulture);
            }
        }
        
        public static string InvalidHash {
            get {
                return ResourceManager.GetString("InvalidHash", resourceCulture);
            }
        }
        
        public static string InvalidHashDesc {
            get {
                return ResourceManager.GetString("InvalidHashDesc", resourceCulture);
            }
        }
        
        public static string IsDynamiclbl {
            get {
                return ResourceManager.GetString("IsDynamiclbl", resourceCulture);
            }
        }
        
        public static string KeyCodelbl {
            get {
                return ResourceManager.GetString("KeyCodelbl", resourceCulture);
            }
        }
        
        public static string LastModifiedlbl {
            get {
                return ResourceManager.GetString("LastModifiedlbl", resourceCulture);
            }
        }
        
        public static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        public static string LastNamehdr {
            get {
                return ResourceManager.GetString("LastNamehdr", resourceCulture);
            }
        }
        
        public static string LastNamelbl {
            get {
                return ResourceManager.GetString("LastNamelbl", resourceCulture);
            }
        }
        
        public static string LastNameRequiredTooltip {
            get {
                return ResourceManager.GetString("LastNameRequiredTooltip", resourceCulture);
            }
        }
        
        public static string LastSyncedhdr {
            get {
                return ResourceManager.GetString("LastSyncedhdr", resourceCulture);
            }
        }
        
        public static string LastSyncedlbl {
            get {
                return ResourceManager.GetString("LastSyncedlbl", resourceCulture);
            }
        }
        
        public static string LastUpdateUTChdr {
            get {
                return ResourceManager.GetString("LastUpdateUTChdr", resourceCulture);
            }
        }
        
        public static string LEDIlluminationInvalidAccesslbl {
            get {
                return ResourceManager.GetString("LEDIlluminationInvalidAccesslbl", resourceCulture);
            }
        }
        
        public static string LEDIlluminationValidAcesslbl {
            get {
                return ResourceManager.GetString("LEDIlluminationValidAcesslbl", resourceCulture);
            }
        }
        
        public static string LicenseErrorReading {
            get {
                return ResourceManager.GetString("LicenseErrorReading", resourceCulture);
            }
        }
        
        public static string LicenseErrorValidate {
            get {
                return ResourceManager.GetString("LicenseErrorValidate", resourceCulture);
            }
        }
        
        public static string LicenseIsValid {
            get {
                return ResourceManager.GetString("LicenseIsValid", resourceCulture);
            }
        }
        
        public static string LicenseMessage_AuditPullScheduling {
            get {
                return ResourceManager.GetString("LicenseMessage_AuditPullScheduling", resourceCulture);
            }
        }
        
        public static string LicenseMessage_DeviceActions {
            get {
                return ResourceManager.GetString("LicenseMessage_DeviceActions", resourceCulture);
            }
        }
        
        public static string LicenseMessage_ExtendedUnlockSchedules {
            get {
                return ResourceManager.GetString("LicenseMessage_ExtendedUnlockSchedules", resourceCulture);
            }
        }
        
        public static string LicenseTypeStandard {
            get {
                return ResourceManager.GetString("LicenseTypeStandard", resourceCulture);
            }
        }
        
        public static string LicenseTypeTrial {
            get {
                return ResourceManager.GetString("LicenseTypeTrial", resourceCulture);
            }
        }
        
        public static string LicenseWasInvalid {
            get {
                return ResourceManager.GetString("LicenseWasInvalid", resourceCulture);
            }
        }
        
        public static string LicenseWasNull {
            get {
                return ResourceManager.GetString("LicenseWasNull", resourceCulture);
            }
        }
        
        public static string Load {
            get {
                return ResourceManager.GetString("Load", resourceCulture);
            }
        }
        
        public static string LoadClientConfiguration {
            get {
                return ResourceManager.GetString("LoadClientConfiguration", resourceCulture);
            }
        }
        
        public static string LoadDifferentConfigbtn {
            get {
                return ResourceManager.GetString("LoadDifferentConfigbtn", resourceCulture);
            }
        }
        
        public static string LoadDifferentConfiguration {
            get {
                return ResourceManager.GetString("LoadDifferentConfiguration", resourceCulture);
            }
        }
        
        public static string Loaded {
            get {
                return ResourceManager.GetString("Loaded", resourceCulture);
            }
        }
        
        public static string LoadedAccessProfiles {
            get {
                return ResourceManager.GetString("LoadedAccessProfiles", resourceCulture);
            }
        }
        
        public static string LoadedAccessProfilesFailed {
            get {
                return ResourceManager.GetString("LoadedAccessProfilesFailed", resourceCulture);
            }
        }
        
        public static string LoadedMPDs {
            get {
                return ResourceManager.GetString("LoadedMPDs", resourceCulture);
            }
        }
        
        public static string LoadedMPDsFailed {
            get {
                return ResourceManager.GetString("LoadedMPDsFailed", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string Loading_ {
            get {
                return ResourceManager.GetString("Loading_", resourceCulture);
            }
        }
        
        public static string LoadMore {
            get {
                return ResourceManager.GetString("LoadMore", resourceCulture);
            }
        }
        
        public static string LoadMore_ {
            get {
                return ResourceManager.GetString("LoadMore_", resourceCulture);
            }
        }
        
        public static string Location_DefaultLocation {
            get {
                return ResourceManager.GetString("Location_DefaultLocation", resourceCulture);
            }
        }
        
        public static string Locationhdr {
            get {
                return ResourceManager.GetString("Locationhdr", resourceCulture);
            }
        }
        
        public static string LocationIsRequired {
            get {
                return ResourceManager.GetString("LocationIsRequired", resourceCulture);
            }
        }
        
        public static string Locationlbl {
            get {
                return ResourceManager.GetString("Locationlbl", resourceCulture);
            }
        }
        
        public static string LocationName {
            get {
                return ResourceManager.GetString("LocationName", resourceCulture);
            }
        }
        
        public static string LockApartmentMode {
            get {
                return ResourceManager.GetString("LockApartmentMode", resourceCulture);
            }
        }
        
        public static string Lockdown {
            get {
                return ResourceManager.GetString("Lockdown", resourceCulture);
            }
        }
        
        public static string LockdownCancelDelayTimelbl {
            get {
                return ResourceManager.GetString("LockdownCancelDelayTimelbl", resourceCulture);
            }
        }
        
        public static string LockdownCredentials {
            get {
                return ResourceManager.GetString("LockdownCredentials", resourceCulture);
            }
        }
        
        public static string Lockdownhdr {
            get {
                return ResourceManager.GetString("Lockdownhdr", resourceCulture);
            }
        }
        
        public static string LockModeConstructionMode {
            get {
                return ResourceManager.GetString("LockModeConstructionMode", resourceCulture);
            }
        }
        
        public static string LockModeLbl {
            get {
                return ResourceManager.GetString("LockModeLbl", resourceCulture);
            }
        }
        
        public static string LockModeOfficeMode {
            get {
                return ResourceManager.GetString("LockModeOfficeMode", resourceCulture);
            }
        }
        
        public static string LockModePrivacyMode {
            get {
                return ResourceManager.GetString("LockModePrivacyMode", resourceCulture);
            }
        }
        
        public static string LockModeStoreroomMode {
            get {
                return ResourceManager.GetString("LockModeStoreroomMode", resourceCulture);
            }
        }
        
        public static string LockReaderStateHealthy {
            get {
                return ResourceManager.GetString("LockReaderStateHealthy", resourceCulture);
            }
        }
        
        public static string LockReaderStateUnhealthy {
            get {
                return ResourceManager.GetString("LockReaderStateUnhealthy", resourceCulture);
            }
        }
        
        public static string LockReaderStateUnresponsive {
            get {
                return ResourceManager.GetString("LockReaderStateUnresponsive", resourceCulture);
            }
        }
        
        public static string LockReaderStateUnused {
            get {
                return ResourceManager.GetString("LockReaderStateUnused", resourceCulture);
            }
        }
        
        public static string LockState {
            get {
                return ResourceManager.GetString("LockState", resourceCulture);
            }
        }
        
        public static string LockStateError {
            get {
                return ResourceManager.GetString("LockStateError", resourceCulture);
            }
        }
        
        public static string LockStatehdr {
            get {
                return ResourceManager.GetString("LockStatehdr", resourceCulture);
            }
        }
        
        public static string LockStateLockDown {
            get {
                return ResourceManager.GetString("LockStateLockDown", resourceCulture);
            }
        }
        
        public static string LockStateLocked {
            get {
                return ResourceManager.GetString("LockStateLocked", resourceCulture);
            }
        }
        
        public static string LockStateMomentaryUnlock {
            get {
                return ResourceManager.GetString("LockStateMomentaryUnlock", resourceCulture);
            }
        }
        
        public static string LockStatePending {
            get {
                return ResourceManager.GetString("LockStatePending", resourceCulture);
            }
        }
        
        public static string LockStateUnknown {
            get {
                return ResourceManager.GetString("LockStateUnknown", resourceCulture);
            }
        }
        
        public static string LockStateUnlocked {
            get {
                return ResourceManager.GetString("LockStateUnlocked", resourceCulture);
            }
        }
        
        public static string LockTypeController {
            get {
                return ResourceManager.GetString("LockTypeController", resourceCulture);
            }
        }
        
        public static string LockTypeCylindrical {
            get {
                return ResourceManager.GetString("LockTypeCylindrical", resourceCulture);
            }
        }
        
        public static string LockTypeMini_Controller {
            get {
                return ResourceManager.GetString("LockTypeMini_Controller", resourceCulture);
            }
        }
        
        public static string LockTypeMortise {
            get {
                return ResourceManager.GetString("LockTypeMortise", resourceCulture);
            }
        }
        
        public static string LockTypeUnassigned {
            get {
                return ResourceManager.GetString("LockTypeUnassigned", resourceCulture);
            }
        }
        
        public static string LogDetails {
            get {
                return ResourceManager.GetString("LogDetails", resourceCulture);
            }
        }
        
        public static string LogicalOperatorTypeAND {
            get {
                return ResourceManager.GetString("LogicalOperatorTypeAND", resourceCulture);
            }
        }
        
        public static string LogicalOperatorTypeOR {
            get {
                return ResourceManager.GetString("LogicalOperatorTypeOR", resourceCulture);
            }
        }
        
        public static string Login_ExitButton {
            get {
                return ResourceManager.GetString("Login_ExitButton", resourceCulture);
            }
        }
        
        public static string Login_LoginButton {
            get {
                return ResourceManager.GetString("Login_LoginButton", resourceCulture);
            }
        }
        
        public static string Login_LoginTitle {
            get {
                return ResourceManager.GetString("Login_LoginTitle", resourceCulture);
            }
        }
        
        public static string Login_PasswordLabel {
            get {
                return ResourceManager.GetString("Login_PasswordLabel", resourceCulture);
            }
        }
        
        public static string Login_RememberLoginLabel {
            get {
                return ResourceManager.GetString("Login_RememberLoginLabel", resourceCulture);
            }
        }
        
        public static string Login_UserNameLabel {
            get {
                return ResourceManager.GetString("Login_UserNameLabel", resourceCulture);
            }
        }
        
        public static string LoginAuthenticationError {
            get {
                return ResourceManager.GetString("LoginAuthenticationError", resourceCulture);
            }
        }
        
        public static string LoginError {
            get {
                return ResourceManager.GetString("LoginError", resourceCulture);
            }
        }
        
        public static string LoginerrorInvalidCredentials {
            get {
                return ResourceManager.GetString("LoginerrorInvalidCredentials", resourceCulture);
            }
        }
        
        public static string LoginErrorReachingServer {
            get {
                return ResourceManager.GetString("LoginErrorReachingServer", resourceCulture);
            }
        }
        
        public static string LoginErrorShowingLogin {
            get {
                return ResourceManager.GetString("LoginErrorShowingLogin", resourceCulture);
            }
        }
        
        public static string LoginErrorUnknown {
            get {
                return ResourceManager.GetString("LoginErrorUnknown", resourceCulture);
            }
        }
        
        public static string LoginIgnoreCertErrors {
            get {
                return ResourceManager.GetString("LoginIgnoreCertErrors", resourceCulture);
            }
        }
        
        public static string LoginUntrustedCert {
            get {
                return ResourceManager.GetString("LoginUntrustedCert", resourceCulture);
            }
        }
        
        public static string LogModule {
            get {
                return ResourceManager.GetString("LogModule", resourceCulture);
            }
        }
        
        public static string Logs {
            get {
                return ResourceManager.GetString("Logs", resourceCulture);
            }
        }
        
        public static string LoxIQAddresslbl {
            get {
                return ResourceManager.GetString("LoxIQAddresslbl", resourceCulture);
            }
        }
        
        public static string LoxIQFirmwarelbl {
            get {
                return ResourceManager.GetString("LoxIQFirmwarelbl", resourceCulture);
            }
        }
        
        public static string Manage {
            get {
                return ResourceManager.GetString("Manage", resourceCulture);
            }
        }
        
        public static string MiddleNamehdr {
            get {
                return ResourceManager.GetString("MiddleNamehdr", resourceCulture);
            }
        }
        
        public static string MidnightEndOfDay {
            get {
                return ResourceManager.GetString("MidnightEndOfDay", resourceCulture);
            }
        }
        
        public static string MidnightStartOfDay {
            get {
                return ResourceManager.GetString("MidnightStartOfDay", resourceCulture);
            }
        }
        
        public static string MiniController {
            get {
                return ResourceManager.GetString("MiniController", resourceCulture);
            }
        }
        
        public static string Mobile_Phone {
            get {
                return ResourceManager.GetString("Mobile Phone", resourceCulture);
            }
        }
        
        public static string MobileAllotedCredentialslbl {
            get {
                return ResourceManager.GetString("MobileAllotedCredentialslbl", resourceCulture);
            }
        }
        
        public static string MobileCancelSync {
            get {
                return ResourceManager.GetString("MobileCancelSync", resourceCulture);
            }
        }
        
        public static string MobileClient {
            get {
                return ResourceManager.GetString("MobileClient", resourceCulture);
            }
        }
        
        public static string MobileCredentialErrorCancelSync {
            get {
                return ResourceManager.GetString("MobileCredentialErrorCancelSync", resourceCulture);
            }
        }
        
        public static string MobileCredentialErrorRebuilding {
            get {
                return ResourceManager.GetString("MobileCredentialErrorRebuilding", resourceCulture);
            }
        }
        
        public static string MobileCredentialErrorReturningSettings {
            get {
                return ResourceManager.GetString("MobileCredentialErrorReturningSettings", resourceCulture);
            }
        }
        
        public static string MobileCredentialErrorSave {
            get {
                return ResourceManager.GetString("MobileCredentialErrorSave", resourceCulture);
            }
        }
        
        public static string MobileCredentialErrorUpdatingSettings {
            get {
                return ResourceManager.GetString("MobileCredentialErrorUpdatingSettings", resourceCulture);
            }
        }
        
        public static string MobileCredentialhdr {
            get {
                return ResourceManager.GetString("MobileCredentialhdr", resourceCulture);
            }
        }
        
        public static string MobileCredentials {
            get {
                return ResourceManager.GetString("MobileCredentials", resourceCulture);
            }
        }
        
        public static string MobileCredentialsErrorReturningCredentials {
            get {
                return ResourceManager.GetString("MobileCredentialsErrorReturningCredentials", resourceCulture);
            }
        }
        
        public static string MobileCredentialsErrorReturningStatus {
            get {
                return ResourceManager.GetString("MobileCredentialsErrorReturningStatus", resourceCulture);
            }
        }
        
        public static string MobileCredentialUserSearchablePropertiesName {
            get {
                return ResourceManager.GetString("MobileCredentialUserSearchablePropertiesName", resourceCulture);
            }
        }
        
        public static string MobileDeviceCodeReset {
            get {
                return ResourceManager.GetString("MobileDeviceCodeReset", resourceCulture);
            }
        }
        
        public static string MobileDeviceCodesUpdaeError {
            get {
                return ResourceManager.GetString("MobileDeviceCodesUpdaeError", resourceCulture);
            }
        }
        
        public static string MobileDeviceCodesUpdated {
            get {
                return ResourceManager.GetString("MobileDeviceCodesUpdated", resourceCulture);
            }
        }
        
        public static string MobileDeviceConfirmDelete {
            get {
                return ResourceManager.GetString("MobileDeviceConfirmDelete", resourceCulture);
            }
        }
        
        public static string MobileDeviceConfirmDeleteDesc {
            get {
                return ResourceManager.GetString("MobileDeviceConfirmDeleteDesc", resourceCulture);
            }
        }
        
        public static string MobileDeviceDeleteConfirm {
            get {
                return ResourceManager.GetString("MobileDeviceDeleteConfirm", resourceCulture);
            }
        }
        
        public static string MobileDeviceDeleteConfirmDesc {
            get {
                return ResourceManager.GetString("MobileDeviceDeleteConfirmDesc", resourceCulture);
            }
        }
        
        public static string MobileDeviceDownloadError {
            get {
                return ResourceManager.GetString("MobileDeviceDownloadError", resourceCulture);
            }
        }
        
        public static string MobileDeviceNew {
            get {
                return ResourceManager.GetString("MobileDeviceNew", resourceCulture);
            }
        }
        
        public static string MobileDevicePrivileges {
            get {
                return ResourceManager.GetString("MobileDevicePrivileges", resourceCulture);
            }
        }
        
        public static string MobileDeviceRegistration {
            get {
                return ResourceManager.GetString("MobileDeviceRegistration", resourceCulture);
            }
        }
        
        public static string MobileDevices {
            get {
                return ResourceManager.GetString("MobileDevices", resourceCulture);
            }
        }
        
        public static string MobileDeviceSaveConfirm {
            get {
                return ResourceManager.GetString("MobileDeviceSaveConfirm", resourceCulture);
            }
        }
        
        public static string MobileDeviceSaved {
            get {
                return ResourceManager.GetString("MobileDeviceSaved", resourceCulture);
            }
        }
        
        public static string MobileDeviceSavedDesc {
            get {
                return ResourceManager.GetString("MobileDeviceSavedDesc", resourceCulture);
            }
        }
        
        public static string MobileDeviceSaveError {
            get {
                return ResourceManager.GetString("MobileDeviceSaveError", resourceCulture);
            }
        }
        
        public static string MobileDevicesNoMobileSelected {
            get {
                return ResourceManager.GetString("MobileDevicesNoMobileSelected", resourceCulture);
            }
        }
        
        public static string MobileDevicesSelectedDevices {
            get {
                return ResourceManager.GetString("MobileDevicesSelectedDevices", resourceCulture);
            }
        }
        
        public static string MobileDisplayNameTooltip {
            get {
                return ResourceManager.GetString("MobileDisplayNameTooltip", resourceCulture);
            }
        }
        
        public static string MobileForceOnline {
            get {
                return ResourceManager.GetString("MobileForceOnline", resourceCulture);
            }
        }
        
        public static string MobileForceOnlineTooltip {
            get {
                return ResourceManager.GetString("MobileForceOnlineTooltip", resourceCulture);
            }
        }
        
        public static string MobileHostTooltip {
            get {
                return ResourceManager.GetString("MobileHostTooltip", resourceCulture);
            }
        }
        
        public static string MobileIntegratorId {
            get {
                return ResourceManager.GetString("MobileIntegratorId", resourceCulture);
            }
        }
        
        public static string MobileIntegratorIdTooltip {
            get {
                return ResourceManager.GetString("MobileIntegratorIdTooltip", resourceCulture);
            }
        }
        
        public static string MobileMC_ACSID {
            get {
                return ResourceManager.GetString("MobileMC_ACSID", resourceCulture);
            }
        }
        
        public static string MobileMC_ACSIDTooltip {
            get {
                return ResourceManager.GetString("MobileMC_ACSIDTooltip", resourceCulture);
            }
        }
        
        public static string MobilePhone {
            get {
                return ResourceManager.GetString("MobilePhone", resourceCulture);
            }
        }
        
        public static string MobileProgrammingDeviceModule {
            get {
                return ResourceManager.GetString("MobileProgrammingDeviceModule", resourceCulture);
            }
        }
        
        public static string MobileRebuildAndSync {
            get {
                return ResourceManager.GetString("MobileRebuildAndSync", resourceCulture);
            }
        }
        
        public static string MobileRevalidationHours {
            get {
                return ResourceManager.GetString("MobileRevalidationHours", resourceCulture);
            }
        }
        
        public static string MobileRevalidationHoursTooltip {
            get {
                return ResourceManager.GetString("MobileRevalidationHoursTooltip", resourceCulture);
            }
        }
        
        public static string MobileSaveAndSync {
            get {
                return ResourceManager.GetString("MobileSaveAndSync", resourceCulture);
            }
        }
        
        public static string MobileSearchCredentialsW {
            get {
                return ResourceManager.GetString("MobileSearchCredentialsW", resourceCulture);
            }
        }
        
        public static string MobileStatusTooltip {
            get {
                return ResourceManager.GetString("MobileStatusTooltip", resourceCulture);
            }
        }
        
        public static string MobileToken {
            get {
                return ResourceManager.GetString("MobileToken", resourceCulture);
            }
        }
        
        public static string MobileTokenTooltip {
            get {
                return ResourceManager.GetString("MobileTokenTooltip", resourceCulture);
            }
        }
        
        public static string MobileUsedMobileCredentialslbl {
            get {
                return ResourceManager.GetString("MobileUsedMobileCredentialslbl", resourceCulture);
            }
        }
        
        public static string ModifiedDate {
            get {
                return ResourceManager.GetString("ModifiedDate", resourceCulture);
            }
        }
        
        public static string MomentaryUnlockTimeExtLbl {
            get {
                return ResourceManager.GetString("MomentaryUnlockTimeExtLbl", resourceCulture);
            }
        }
        
        public static string MomentaryUnlockTimeLbl {
            get {
                return ResourceManager.GetString("MomentaryUnlockTimeLbl", resourceCulture);
            }
        }
        
        public static string MonthApril {
            get {
                return ResourceManager.GetString("MonthApril", resourceCulture);
            }
        }
        
        public static string Months {
            get {
                return ResourceManager.GetString("Months", resourceCulture);
            }
        }
        
        public static string MonthSeptember {
            get {
                return ResourceManager.GetString("MonthSeptember", resourceCulture);
            }
        }
        
        public static string MortiseLock {
            get {
                return ResourceManager.GetString("MortiseLock", resourceCulture);
            }
        }
        
        public static string MotorEnabledlbl {
            get {
                return ResourceManager.GetString("MotorEnabledlbl", resourceCulture);
            }
        }
        
        public static string MpdAddNewMobileDevice {
            get {
                return ResourceManager.GetString("MpdAddNewMobileDevice", resourceCulture);
            }
        }
        
        public static string MpdSearchMobileDevices {
            get {
                return ResourceManager.GetString("MpdSearchMobileDevices", resourceCulture);
            }
        }
        
        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        public static string Namehdr {
            get {
                return ResourceManager.GetString("Namehdr", resourceCulture);
            }
        }
        
        public static string NameIsRequired {
            get {
                return ResourceManager.GetString("NameIsRequired", resourceCulture);
            }
        }
        
        public static string Namelbl {
            get {
                return ResourceManager.GetString("Namelbl", resourceCulture);
            }
        }
        
        public static string NamingConventionlbl {
            get {
                return ResourceManager.GetString("NamingConventionlbl", resourceCulture);
            }
        }
        
        public static string NetworkSettings {
            get {
                return ResourceManager.GetString("NetworkSettings", resourceCulture);
            }
        }
        
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
    }
}

namespace Sytaro.Core.Properties {
    public partial class Resources {
        
        public static string NewAccessProfileName {
            get {
                return ResourceManager.GetString("NewAccessProfileName", resourceCulture);
            }
        }
        
        public static string NewUser {
            get {
                return ResourceManager.GetString("NewUser", resourceCulture);
            }
        }
        
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        public static string NodeTypeEnumAccessProfile {
            get {
                return ResourceManager.GetString("NodeTypeEnumAccessProfile", resourceCulture);
            }
        }
        
        public static string NodeTypeEnumCredential {
            get {
                return ResourceManager.GetString("NodeTypeEnumCredential", resourceCulture);
            }
        }
        
        public static string NodeTypeEnumDoor {
            get {
                return ResourceManager.GetString("NodeTypeEnumDoor", resourceCulture);
            }
        }
        
        public static string NodeTypeEnumDoorGroup {
            get {
                return ResourceManager.GetString("NodeTypeEnumDoorGroup", resourceCulture);
            }
        }
        
        public static string NodeTypeEnumUser {
            get {
                return ResourceManager.GetString("NodeTypeEnumUser", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string NoStatus {
            get {
                return ResourceManager.GetString("NoStatus", resourceCulture);
            }
        }
        
        public static string Noteshdr {
            get {
                return ResourceManager.GetString("Noteshdr", resourceCulture);
            }
        }
        
        public static string Noteslbl {
            get {
                return ResourceManager.GetString("Noteslbl", resourceCulture);
            }
        }
        
        public static string NotifcaitonTriggerTypehdr {
            get {
                return ResourceManager.GetString("NotifcaitonTriggerTypehdr", resourceCulture);
            }
        }
        
        public static string NotifcationDeliverySchedulelbl {
            get {
                return ResourceManager.GetString("NotifcationDeliverySchedulelbl", resourceCulture);
            }
        }
        
        public static string NotificaitonEventTriggerSourcehdr {
            get {
                return ResourceManager.GetString("NotificaitonEventTriggerSourcehdr", resourceCulture);
            }
        }
        
        public static string NotificationAddDoor {
            get {
                return ResourceManager.GetString("NotificationAddDoor", resourceCulture);
            }
        }
        
        public static string NotificationAddDoorGroup {
            get {
                return ResourceManager.GetString("NotificationAddDoorGroup", resourceCulture);
            }
        }
        
        public static string NotificationDeleteConfirm {
            get {
                return ResourceManager.GetString("NotificationDeleteConfirm", resourceCulture);
            }
        }
        
        public static string NotificationDeleteConfirmDesc {
            get {
                return ResourceManager.GetString("NotificationDeleteConfirmDesc", resourceCulture);
            }
        }
        
        public static string NotificationDeliverySchedule {
            get {
                return ResourceManager.GetString("NotificationDeliverySchedule", resourceCulture);
            }
        }
        
        public static string NotificationDoorGroupslbl {
            get {
                return ResourceManager.GetString("NotificationDoorGroupslbl", resourceCulture);
            }
        }
        
        public static string NotificationEdit {
            get {
                return ResourceManager.GetString("NotificationEdit", resourceCulture);
            }
        }
        
        public static string NotificationEventAcsDatehdr {
            get {
                return ResourceManager.GetString("NotificationEventAcsDatehdr", resourceCulture);
            }
        }
        
        public static string NotificationEventGenDatehdr {
            get {
                return ResourceManager.GetString("NotificationEventGenDatehdr", resourceCulture);
            }
        }
        
        public static string NotificationEventMessagehdr {
            get {
                return ResourceManager.GetString("NotificationEventMessagehdr", resourceCulture);
            }
        }
        
        public static string NotificationEventRecipientshdr {
            get {
                return ResourceManager.GetString("NotificationEventRecipientshdr", resourceCulture);
            }
        }
        
        public static string NotificationEventSearchablePropertiesGenerationDateTime {
            get {
                return ResourceManager.GetString("NotificationEventSearchablePropertiesGenerationDateTime", resourceCulture);
            }
        }
        
        public static string NotificationEventSearchablePropertiesNotificationMessage {
            get {
                return ResourceManager.GetString("NotificationEventSearchablePropertiesNotificationMessage", resourceCulture);
            }
        }
        
        public static string NotificationEventSearchablePropertiesNotificationName {
            get {
                return ResourceManager.GetString("NotificationEventSearchablePropertiesNotificationName", resourceCulture);
            }
        }
        
        public static string NotificationEventSearchablePropertiesRecipients {
            get {
                return ResourceManager.GetString("NotificationEventSearchablePropertiesRecipients", resourceCulture);
            }
        }
        
        public static string NotificationEventSearchablePropertiesSendState {
            get {
                return ResourceManager.GetString("NotificationEventSearchablePropertiesSendState", resourceCulture);
            }
        }
        
        public static string NotificationEventSearchablePropertiesTriggerSource {
            get {
                return ResourceManager.GetString("NotificationEventSearchablePropertiesTriggerSource", resourceCulture);
            }
        }
        
        public static string NotificationEventSendStatehdr {
            get {
                return ResourceManager.GetString("NotificationEventSendStatehdr", resourceCulture);
            }
        }
        
        public static string NotificationEventsViewAll {
            get {
                return ResourceManager.GetString("NotificationEventsViewAll", resourceCulture);
            }
        }
        
        public static string NotificationEventTriggerhdr {
            get {
                return ResourceManager.GetString("NotificationEventTriggerhdr", resourceCulture);
            }
        }
        
        public static string NotificationLessThanlbl {
            get {
                return ResourceManager.GetString("NotificationLessThanlbl", resourceCulture);
            }
        }
        
        public static string NotificationMessageAuxInputTriggered {
            get {
                return ResourceManager.GetString("NotificationMessageAuxInputTriggered", resourceCulture);
            }
        }
        
        public static string NotificationMessageDoorAccessDenied {
            get {
                return ResourceManager.GetString("NotificationMessageDoorAccessDenied", resourceCulture);
            }
        }
        
        public static string NotificationMessageDoorAccessed {
            get {
                return ResourceManager.GetString("NotificationMessageDoorAccessed", resourceCulture);
            }
        }
        
        public static string NotificationMessageDoorForced {
            get {
                return ResourceManager.GetString("NotificationMessageDoorForced", resourceCulture);
            }
        }
        
        public static string NotificationMessageDoorForcedCanceled {
            get {
                return ResourceManager.GetString("NotificationMessageDoorForcedCanceled", resourceCulture);
            }
        }
        
        public static string NotificationMessageDoorLockdown {
            get {
                return ResourceManager.GetString("NotificationMessageDoorLockdown", resourceCulture);
            }
        }
        
        public static string NotificationMessageDoorLockdown2 {
            get {
                return ResourceManager.GetString("NotificationMessageDoorLockdown2", resourceCulture);
            }
        }
        
        public static string NotificationMessageDoorNot {
            get {
                return ResourceManager.GetString("NotificationMessageDoorNot", resourceCulture);
            }
        }
        
        public static string NotificationMessageEgressDetected {
            get {
                return ResourceManager.GetString("NotificationMessageEgressDetected", resourceCulture);
            }
        }
        
        public static string NotificationMessageExpiringCredentials {
            get {
                return ResourceManager.GetString("NotificationMessageExpiringCredentials", resourceCulture);
            }
        }
        
        public static string NotificationMessageFactoryDefaultReset {
            get {
                return ResourceManager.GetString("NotificationMessageFactoryDefaultReset", resourceCulture);
            }
        }
        
        public static string NotificationMessageGlobalLockdown {
            get {
                return ResourceManager.GetString("NotificationMessageGlobalLockdown", resourceCulture);
            }
        }
        
        public static string NotificationMessageHeldOpen {
            get {
                return ResourceManager.GetString("NotificationMessageHeldOpen", resourceCulture);
            }
        }
        
        public static string NotificationMessageHeldOpenCanceled {
            get {
                return ResourceManager.GetString("NotificationMessageHeldOpenCanceled", resourceCulture);
            }
        }
        
        public static string NotificationMessageLockTamperClosed {
            get {
                return ResourceManager.GetString("NotificationMessageLockTamperClosed", resourceCulture);
            }
        }
        
        public static string NotificationMessageLockTamperOpen {
            get {
                return ResourceManager.GetString("NotificationMessageLockTamperOpen", resourceCulture);
            }
        }
        
        public static string NotificationMessageLowBattery {
            get {
                return ResourceManager.GetString("NotificationMessageLowBattery", resourceCulture);
            }
        }
        
        public static string NotificationMessageLowBattery2 {
            get {
                return ResourceManager.GetString("NotificationMessageLowBattery2", resourceCulture);
            }
        }
        
        public static string NotificationMessageLowBattery3 {
            get {
                return ResourceManager.GetString("NotificationMessageLowBattery3", resourceCulture);
            }
        }
        
        public static string NotificationMessageLowBatteryList {
            get {
                return ResourceManager.GetString("NotificationMessageLowBatteryList", resourceCulture);
            }
        }
        
        public static string NotificationMessageMechanicalKeyAccess {
            get {
                return ResourceManager.GetString("NotificationMessageMechanicalKeyAccess", resourceCulture);
            }
        }
        
        public static string NotificationMessageNoLowBatteryDoors {
            get {
                return ResourceManager.GetString("NotificationMessageNoLowBatteryDoors", resourceCulture);
            }
        }
        
        public static string NotificationMessageNotificationTriggerPaused {
            get {
                return ResourceManager.GetString("NotificationMessageNotificationTriggerPaused", resourceCulture);
            }
        }
        
        public static string NotificationRecipientDeleteConfirm {
            get {
                return ResourceManager.GetString("NotificationRecipientDeleteConfirm", resourceCulture);
            }
        }
        
        public static string NotificationRecipientDeleteConfirmDesc {
            get {
                return ResourceManager.GetString("NotificationRecipientDeleteConfirmDesc", resourceCulture);
            }
        }
        
        public static string NotificationRecipients {
            get {
                return ResourceManager.GetString("NotificationRecipients", resourceCulture);
            }
        }
        
        public static string NotificationRecipientshdr {
            get {
                return ResourceManager.GetString("NotificationRecipientshdr", resourceCulture);
            }
        }
        
        public static string NotificationRecipientslbl {
            get {
                return ResourceManager.GetString("NotificationRecipientslbl", resourceCulture);
            }
        }
        
        public static string Notifications {
            get {
                return ResourceManager.GetString("Notifications", resourceCulture);
            }
        }
        
        public static string NotificationsAddDoorGroup {
            get {
                return ResourceManager.GetString("NotificationsAddDoorGroup", resourceCulture);
            }
        }
        
        public static string NotificationsAddNew {
            get {
                return ResourceManager.GetString("NotificationsAddNew", resourceCulture);
            }
        }
        
        public static string NotificationsAddNewRecipient {
            get {
                return ResourceManager.GetString("NotificationsAddNewRecipient", resourceCulture);
            }
        }
        
        public static string NotificationSaved {
            get {
                return ResourceManager.GetString("NotificationSaved", resourceCulture);
            }
        }
        
        public static string NotificationSavedDesc {
            get {
                return ResourceManager.GetString("NotificationSavedDesc", resourceCulture);
            }
        }
        
        public static string NotificationSaveError {
            get {
                return ResourceManager.GetString("NotificationSaveError", resourceCulture);
            }
        }
        
        public static string NotificationSaveMethod {
            get {
                return ResourceManager.GetString("NotificationSaveMethod", resourceCulture);
            }
        }
        
        public static string NotificationsFilterByhdr {
            get {
                return ResourceManager.GetString("NotificationsFilterByhdr", resourceCulture);
            }
        }
        
        public static string NotificationsLatestNotificationEvents {
            get {
                return ResourceManager.GetString("NotificationsLatestNotificationEvents", resourceCulture);
            }
        }
        
        public static string NotificationsNotificationEvents {
            get {
                return ResourceManager.GetString("NotificationsNotificationEvents", resourceCulture);
            }
        }
        
        public static string NotificationTimeLivelbl {
            get {
                return ResourceManager.GetString("NotificationTimeLivelbl", resourceCulture);
            }
        }
        
        public static string NotificationTimeLiveTooltip {
            get {
                return ResourceManager.GetString("NotificationTimeLiveTooltip", resourceCulture);
            }
        }
        
        public static string NotificationTriggerPausedhdr {
            get {
                return ResourceManager.GetString("NotificationTriggerPausedhdr", resourceCulture);
            }
        }
        
        public static string NotificationTriggerPausedlbl {
            get {
                return ResourceManager.GetString("NotificationTriggerPausedlbl", resourceCulture);
            }
        }
        
        public static string NotificationTriggerSchedulelbl {
            get {
                return ResourceManager.GetString("NotificationTriggerSchedulelbl", resourceCulture);
            }
        }
        
        public static string NotificationTriggerSourcehdr {
            get {
                return ResourceManager.GetString("NotificationTriggerSourcehdr", resourceCulture);
            }
        }
        
        public static string NotificationTriggerSourcelbl {
            get {
                return ResourceManager.GetString("NotificationTriggerSourcelbl", resourceCulture);
            }
        }
        
        public static string NotificationTriggerTypelbl {
            get {
                return ResourceManager.GetString("NotificationTriggerTypelbl", resourceCulture);
            }
        }
        
        public static string NotificationWithinNext {
            get {
                return ResourceManager.GetString("NotificationWithinNext", resourceCulture);
            }
        }
        
        public static string NotRegistered {
            get {
                return ResourceManager.GetString("NotRegistered", resourceCulture);
            }
        }
        
        public static string Offline {
            get {
                return ResourceManager.GetString("Offline", resourceCulture);
            }
        }
        
        public static string OfflineDoorReassignConfirm {
            get {
                return ResourceManager.GetString("OfflineDoorReassignConfirm", resourceCulture);
            }
        }
        
        public static string OfflineDoors {
            get {
                return ResourceManager.GetString("OfflineDoors", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string Online {
            get {
                return ResourceManager.GetString("Online", resourceCulture);
            }
        }
        
        public static string OnlineControlshdr {
            get {
                return ResourceManager.GetString("OnlineControlshdr", resourceCulture);
            }
        }
        
        public static string OnlineDoor {
            get {
                return ResourceManager.GetString("OnlineDoor", resourceCulture);
            }
        }
        
        public static string OnlineDoorlbl {
            get {
                return ResourceManager.GetString("OnlineDoorlbl", resourceCulture);
            }
        }
        
        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        public static string OperatorAddNew {
            get {
                return ResourceManager.GetString("OperatorAddNew", resourceCulture);
            }
        }
        
        public static string OperatorAddToOrganization {
            get {
                return ResourceManager.GetString("OperatorAddToOrganization", resourceCulture);
            }
        }
        
        public static string OperatorAddToRole {
            get {
                return ResourceManager.GetString("OperatorAddToRole", resourceCulture);
            }
        }
        
        public static string OperatorChangePassword {
            get {
                return ResourceManager.GetString("OperatorChangePassword", resourceCulture);
            }
        }
        
        public static string OperatorCurrentPasswordlbl {
            get {
                return ResourceManager.GetString("OperatorCurrentPasswordlbl", resourceCulture);
            }
        }
        
        public static string OperatorDeleteConfirm {
            get {
                return ResourceManager.GetString("OperatorDeleteConfirm", resourceCulture);
            }
        }
        
        public static string OperatorDeleteConfirmDesc {
            get {
                return ResourceManager.GetString("OperatorDeleteConfirmDesc", resourceCulture);
            }
        }
        
        public static string OperatorEdit {
            get {
                return ResourceManager.GetString("OperatorEdit", resourceCulture);
            }
        }
        
        public static string Operatorhdr {
            get {
                return ResourceManager.GetString("Operatorhdr", resourceCulture);
            }
        }
        
        public static string Operatorlbl {
            get {
                return ResourceManager.GetString("Operatorlbl", resourceCulture);
            }
        }
        
        public static string OperatorNew {
            get {
                return ResourceManager.GetString("OperatorNew", resourceCulture);
            }
        }
        
        public static string OperatorPasswordInvalidTooltip {
            get {
                return ResourceManager.GetString("OperatorPasswordInvalidTooltip", resourceCulture);
            }
        }
        
        public static string OperatorPasswordlbl {
            get {
                return ResourceManager.GetString("OperatorPasswordlbl", resourceCulture);
            }
        }
        
        public static string OperatorPasswordMatchTooltip {
            get {
                return ResourceManager.GetString("OperatorPasswordMatchTooltip", resourceCulture);
            }
        }
        
        public static string OperatorRegisterNew {
            get {
                return ResourceManager.GetString("OperatorRegisterNew", resourceCulture);
            }
        }
        
        public static string OperatorRoleAddNew {
            get {
                return ResourceManager.GetString("OperatorRoleAddNew", resourceCulture);
            }
        }
        
        public static string OperatorRoleCreate {
            get {
                return ResourceManager.GetString("OperatorRoleCreate", resourceCulture);
            }
        }
        
        public static string OperatorRoleDeleteConfirm {
            get {
                return ResourceManager.GetString("OperatorRoleDeleteConfirm", resourceCulture);
            }
        }
        
        public static string OperatorRoleDeleteConfirmDesc {
            get {
                return ResourceManager.GetString("OperatorRoleDeleteConfirmDesc", resourceCulture);
            }
        }
        
        public static string OperatorRoleDoorModule {
            get {
                return ResourceManager.GetString("OperatorRoleDoorModule", resourceCulture);
            }
        }
        
        public static string OperatorRoleEdit {
            get {
                return ResourceManager.GetString("OperatorRoleEdit", resourceCulture);
            }
        }
        
        public static string OperatorRoleNamelbl {
            get {
                return ResourceManager.GetString("OperatorRoleNamelbl", resourceCulture);
            }
        }
        
        public static string OperatorRoleNew {
            get {
                return ResourceManager.GetString("OperatorRoleNew", resourceCulture);
            }
        }
        
        public static string OperatorRolePrivSave {
            get {
                return ResourceManager.GetString("OperatorRolePrivSave", resourceCulture);
            }
        }
        
        public static string OperatorRoleRemoteDoorCommands {
            get {
                return ResourceManager.GetString("OperatorRoleRemoteDoorCommands", resourceCulture);
            }
        }
        
        public static string OperatorRoles {
            get {
                return ResourceManager.GetString("OperatorRoles", resourceCulture);
            }
        }
        
        public static string OperatorRoleSaveError {
            get {
                return ResourceManager.GetString("OperatorRoleSaveError", resourceCulture);
            }
        }
        
        public static string Operators {
            get {
                return ResourceManager.GetString("Operators", resourceCulture);
            }
        }
        
        public static string OperatorSaveConfirm {
            get {
                return ResourceManager.GetString("OperatorSaveConfirm", resourceCulture);
            }
        }
        
        public static string OperatorSaved {
            get {
                return ResourceManager.GetString("OperatorSaved", resourceCulture);
            }
        }
        
        public static string OperatorSavedDesc {
            get {
                return ResourceManager.GetString("OperatorSavedDesc", resourceCulture);
            }
        }
        
        public static string OperatorSaveError {
            get {
                return ResourceManager.GetString("OperatorSaveError", resourceCulture);
            }
        }
        
        public static string OperatorSaveErrorUser {
            get {
                return ResourceManager.GetString("OperatorSaveErrorUser", resourceCulture);
            }
        }
        
        public static string OperatorSearchW {
            get {
                return ResourceManager.GetString("OperatorSearchW", resourceCulture);
            }
        }
        
        public static string OperatorVerifyPasswordlbl {
            get {
                return ResourceManager.GetString("OperatorVerifyPasswordlbl", resourceCulture);
            }
        }
        
        public static string Organization_Master {
            get {
                return ResourceManager.GetString("Organization_Master", resourceCulture);
            }
        }
        
        public static string OrganizationAddNew {
            get {
                return ResourceManager.GetString("OrganizationAddNew", resourceCulture);
            }
        }
        
        public static string OrganizationAddNewOrganization {
            get {
                return ResourceManager.GetString("OrganizationAddNewOrganization", resourceCulture);
            }
        }
        
        public static string OrganizationEdit {
            get {
                return ResourceManager.GetString("OrganizationEdit", resourceCulture);
            }
        }
        
        public static string Organizationlbl {
            get {
                return ResourceManager.GetString("Organizationlbl", resourceCulture);
            }
        }
        
        public static string OrganizationNamelbl {
            get {
                return ResourceManager.GetString("OrganizationNamelbl", resourceCulture);
            }
        }
        
        public static string Organizations {
            get {
                return ResourceManager.GetString("Organizations", resourceCulture);
            }
        }
        
        public static string OrganizationSaveConfirm {
            get {
                return ResourceManager.GetString("OrganizationSaveConfirm", resourceCulture);
            }
        }
        
        public static string OrganizationSaved {
            get {
                return ResourceManager.GetString("OrganizationSaved", resourceCulture);
            }
        }
        
        public static string OrganizationSavedDesc {
            get {
                return ResourceManager.GetString("OrganizationSavedDesc", resourceCulture);
            }
        }
        
        public static string OrganizationsBreadcrumb {
            get {
                return ResourceManager.GetString("OrganizationsBreadcrumb", resourceCulture);
            }
        }
        
        public static string Overridelbl {
            get {
                return ResourceManager.GetString("Overridelbl", resourceCulture);
            }
        }
        
        public static string OverwritePolicyCircular {
            get {
                return ResourceManager.GetString("OverwritePolicyCircular", resourceCulture);
            }
        }
        
        public static string OverwritePolicyFixed {
            get {
                return ResourceManager.GetString("OverwritePolicyFixed", resourceCulture);
            }
        }
        
        public static string ParallelResistorlbl {
            get {
                return ResourceManager.GetString("ParallelResistorlbl", resourceCulture);
            }
        }
        
        public static string PassThrough {
            get {
                return ResourceManager.GetString("PassThrough", resourceCulture);
            }
        }
        
        public static string PassThroughCancelsLockdownlbl {
            get {
                return ResourceManager.GetString("PassThroughCancelsLockdownlbl", resourceCulture);
            }
        }
        
        public static string PassThroughhdr {
            get {
                return ResourceManager.GetString("PassThroughhdr", resourceCulture);
            }
        }
        
        public static string Password_ErrorTitle {
            get {
                return ResourceManager.GetString("Password_ErrorTitle", resourceCulture);
            }
        }
        
        public static string Password_ErrorUnknown {
            get {
                return ResourceManager.GetString("Password_ErrorUnknown", resourceCulture);
            }
        }
        
        public static string Password_SuccessMessage {
            get {
                return ResourceManager.GetString("Password_SuccessMessage", resourceCulture);
            }
        }
        
        public static string Password_SuccessTitle {
            get {
                return ResourceManager.GetString("Password_SuccessTitle", resourceCulture);
            }
        }
        
        public static string Passwordlbl {
            get {
                return ResourceManager.GetString("Passwordlbl", resourceCulture);
            }
        }
        
        public static string PcClient {
            get {
                return ResourceManager.GetString("PcClient", resourceCulture);
            }
        }
        
        public static string Pending_ {
            get {
                return ResourceManager.GetString("Pending_", resourceCulture);
            }
        }
        
        public static string PhoneNumberlbl {
            get {
                return ResourceManager.GetString("PhoneNumberlbl", resourceCulture);
            }
        }
        
        public static string Port {
            get {
                return ResourceManager.GetString("Port", resourceCulture);
            }
        }
        
        public static string Portlbl {
            get {
                return ResourceManager.GetString("Portlbl", resourceCulture);
            }
        }
        
        public static string PortraitPathhdr {
            get {
                return ResourceManager.GetString("PortraitPathhdr", resourceCulture);
            }
        }
        
        public static string PostalCode {
            get {
                return ResourceManager.GetString("PostalCode", resourceCulture);
            }
        }
        
        public static string PreferredProxieslbl {
            get {
                return ResourceManager.GetString("PreferredProxieslbl", resourceCulture);
            }
        }
        
        public static string PressButtonForlbl {
            get {
                return ResourceManager.GetString("PressButtonForlbl", resourceCulture);
            }
        }
        
        public static string PrivilegeItemTypeDoor {
            get {
                return ResourceManager.GetString("PrivilegeItemTypeDoor", resourceCulture);
            }
        }
        
        public static string PrivilegeItemTypeDoorGroup {
            get {
                return ResourceManager.GetString("PrivilegeItemTypeDoorGroup", resourceCulture);
            }
        }
        
        public static string PrivilegeItemTypeUser {
            get {
                return ResourceManager.GetString("PrivilegeItemTypeUser", resourceCulture);
            }
        }
        
        public static string PrivilegeItemTypeUserGroup {
            get {
                return ResourceManager.GetString("PrivilegeItemTypeUserGroup", resourceCulture);
            }
        }
        
        public static string Privileges {
            get {
                return ResourceManager.GetString("Privileges", resourceCulture);
            }
        }
        
        public static string PrivilegeTypeAccessProfile {
            get {
                return ResourceManager.GetString("PrivilegeTypeAccessProfile", resourceCulture);
            }
        }
        
        public static string PrivilegeTypeCredential {
            get {
                return ResourceManager.GetString("PrivilegeTypeCredential", resourceCulture);
            }
        }
        
        public static string QuaviViaAddresslbl {
            get {
                return ResourceManager.GetString("QuaviViaAddresslbl", resourceCulture);
            }
        }
        
        public static string ProxySettings {
            get {
                return ResourceManager.GetString("ProxySettings", resourceCulture);
            }
        }
        
        public static string PullLatestDebugLogs {
            get {
                return ResourceManager.GetString("PullLatestDebugLogs", resourceCulture);
            }
        }
        
        public static string PullLatestLogsViaBridge {
            get {
                return ResourceManager.GetString("PullLatestLogsViaBridge", resourceCulture);
            }
        }
        
        public static string QuickUnlock {
            get {
                return ResourceManager.GetString("QuickUnlock", resourceCulture);
            }
        }
        
        public static string Read {
            get {
                return ResourceManager.GetString("Read", resourceCulture);
            }
        }
        
        public static string ReaderCommStateDetailsFormat {
            get {
                return ResourceManager.GetString("ReaderCommStateDetailsFormat", resourceCulture);
            }
        }
        
        public static string ReaderCommunicationshdr {
            get {
                return ResourceManager.GetString("ReaderCommunicationshdr", resourceCulture);
            }
        }
        
        public static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        public static string RecordCommunicationslbl {
            get {
                return ResourceManager.GetString("RecordCommunicationslbl", resourceCulture);
            }
        }
        
        public static string RecordContactPointslbl {
            get {
                return ResourceManager.GetString("RecordContactPointslbl", resourceCulture);
            }
        }
        
        public static string RecordInvalidAccessAttemptslbl {
            get {
                return ResourceManager.GetString("RecordInvalidAccessAttemptslbl", resourceCulture);
            }
        }
        
        public static string RecordLockEventslbl {
            get {
                return ResourceManager.GetString("RecordLockEventslbl", resourceCulture);
            }
        }
        
        public static string RecordValidAccessAttemptslbl {
            get {
                return ResourceManager.GetString("RecordValidAccessAttemptslbl", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string RefreshLatestLogs {
            get {
                return ResourceManager.GetString("RefreshLatestLogs", resourceCulture);
            }
        }
        
        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        public static string RegisteredDeviceIdlbl {
            get {
                return ResourceManager.GetString("RegisteredDeviceIdlbl", resourceCulture);
            }
        }
        
        public static string Relay_OptionsDisabled {
            get {
                return ResourceManager.GetString("Relay_OptionsDisabled", resourceCulture);
            }
        }
        
        public static string Relay_OptionsEnabledNormallyClosed {
            get {
                return ResourceManager.GetString("Relay_OptionsEnabledNormallyClosed", resourceCulture);
            }
        }
        
        public static string Relay_OptionsNormallyOpen {
            get {
                return ResourceManager.GetString("Relay_OptionsNormallyOpen", resourceCulture);
            }
        }
        
        public static string Relaylbl {
            get {
                return ResourceManager.GetString("Relaylbl", resourceCulture);
            }
        }
        
        public static string RelayToolTip {
            get {
                return ResourceManager.GetString("RelayToolTip", resourceCulture);
            }
        }
        
        public static string Reload {
            get {
                return ResourceManager.GetString("Reload", resourceCulture);
            }
        }
        
        public static string RemoteDoorCommandClients {
            get {
                return ResourceManager.GetString("RemoteDoorCommandClients", resourceCulture);
            }
        }
        
        public static string RemoteDoorCommands {
            get {
                return ResourceManager.GetString("RemoteDoorCommands", resourceCulture);
            }
        }
        
        public static string RemoveDoorFromGroupToolTip {
            get {
                return ResourceManager.GetString("RemoveDoorFromGroupToolTip", resourceCulture);
            }
        }
        
        public static string RemoveSelected {
            get {
                return ResourceManager.GetString("RemoveSelected", resourceCulture);
            }
        }
        
        public static string Reporting {
            get {
                return ResourceManager.GetString("Reporting", resourceCulture);
            }
        }
        
        public static string RequestToExitExternallbl {
            get {
                return ResourceManager.GetString("RequestToExitExternallbl", resourceCulture);
            }
        }
        
        public static string RequestToExitlbl {
            get {
                return ResourceManager.GetString("RequestToExitlbl", resourceCulture);
            }
        }
        
        public static string RequestToExitToolTip {
            get {
                return ResourceManager.GetString("RequestToExitToolTip", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string ResetCommunicationCodes {
            get {
                return ResourceManager.GetString("ResetCommunicationCodes", resourceCulture);
            }
        }
        
        public static string ResetCommunicationCodesTooltip {
            get {
                return ResourceManager.GetString("ResetCommunicationCodesTooltip", resourceCulture);
            }
        }
        
        public static string ResetControllerCodes {
            get {
                return ResourceManager.GetString("ResetControllerCodes", resourceCulture);
            }
        }
        
        public static string ResetControllerCodesTooltip {
            get {
                return ResourceManager.GetString("ResetControllerCodesTooltip", resourceCulture);
            }
        }
        
        public static string ResetReaderCommunications {
            get {
                return ResourceManager.GetString("ResetReaderCommunications", resourceCulture);
            }
        }
        
        public static string RetrieveControllerPassword {
            get {
                return ResourceManager.GetString("RetrieveControllerPassword", resourceCulture);
            }
        }
        
        public static string Revalidation {
            get {
                return ResourceManager.GetString("Revalidation", resourceCulture);
            }
        }
        
        public static string RevalidationDate {
            get {
                return ResourceManager.GetString("RevalidationDate", resourceCulture);
            }
        }
        
        public static string REX_OptionsActiveHigh {
            get {
                return ResourceManager.GetString("REX_OptionsActiveHigh", resourceCulture);
            }
        }
        
        public static string REX_OptionsActiveLow {
            get {
                return ResourceManager.GetString("REX_OptionsActiveLow", resourceCulture);
            }
        }
        
        public static string REX_OptionsDisabled {
            get {
                return ResourceManager.GetString("REX_OptionsDisabled", resourceCulture);
            }
        }
        
        public static string RoleDescriptionlbl {
            get {
                return ResourceManager.GetString("RoleDescriptionlbl", resourceCulture);
            }
        }
        
        public static string RolePriviledgesSaved {
            get {
                return ResourceManager.GetString("RolePriviledgesSaved", resourceCulture);
            }
        }
        
        public static string RolePriviledgesSavedDesc {
            get {
                return ResourceManager.GetString("RolePriviledgesSavedDesc", resourceCulture);
            }
        }
        
        public static string RssiPercentagehdr {
            get {
                return ResourceManager.GetString("RssiPercentagehdr", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string SaveAdvancedSearch {
            get {
                return ResourceManager.GetString("SaveAdvancedSearch", resourceCulture);
            }
        }
        
        public static string Saved {
            get {
                return ResourceManager.GetString("Saved", resourceCulture);
            }
        }
        
        public static string SavedSearched {
            get {
                return ResourceManager.GetString("SavedSearched", resourceCulture);
            }
        }
    }
}

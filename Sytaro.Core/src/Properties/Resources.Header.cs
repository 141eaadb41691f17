using System;
using System.Globalization;
using System.Resources;

namespace Sytaro.Core.Properties {
    /// <summary>
    ///   The strongly typed resource class over Resources.resx; its other parts are the Resources.*.Designer.cs files.
    /// </summary>
    public partial class Resources {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal Resources() {
        }

        /// <summary>
        ///   The cached ResourceManager of this class.
        /// </summary>
        public static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("Sytaro.Core.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture for all look-ups through this class.
        /// </summary>
        public static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string All {
            get {
                return ResourceManager.GetString("All", resourceCulture);
            }
        }

        public static string AuditLogSearchablePropertiesEventCode {
            get {
                return ResourceManager.GetString("AuditLogSearchablePropertiesEventCode", resourceCulture);
            }
        }

        public static string AuditLogSearchablePropertiesEventCodeType {
            get {
                return ResourceManager.GetString("AuditLogSearchablePropertiesEventCodeType", resourceCulture);
            }
        }

        public static string AuditLogSearchablePropertiesEventDateTime {
            get {
                return ResourceManager.GetString("AuditLogSearchablePropertiesEventDateTime", resourceCulture);
            }
        }

        public static string AuditLogSearchablePropertiesEventSourceType {
            get {
                return ResourceManager.GetString("AuditLogSearchablePropertiesEventSourceType", resourceCulture);
            }
        }

        public static string AuditLogSearchablePropertiesEventSourceUser {
            get {
                return ResourceManager.GetString("AuditLogSearchablePropertiesEventSourceUser", resourceCulture);
            }
        }

        public static string AuditLogSearchablePropertiesSourceDetails {
            get {
                return ResourceManager.GetString("AuditLogSearchablePropertiesSourceDetails", resourceCulture);
            }
        }

        public static string AuditLogSearchablePropertiesSourceEntityName {
            get {
                return ResourceManager.GetString("AuditLogSearchablePropertiesSourceEntityName", resourceCulture);
            }
        }

        public static string ClientConfigAddError {
            get {
                return ResourceManager.GetString("ClientConfigAddError", resourceCulture);
            }
        }

        public static string ClientConfigDeleteError {
            get {
                return ResourceManager.GetString("ClientConfigDeleteError", resourceCulture);
            }
        }

        public static string ClientConfigDeleted {
            get {
                return ResourceManager.GetString("ClientConfigDeleted", resourceCulture);
            }
        }

        public static string ClientConfigsLoadError {
            get {
                return ResourceManager.GetString("ClientConfigsLoadError", resourceCulture);
            }
        }

        public static string ClientConfigsLoaded {
            get {
                return ResourceManager.GetString("ClientConfigsLoaded", resourceCulture);
            }
        }

        public static string ClientConfigsSelectError {
            get {
                return ResourceManager.GetString("ClientConfigsSelectError", resourceCulture);
            }
        }

        public static string NewNotification {
            get {
                return ResourceManager.GetString("NewNotification", resourceCulture);
            }
        }

        public static string RemoveRecipientConfirmationFormat {
            get {
                return ResourceManager.GetString("RemoveRecipientConfirmationFormat", resourceCulture);
            }
        }

        public static string RemoveRecipientFailureFormat {
            get {
                return ResourceManager.GetString("RemoveRecipientFailureFormat", resourceCulture);
            }
        }

        public static string RemoveRecipientSuccessFormat {
            get {
                return ResourceManager.GetString("RemoveRecipientSuccessFormat", resourceCulture);
            }
        }

        public static string SaveItemConfirmationFormat {
            get {
                return ResourceManager.GetString("SaveItemConfirmationFormat", resourceCulture);
            }
        }

        public static string SaveItemFailureFormat {
            get {
                return ResourceManager.GetString("SaveItemFailureFormat", resourceCulture);
            }
        }

        public static string TriggerDataTypeAUDIT_INFO {
            get {
                return ResourceManager.GetString("TriggerDataTypeAUDIT_INFO", resourceCulture);
            }
        }

        public static string TriggerDataTypeCREDENTIAL {
            get {
                return ResourceManager.GetString("TriggerDataTypeCREDENTIAL", resourceCulture);
            }
        }

        public static string TriggerDataTypeDOOR {
            get {
                return ResourceManager.GetString("TriggerDataTypeDOOR", resourceCulture);
            }
        }

        public static string TriggerDataTypeDOORID {
            get {
                return ResourceManager.GetString("TriggerDataTypeDOORID", resourceCulture);
            }
        }

        public static string TriggerDataTypeDOOR_LOCAL_TIME {
            get {
                return ResourceManager.GetString("TriggerDataTypeDOOR_LOCAL_TIME", resourceCulture);
            }
        }

        public static string TriggerDataTypeINTERVAL {
            get {
                return ResourceManager.GetString("TriggerDataTypeINTERVAL", resourceCulture);
            }
        }

        public static string TriggerDataTypeLOCKDOWN {
            get {
                return ResourceManager.GetString("TriggerDataTypeLOCKDOWN", resourceCulture);
            }
        }

        public static string TriggerDataTypeNONE {
            get {
                return ResourceManager.GetString("TriggerDataTypeNONE", resourceCulture);
            }
        }

        public static string TriggerDataTypeOPERATOR {
            get {
                return ResourceManager.GetString("TriggerDataTypeOPERATOR", resourceCulture);
            }
        }

        public static string TriggerDataTypeUSER {
            get {
                return ResourceManager.GetString("TriggerDataTypeUSER", resourceCulture);
            }
        }

        public static string TriggerDataTypeUSERID {
            get {
                return ResourceManager.GetString("TriggerDataTypeUSERID", resourceCulture);
            }
        }

        public static string TriggerDataTypeVALUE {
            get {
                return ResourceManager.GetString("TriggerDataTypeVALUE", resourceCulture);
            }
        }

        public static string TriggerEventTypeDOOR_EVENT {
            get {
                return ResourceManager.GetString("TriggerEventTypeDOOR_EVENT", resourceCulture);
            }
        }

        public static string TriggerEventTypeSYSTEM_EVENT {
            get {
                return ResourceManager.GetString("TriggerEventTypeSYSTEM_EVENT", resourceCulture);
            }
        }

        public static string TriggerEventTypeUSER_EVENT {
            get {
                return ResourceManager.GetString("TriggerEventTypeUSER_EVENT", resourceCulture);
            }
        }

        public static string TriggerSourceACCESS_DENIED {
            get {
                return ResourceManager.GetString("TriggerSourceACCESS_DENIED", resourceCulture);
            }
        }

        public static string TriggerSourceACCESS_GRANTED {
            get {
                return ResourceManager.GetString("TriggerSourceACCESS_GRANTED", resourceCulture);
            }
        }

        public static string TriggerSourceBLOCKLISTED_CREDENTIAL_USE_DETECTED {
            get {
                return ResourceManager.GetString("TriggerSourceBLOCKLISTED_CREDENTIAL_USE_DETECTED", resourceCulture);
            }
        }

        public static string TriggerSourceDOOR_FORCED_OPEN {
            get {
                return ResourceManager.GetString("TriggerSourceDOOR_FORCED_OPEN", resourceCulture);
            }
        }

        public static string TriggerSourceDOOR_HELD_OPEN {
            get {
                return ResourceManager.GetString("TriggerSourceDOOR_HELD_OPEN", resourceCulture);
            }
        }

        public static string TriggerSourceDOOR_LOCKDOWN {
            get {
                return ResourceManager.GetString("TriggerSourceDOOR_LOCKDOWN", resourceCulture);
            }
        }

        public static string TriggerSourceDOOR_TOGGLE_LOCKED {
            get {
                return ResourceManager.GetString("TriggerSourceDOOR_TOGGLE_LOCKED", resourceCulture);
            }
        }

        public static string TriggerSourceDOOR_TOGGLE_UNLOCKED {
            get {
                return ResourceManager.GetString("TriggerSourceDOOR_TOGGLE_UNLOCKED", resourceCulture);
            }
        }

        public static string TriggerSourceEVENT_EGRESS_DETECTED {
            get {
                return ResourceManager.GetString("TriggerSourceEVENT_EGRESS_DETECTED", resourceCulture);
            }
        }

        public static string TriggerSourceEXPIRING_CREDENTIALS {
            get {
                return ResourceManager.GetString("TriggerSourceEXPIRING_CREDENTIALS", resourceCulture);
            }
        }

        public static string TriggerSourceFACTORY_DEFAULT_RESET {
            get {
                return ResourceManager.GetString("TriggerSourceFACTORY_DEFAULT_RESET", resourceCulture);
            }
        }

        public static string TriggerSourceGLOBAL_LOCKDOWN {
            get {
                return ResourceManager.GetString("TriggerSourceGLOBAL_LOCKDOWN", resourceCulture);
            }
        }

        public static string TriggerSourceLOCK_TAMPERED {
            get {
                return ResourceManager.GetString("TriggerSourceLOCK_TAMPERED", resourceCulture);
            }
        }

        public static string TriggerSourceLOW_BATTERY {
            get {
                return ResourceManager.GetString("TriggerSourceLOW_BATTERY", resourceCulture);
            }
        }

        public static string TriggerSourceMECHANICAL_KEY_ACCESS {
            get {
                return ResourceManager.GetString("TriggerSourceMECHANICAL_KEY_ACCESS", resourceCulture);
            }
        }

        public static string TriggerSourceNOTIFICATION_TRIGGER_PAUSED {
            get {
                return ResourceManager.GetString("TriggerSourceNOTIFICATION_TRIGGER_PAUSED", resourceCulture);
            }
        }

        public static string TriggerSourceREMOTE_DOOR_CANCEL_LOCKDOWN {
            get {
                return ResourceManager.GetString("TriggerSourceREMOTE_DOOR_CANCEL_LOCKDOWN", resourceCulture);
            }
        }

        public static string TriggerSourceREMOTE_DOOR_LOCKDOWN {
            get {
                return ResourceManager.GetString("TriggerSourceREMOTE_DOOR_LOCKDOWN", resourceCulture);
            }
        }

        public static string TriggerSourceREMOTE_DOOR_QUICK_UNLOCK {
            get {
                return ResourceManager.GetString("TriggerSourceREMOTE_DOOR_QUICK_UNLOCK", resourceCulture);
            }
        }

        public static string TriggerSourceREMOTE_DOOR_TOGGLE {
            get {
                return ResourceManager.GetString("TriggerSourceREMOTE_DOOR_TOGGLE", resourceCulture);
            }
        }

        public static string TriggerTypeEVENT {
            get {
                return ResourceManager.GetString("TriggerTypeEVENT", resourceCulture);
            }
        }

        public static string TriggerTypeSCHEDULED {
            get {
                return ResourceManager.GetString("TriggerTypeSCHEDULED", resourceCulture);
            }
        }

        public static string UserBreadcrumb {
            get {
                return ResourceManager.GetString("UserBreadcrumb", resourceCulture);
            }
        }

        public static string UserEditUser {
            get {
                return ResourceManager.GetString("UserEditUser", resourceCulture);
            }
        }

        public static string UserErrorReturnLogs {
            get {
                return ResourceManager.GetString("UserErrorReturnLogs", resourceCulture);
            }
        }

        public static string UserGroupSaveConfirm {
            get {
                return ResourceManager.GetString("UserGroupSaveConfirm", resourceCulture);
            }
        }

        public static string UserGroups {
            get {
                return ResourceManager.GetString("UserGroups", resourceCulture);
            }
        }

        public static string UserGroupsBreadcrumb {
            get {
                return ResourceManager.GetString("UserGroupsBreadcrumb", resourceCulture);
            }
        }

        public static string UserLogs {
            get {
                return ResourceManager.GetString("UserLogs", resourceCulture);
            }
        }

        public static string UserSaveConfirm {
            get {
                return ResourceManager.GetString("UserSaveConfirm", resourceCulture);
            }
        }

        public static string Users {
            get {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }

        public static string WindowsLanguageSupportEnglish {
            get {
                return ResourceManager.GetString("WindowsLanguageSupportEnglish", resourceCulture);
            }
        }

        public static string WindowsLanguageSupportFrench {
            get {
                return ResourceManager.GetString("WindowsLanguageSupportFrench", resourceCulture);
            }
        }

        public static string WindowsLanguageSupportSpanish {
            get {
                return ResourceManager.GetString("WindowsLanguageSupportSpanish", resourceCulture);
            }
        }

        public static string Years {
            get {
                return ResourceManager.GetString("Years", resourceCulture);
            }
        }
    }
}

/*
 * Holds fixed route-name strings, grouped under a nested static class so callers reference them as
 * Constants.ServiceRoutes followed by the member name. The class has no state or behavior, and
 * every member of ServiceRoutes is a public string constant that callers receive exactly as
 * written.
 */
namespace Sytaro.Core.ServiceModel
{
    public static class Constants
    {
        /// <summary>
        /// Because these are const fields, their values are copied into each calling assembly at
        /// compile time, so changing one takes effect there only after that assembly is rebuilt.
        /// </summary>
        public static class ServiceRoutes
        {
            public const string AccessProfile = "AccessProfileService";
            public const string ApplicationConfiguration = "ApplicationConfigurationService";
            public const string Authentication = "AuthenticationService";
            public const string Calendar = "CalendarService";
            public const string Firmware = "FirmwareService";
            public const string Controller = "ControllerService";
            public const string Credential = "CredentialService";
            public const string DoorGroup = "DoorGroupService";
            public const string Door = "DoorService";
            public const string AuditLog = "AuditLogService";
            public const string Operator = "OperatorService";
            public const string OperatorMPDCommunication = "OperatorMPDCommunicationService";
            public const string OperatorMPD = "OperatorMPDService";
            public const string Organization = "OrganizationService";
            public const string ServerStatus = "ServerStatusService";
            public const string TimeSchedule = "TimeScheduleService";
            public const string User = "UserService";
            public const string UserGroup = "UserGroupService";
            public const string Location = "LocationService";
            public const string Card = "CardService";
            public const string Beacon = "BeaconService";
            public const string License = "LicenseService";
            /// <summary>
            /// DoorState, MobileCredential and Notification have values without the Service suffix
            /// that the other routes here carry, so each of these three strings equals its member
            /// name.
            /// </summary>
            public const string DoorState = "DoorState";
            public const string MobileCredential = "MobileCredential";
            public const string Notification = "Notification";
            public const string VideoIntegration = "VideoIntegrationService";
            public const string SystemSchedule = "SystemScheduleService";
            public const string PasswordPolicy = "PasswordPolicyService";
            public const string AssistanceButton = "AssistanceButtonService";
        }
    }
}

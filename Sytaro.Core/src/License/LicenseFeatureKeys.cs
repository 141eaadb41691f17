/*
 * String keys for license features. Each value is spelled the same as its field name; for example,
 * WebAPI holds "WebAPI". Renaming a field does not change its key unless the string literal is
 * also edited.
 */
namespace Sytaro.Core.License
{
    public static class LicenseFeatureKeys
    {
        public const string UserModule = "UserModule";
        public const string DoorModule = "DoorModule";
        public const string AdvancedDoorFeatures = "AdvancedDoorFeatures";
        public const string OrganizationModule = "OrganizationModule";
        public const string AuditPullSchedules = "AuditPullSchedules";
        public const string DeviceActions = "DeviceActions";
        public const string ExtendedUnlockSchedules = "ExtendedUnlockSchedules";
        public const string WebAPI = "WebAPI";
        public const string RemoteManagement = "RemoteManagement";
        public const string DigitalId = "DigitalId";
        public const string Assistance = "Assistance";
    }
}

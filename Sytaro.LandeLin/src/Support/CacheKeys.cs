/*
 * Holds string constants used as cache keys for simple doors, operator MPDs, dashboard tile
 * references, saved advanced searches for users, doors, audit logs, credentials and notification
 * events, saved client configurations and settings, and user preferences. The class has no access
 * modifier, so it is internal and only this assembly can use it. Because the fields are const,
 * their values are compiled into each use site, and a changed value no longer matches anything
 * stored under the old key.
 */
namespace Sytaro.LandeLin.Support
{
    static class CacheKeys
    {
        public const string SimpleDoors = "simpleDoors";
        public const string OperatorMPDs = "operatorMPDs";
        public const string DashboardTileReferences = "DashboardTileReferences";
        public const string SavedUserAdvancedSearches = "SavedUserAdvancedSearches";
        public const string SavedDoorAdvancedSearches = "SavedDoorAdvancedSearches";
        public const string SavedAuditLogAdvancedSearches = "SavedAuditLogAdvancedSearches";
        public const string SavedCredentialAdvancedSearches = "SavedCredentialAdvancedSearches";
        public const string SavedClientConfigurations = "SavedClientConfigurations";
        public const string SavedClientSettings = "SavedClientSettings";
        public const string SavedNotificationEventAdvancedSearches = "SavedNotificationEventAdvancedSearches";
        public const string UserPreferences = "UserPreferences";
    }
}

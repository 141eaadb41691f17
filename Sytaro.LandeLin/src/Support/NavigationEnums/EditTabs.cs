/*
 * Numbers the tabs of the door group, door, settings and user edit screens, each enum starting at
 * 0 and counting up in declaration order.
 */
namespace Sytaro.LandeLin.Support.NavigationEnums
{
    public enum EditDoorGroupTabs
    {
        General = 0,
        Doors
    }

    public enum EditDoorTabs
    {
        General = 0,
        DoorGroups,
        AccessProfiles,
        AccessAudit,
        Logs,
        AdvancedSettings
    }

    public enum EditSettingsTabs
    {
        DoorDefaultSettings = 0,
        CredentialDefaultSettings,
        SystemSettings,
        OperatorSettings
    }

    public enum EditUserTabs
    {
        General = 0,
        UserCredentials,
        /// <summary>
        /// Set explicitly to 3, so EditUserTabs has no member with value 2 and UserCredentials
        /// stays at 1.
        /// </summary>
        AccessAudit = 3
    }
}

/*
 * Lists the sections that navigation can target, numbered from Doors = 0 in declaration order, so
 * AssistanceButtons is 20. Inserting a member mid-list renumbers every member after it.
 */
namespace Sytaro.LandeLin.Support.NavigationEnums
{
    public enum NavigateSectionReference
    {
        Doors = 0,
        Users,
        DoorGroups,
        UserGroups,
        Calendars,
        TimeSchedules,
        AccessProfiles,
        Controllers,
        Firmware,
        Operators,
        OperatorRoles,
        MPDs,
        Logs,
        Settings,
        CloudSettings,
        MobileCredentials,
        Notifications,
        Credentials,
        Organizations,
        SystemSchedules,
        AssistanceButtons
    }
}

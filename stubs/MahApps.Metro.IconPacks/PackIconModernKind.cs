// Stand-in for MahApps.Metro.IconPacks' PackIconModernKind: the Modern icons the client names.
namespace MahApps.Metro.IconPacks
{
    public enum PackIconModernKind
    {
        None,
        Add,
        BookList,
        Brick,
        Calendar,
        Cloud,
        Cog,
        DoorLockOpen,
        FolderPeople,
        GraphBar,
        ListGear,
        NetworkHome,
        NotificationMultiple,
        PeopleMultiple,
        Places,
        TimerCheck,
        User,
        Warning,
    }
}

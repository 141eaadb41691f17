// Stand-in for MahApps.Metro.IconPacks' PackIconFontAwesomeKind: the FontAwesome icons the client names.
namespace MahApps.Metro.IconPacks
{
    public enum PackIconFontAwesomeKind
    {
        None,
        QuestionSolid,
        UserGroupSolid,
    }
}

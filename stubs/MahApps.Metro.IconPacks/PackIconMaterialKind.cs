// Stand-in for MahApps.Metro.IconPacks' PackIconMaterialKind: the Material icons the client names.
namespace MahApps.Metro.IconPacks
{
    public enum PackIconMaterialKind
    {
        None,
        Abacus,
        CardAccountDetails,
        CellphoneCog,
        CellphoneKey,
        ChevronDown,
        ChevronUp,
        Close,
        Delete,
        FileTree,
        GestureTapButton,
        Plus,
        WrenchClockOutline,
    }
}

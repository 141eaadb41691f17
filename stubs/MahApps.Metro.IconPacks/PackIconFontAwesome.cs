// Stand-in for MahApps.Metro.IconPacks' PackIconFontAwesome control.
namespace MahApps.Metro.IconPacks
{
    /// <summary>
    /// An icon of the FontAwesome pack.
    /// </summary>
    public class PackIconFontAwesome : PackIconBase<PackIconFontAwesomeKind>
    {
    }
}

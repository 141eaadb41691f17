// Stand-in for MahApps.Metro.IconPacks' PackIconModern control.
namespace MahApps.Metro.IconPacks
{
    /// <summary>
    /// An icon of the Modern pack.
    /// </summary>
    public class PackIconModern : PackIconBase<PackIconModernKind>
    {
    }
}

// Stand-in for MahApps.Metro.IconPacks' PackIconMaterial control.
namespace MahApps.Metro.IconPacks
{
    /// <summary>
    /// An icon of the Material pack.
    /// </summary>
    public class PackIconMaterial : PackIconBase<PackIconMaterialKind>
    {
    }
}

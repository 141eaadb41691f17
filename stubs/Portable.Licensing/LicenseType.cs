// Stand-in for Portable.Licensing's LicenseType (the package is not served).
namespace Portable.Licensing
{
    public enum LicenseType
    {
        Trial = 1,
        Standard = 2
    }
}

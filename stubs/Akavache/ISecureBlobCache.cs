// Stand-in for Akavache's ISecureBlobCache: a blob cache whose store is encrypted.
namespace Akavache
{
    /// <summary>
    /// A blob cache kept encrypted, for credentials.
    /// </summary>
    public interface ISecureBlobCache : IBlobCache
    {
    }
}

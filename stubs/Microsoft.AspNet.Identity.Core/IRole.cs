// Stand-in for ASP.NET Identity's IRole (Microsoft.AspNet.Identity.Core is not served): a role
// that the role manager can handle.
namespace Microsoft.AspNet.Identity
{
    public interface IRole<out TKey>
    {
        TKey Id { get; }

        string Name { get; set; }
    }
}

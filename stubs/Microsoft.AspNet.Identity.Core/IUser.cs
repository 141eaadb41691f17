// Stand-in for ASP.NET Identity's IUser (Microsoft.AspNet.Identity.Core is not served): a user
// that the user manager can handle.
namespace Microsoft.AspNet.Identity
{
    public interface IUser<out TKey>
    {
        TKey Id { get; }

        string UserName { get; set; }
    }
}

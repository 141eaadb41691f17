// Stand-in for ASP.NET Identity's IdentityUserRole (Microsoft.AspNet.Identity.EntityFramework is
// not served): one row joining a user to a role.
namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUserRole<TKey>
    {
        public virtual TKey UserId { get; set; }

        public virtual TKey RoleId { get; set; }
    }
}

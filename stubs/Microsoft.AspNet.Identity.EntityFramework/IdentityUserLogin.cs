// Stand-in for ASP.NET Identity's IdentityUserLogin (Microsoft.AspNet.Identity.EntityFramework is
// not served): one external login of a user.
namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUserLogin<TKey>
    {
        public virtual string LoginProvider { get; set; }

        public virtual string ProviderKey { get; set; }

        public virtual TKey UserId { get; set; }
    }
}

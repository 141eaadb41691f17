// Stand-in for ASP.NET Identity's IdentityUserClaim (Microsoft.AspNet.Identity.EntityFramework is
// not served): one claim stored for a user.
namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUserClaim<TKey>
    {
        public virtual int Id { get; set; }

        public virtual TKey UserId { get; set; }

        public virtual string ClaimType { get; set; }

        public virtual string ClaimValue { get; set; }
    }
}

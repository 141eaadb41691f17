// Stand-in for ASP.NET Identity's IdentityUser (Microsoft.AspNet.Identity.EntityFramework is not
// served): the stored user, with its role rows, claims and logins.
using System.Collections.Generic;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityUser<TKey, TLogin, TRole, TClaim> : IUser<TKey>
        where TLogin : IdentityUserLogin<TKey>
        where TRole : IdentityUserRole<TKey>
        where TClaim : IdentityUserClaim<TKey>
    {
        public IdentityUser()
        {
            Claims = new List<TClaim>();
            Roles = new List<TRole>();
            Logins = new List<TLogin>();
        }

        public virtual TKey Id { get; set; }

        public virtual string UserName { get; set; }

        public virtual string Email { get; set; }

        public virtual string PhoneNumber { get; set; }

        public virtual string PasswordHash { get; set; }

        /// <summary>
        /// Changes whenever the password does, which ends the tokens made before.
        /// </summary>
        public virtual string SecurityStamp { get; set; }

        public virtual bool LockoutEnabled { get; set; }

        public virtual int AccessFailedCount { get; set; }

        public virtual ICollection<TRole> Roles { get; private set; }

        public virtual ICollection<TClaim> Claims { get; private set; }

        public virtual ICollection<TLogin> Logins { get; private set; }
    }
}

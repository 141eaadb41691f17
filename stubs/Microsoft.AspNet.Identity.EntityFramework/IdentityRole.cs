// Stand-in for ASP.NET Identity's IdentityRole (Microsoft.AspNet.Identity.EntityFramework is not
// served): the stored role, with the rows of its users.
using System.Collections.Generic;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityRole<TKey, TUserRole> : IRole<TKey>
        where TUserRole : IdentityUserRole<TKey>
    {
        public IdentityRole()
        {
            Users = new List<TUserRole>();
        }

        public TKey Id { get; set; }

        public string Name { get; set; }

        public virtual ICollection<TUserRole> Users { get; private set; }
    }
}

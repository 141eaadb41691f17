// Stand-in for ASP.NET Identity's IdentityDbContext (Microsoft.AspNet.Identity.EntityFramework is
// not served): the Entity Framework 6 context of users, roles, user roles, claims and logins, with
// the keys, relations and unique name indexes of that model. Derived contexts may rename the
// tables.
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Annotations;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityDbContext<TUser, TRole, TKey, TUserLogin, TUserRole, TUserClaim> : DbContext
        where TUser : IdentityUser<TKey, TUserLogin, TUserRole, TUserClaim>
        where TRole : IdentityRole<TKey, TUserRole>
        where TUserLogin : IdentityUserLogin<TKey>
        where TUserRole : IdentityUserRole<TKey>
        where TUserClaim : IdentityUserClaim<TKey>
    {
        public IdentityDbContext() : this("DefaultConnection")
        {
        }

        public IdentityDbContext(string nameOrConnectionString) : base(nameOrConnectionString)
        {
        }

        public virtual IDbSet<TUser> Users { get; set; }

        public virtual IDbSet<TRole> Roles { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            var users = modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
            users.HasMany(u => u.Roles).WithRequired().HasForeignKey(ur => ur.UserId);
            users.HasMany(u => u.Claims).WithRequired().HasForeignKey(uc => uc.UserId);
            users.HasMany(u => u.Logins).WithRequired().HasForeignKey(ul => ul.UserId);
            users.Property(u => u.UserName).IsRequired().HasMaxLength(256)
                .HasColumnAnnotation(IndexAnnotation.AnnotationName, new IndexAnnotation(new IndexAttribute("UserNameIndex") { IsUnique = true }));
            users.Property(u => u.Email).HasMaxLength(256);

            modelBuilder.Entity<TUserRole>().HasKey(ur => new { ur.UserId, ur.RoleId }).ToTable("AspNetUserRoles");
            modelBuilder.Entity<TUserLogin>().HasKey(ul => new { ul.LoginProvider, ul.ProviderKey, ul.UserId }).ToTable("AspNetUserLogins");
            modelBuilder.Entity<TUserClaim>().ToTable("AspNetUserClaims");

            var roles = modelBuilder.Entity<TRole>().ToTable("AspNetRoles");
            roles.Property(r => r.Name).IsRequired().HasMaxLength(256)
                .HasColumnAnnotation(IndexAnnotation.AnnotationName, new IndexAnnotation(new IndexAttribute("RoleNameIndex") { IsUnique = true }));
            roles.HasMany(r => r.Users).WithRequired().HasForeignKey(ur => ur.RoleId);
        }
    }
}

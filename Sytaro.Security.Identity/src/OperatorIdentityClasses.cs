/*
 * Entity Framework and ASP.NET Identity types for operators, all keyed by int. They include a
 * role-claim entity, a role manager and role store, a sign-in manager that builds cookie
 * identities through the user entity, and a user store that also links users to organizations. The
 * OWIN Create factories build managers from objects already registered on the request context. The
 * parameterless store constructors create and own their own SytaroIdentityDbContext. The user
 * store's organization methods rely on a repository factory filled by MEF import to look up
 * organizations and write membership rows before saving through the store's context.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Microsoft.AspNet.Identity.Owin;
using Sytaro.Core.Common;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Sytaro.Core.Contracts;
using System;
using System.ComponentModel.Composition;
using Sytaro.Security.Identity.Interfaces;

namespace Sytaro.Security.Identity
{
    /// <summary>
    /// This class represents a claim assigned to an OperatorRole
    /// </summary>
    public class OperatorRoleClaim
    {
        /// <summary>
        /// The primary key of this claim
        /// </summary>
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Foreign key to the owning role; the Role navigation property below is bound to it by
        /// name.
        /// </summary>
        public int RoleId { get; set; }
        /// <summary>
        /// A navigation property for the OperatorRole
        /// </summary>
        [ForeignKey("RoleId")]
        public OperatorRole Role { get; set; }

        /// <summary>
        /// Claim type for this entry
        /// </summary>
        public string ClaimType { get; set; }

        /// <summary>
        /// Claim value for this entry
        /// </summary>
        public string ClaimValue { get; set; }

        /// <summary>
        /// Computed on every access from the two string columns and not stored by Entity Framework.
        /// </summary>
        [NotMapped]
        public Claim Claim => new Claim(ClaimType, ClaimValue);
    }

    #region User Managers

    public class OperatorRoleManager : Microsoft.AspNet.Identity.RoleManager<OperatorRole, int>
    {
      public OperatorRoleManager(OperatorRoleStore roleStore)
        : base(roleStore)
        {
        }

        /// <summary>
        /// OWIN factory form that takes options and context; it needs a SytaroIdentityDbContext
        /// already registered on the OWIN context, because Get only retrieves it.
        /// </summary>
        public static OperatorRoleManager Create(Microsoft.AspNet.Identity.Owin.IdentityFactoryOptions<OperatorRoleManager> options,
            Microsoft.Owin.IOwinContext context)
        {
            return new OperatorRoleManager(new OperatorRoleStore(context.Get<SytaroIdentityDbContext>()));
        }
    }

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(OperatorRoleStore))]
    public class OperatorRoleStore : Microsoft.AspNet.Identity.EntityFramework.RoleStore<OperatorRole, int, OperatorUserRole>
    {
        [Import]
        private IRemovableDataRepositoryFactory _removableRepositoryFactory = null;

        /// <summary>
        /// This store creates its own context, and setting DisposeContext makes disposing the store
        /// also dispose that context.
        /// </summary>
        public OperatorRoleStore()
            : base(new SytaroIdentityDbContext())
        {
            base.DisposeContext = true;
        }

        /// <summary>
        /// The caller owns a context passed in here, since DisposeContext is left unchanged.
        /// </summary>
        public OperatorRoleStore(System.Data.Entity.DbContext context)
            : base(context)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public async Task<List<int>> GetOperatorRoleIds(int userId)
        {
            List<int> operatorRoleIds = new List<int>();

            // A role matches when at least one of its user-role rows has this userId; the query
            // runs only at ToListAsync.
            IQueryable<OperatorRole> operatorRoles = this.Roles.Where(x => x.Users.Where(y => y.UserId == userId).ToList().Count > 0);

            if (operatorRoles != null)
                operatorRoleIds = await operatorRoles.Select(x => x.Id).ToListAsync();

            return operatorRoleIds;
        }

        public async Task<List<OperatorRole>> GetOperatorRoles(int userId)
        {
            List<OperatorRole> operatorRoleObjs = new List<OperatorRole>();

            // AsNoTracking returns detached role objects, so changes made to them are not saved by
            // this store's context.
            IQueryable<OperatorRole> operatorRoles = this.Roles.AsNoTracking().Where(x => x.Users.Where(y => y.UserId == userId).ToList().Count > 0);

            if (operatorRoles != null)
                operatorRoleObjs = await operatorRoles.ToListAsync();

            return operatorRoleObjs;
        }
    }

    public class OperatorSignInManager : Microsoft.AspNet.Identity.Owin.SignInManager<OperatorUser, int>
    {
        /// <summary>
        /// Set only by the three-argument constructor; the two-argument constructor and the Create
        /// factory leave it null.
        /// </summary>
        OperatorRoleStore OperatorRoleStore = null;
        public OperatorSignInManager(OperatorUserManager userManager, Microsoft.Owin.Security.IAuthenticationManager authenticationManager) : base(userManager, authenticationManager) { }

        public OperatorSignInManager(OperatorRoleStore operatorRoleStore, OperatorUserManager userManager, Microsoft.Owin.Security.IAuthenticationManager authenticationManager) : base(userManager, authenticationManager) 
        {
            this.OperatorRoleStore = operatorRoleStore;
        }

        public override Task<ClaimsIdentity> CreateUserIdentityAsync(OperatorUser user)
        {
            string authType = DefaultAuthenticationTypes.ApplicationCookie;

          // The identity is built by the user entity with the application cookie authentication
          // type, the stored role store and the user manager cast to OperatorUserManager.
          return user.GenerateUserIdentityAsync(this.OperatorRoleStore, (OperatorUserManager)base.UserManager, authType);
        }

        public static OperatorSignInManager Create(Microsoft.AspNet.Identity.Owin.IdentityFactoryOptions<OperatorSignInManager> options, Microsoft.Owin.IOwinContext context) 
        {
            // Takes the user manager already registered on the OWIN context, together with the
            // context's authentication manager.
            return new OperatorSignInManager(context.GetUserManager<OperatorUserManager>(), context.Authentication);
        }
    }

    [Export(typeof(OperatorUserStore))]
    public class OperatorUserStore : UserStore<OperatorUser, OperatorRole, int,
        OperatorUserLogin, OperatorUserRole, OperatorUserClaim>
    {
        [Import]
        private IRemovableDataRepositoryFactory _removableRepositoryFactory = null;

        /// <summary>
        /// Chains to the context constructor, then sets DisposeContext so this store owns and
        /// disposes the context it created.
        /// </summary>
        public OperatorUserStore()
            : this(new SytaroIdentityDbContext())
        {
            base.DisposeContext = true;
        }

        public OperatorUserStore(System.Data.Entity.DbContext context)
            : base(context)
        {
        }

        public void CreateOrganizationOperatorUser(int operatorUserId, Guid organizationGuid)
        {
            // The cast requires this store to have been built on a SytaroIdentityDbContext; any
            // other DbContext type throws InvalidCastException here.
            SytaroIdentityDbContext context = (SytaroIdentityDbContext)base.Context;

            // The imported factory must have been supplied by MEF composition before this call;
            // the repositories receive the store's own context.
            IOperatorOrganizationRepository repo = _removableRepositoryFactory.GetRepository<IOperatorOrganizationRepository>();
            OperatorOrganization operatorOrganization = repo.GetByOrganizationGuid(context, organizationGuid);

            OrganizationOperatorUser organizationOperatorUser = new OrganizationOperatorUser();
            // The organization must exist for this Guid; a null lookup result makes this line
            // throw before anything is written.
            organizationOperatorUser.OperatorOrganizationId = operatorOrganization.OperatorOrganizationId;
            organizationOperatorUser.OperatorUserId = operatorUserId;

            IOrganizationOperatorUserRepository organizationOperatorUserRepository = _removableRepositoryFactory.GetRepository<IOrganizationOperatorUserRepository>();
            // AddUpdate only stages the row; nothing reaches the database until SaveChanges below.
            organizationOperatorUserRepository.AddUpdate(context, organizationOperatorUser);

            base.Context.SaveChanges();
        }

        public void RemoveOrganizationAssignment(int operatorUserId, Guid organizationGuid)
        {
            SytaroIdentityDbContext context = (SytaroIdentityDbContext)base.Context;
            
            IOperatorOrganizationRepository repo = _removableRepositoryFactory.GetRepository<IOperatorOrganizationRepository>();
            // As in CreateOrganizationOperatorUser, the Guid must resolve to an existing
            // organization before its id can be used for the removal.
            OperatorOrganization operatorOrganization = repo.GetByOrganizationGuid(context, organizationGuid);

            IOrganizationOperatorUserRepository organizationOperatorUserRepository = _removableRepositoryFactory.GetRepository<IOrganizationOperatorUserRepository>();
            organizationOperatorUserRepository.RemoveFromOrganization(context, operatorOrganization.OperatorOrganizationId, operatorUserId);

            // The removal staged by the repository is saved here through the same context,
            // together with any other pending changes on it.
            base.Context.SaveChanges();
        }
    }
    #endregion
}

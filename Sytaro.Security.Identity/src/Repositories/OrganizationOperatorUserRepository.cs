/*
 * Manages the link rows between operator organizations and operator users as a shared MEF export.
 * The public methods work on a context supplied by the caller and do not call SaveChanges on it.
 * The protected overrides give the base repository its queries, splitting rows on DeleteFlag.
 */
using Sytaro.Core.Data;
using Sytaro.Security.Identity.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;

namespace Sytaro.Security.Identity.Repositories
{
    [Export(typeof(IOrganizationOperatorUserRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OrganizationOperatorUserRepository : RemovableDataRepositoryEventBase<OrganizationOperatorUser, SytaroIdentityDbContext>, IOrganizationOperatorUserRepository
    {
        /// <summary>
        /// Returns the existing link for the organization-user pair unchanged if one is found,
        /// soft-deleted or not; otherwise adds the argument to the set and returns the tracked
        /// instance, which reaches the database only when the caller saves.
        /// </summary>
        public OrganizationOperatorUser AddUpdate(SytaroIdentityDbContext entityContext, OrganizationOperatorUser user)
        {
            OrganizationOperatorUser savedEntity = entityContext.OrganizationOperatorUsers
                .Where(x => x.OperatorOrganizationId == user.OperatorOrganizationId && x.OperatorUserId == user.OperatorUserId)
                .FirstOrDefault();
            if (savedEntity==null)
                user = entityContext.OrganizationOperatorUsers.Add(user);
            else
                return savedEntity;
            return user;
        }
        public bool RemoveFromOrganization(SytaroIdentityDbContext entityContext, int OperatorOrganizationId, int OperatorUserId)
        {
            bool status=false;
            // The lookup ignores DeleteFlag, so a link already flagged still yields true; removal
            // itself is handed to the base Delete by EntityId rather than done on the supplied
            // context.
            OrganizationOperatorUser user = entityContext.OrganizationOperatorUsers.Where(x => x.OperatorOrganizationId == OperatorOrganizationId && x.OperatorUserId == OperatorUserId).FirstOrDefault();
            if (user!=null)
            {
                base.Delete(user.EntityId);
                status = true;
            }
            return status;
        }

        public List<OrganizationOperatorUser> GetAllByUserId(SytaroIdentityDbContext entityContext, int OperatorUserId)
        {
            // Includes soft-deleted links and materializes the list immediately, so it can be used
            // after the context is disposed.
            return entityContext.OrganizationOperatorUsers
                .Where(x => x.OperatorUserId == OperatorUserId)
                .ToList();
        }

        protected override OrganizationOperatorUser AddEntity(SytaroIdentityDbContext entityContext, OrganizationOperatorUser entity)
        {
            return entityContext.OrganizationOperatorUsers.Add(entity);
        }

        protected override OrganizationOperatorUser UpdateEntity(SytaroIdentityDbContext entityContext, OrganizationOperatorUser entity)
        {
            // Matched on EntityId, whereas GetEntity below matches OrganizationOperatorUserId; it
            // only fetches the stored row, or null, without applying changes.
            var entities = entityContext.OrganizationOperatorUsers.Where(e => e.EntityId == entity.EntityId);
            return entities.FirstOrDefault();
        }

        protected override IEnumerable<OrganizationOperatorUser> GetEntities(SytaroIdentityDbContext entityContext)
        {
            return entityContext.OrganizationOperatorUsers.Where(e => e.DeleteFlag == false);
        }

        protected override IEnumerable<OrganizationOperatorUser> GetRemovedEntities(SytaroIdentityDbContext entityContext)
        {
            return entityContext.OrganizationOperatorUsers.Where(e => e.DeleteFlag == true);
        }

        /// <summary>
        /// Excludes soft-deleted links, like GetEntities.
        /// </summary>
        protected override async Task<IEnumerable<OrganizationOperatorUser>> GetEntitiesAsync(SytaroIdentityDbContext entityContext)
        {
            return await entityContext.OrganizationOperatorUsers.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        protected override OrganizationOperatorUser GetEntity(SytaroIdentityDbContext entityContext, int id)
        {
            return entityContext.OrganizationOperatorUsers.Where(e => e.OrganizationOperatorUserId == id).FirstOrDefault();
        }
    }
}

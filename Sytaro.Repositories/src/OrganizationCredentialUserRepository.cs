/*
 * Repository for OrganizationCredentialUser rows in CommonModelContext, supplying the per-entity
 * hooks that the base class calls with a context it passes in, plus a lookup by user and
 * organization. DeleteFlag separates live rows from removed ones: GetEntities returns only
 * unflagged rows and GetRemovedEntities only flagged rows. The explicit interface members forward
 * IRemovableDataRepository calls to the members of the same name that this class inherits.
 */
using Sytaro.Business.Entities;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Core.Data;
using System.ComponentModel.Composition;
using Sytaro.Core.Contracts;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using Sytaro.Core.Utils;
using System.Collections.Generic;

namespace Sytaro.Repositories
{
	/// <summary>
	/// MEF exports the class under IOrganizationCredentialUserRepository, and NonShared gives each
	/// import its own instance.
	/// </summary>
	[Export(typeof(IOrganizationCredentialUserRepository)),
    PartCreationPolicy(CreationPolicy.NonShared)]
    public class OrganizationCredentialUserRepository : RemovableDataRepositoryEventBase<OrganizationCredentialUser, CommonModelContext>
        , IOrganizationCredentialUserRepository
    {
        /// <summary>
        /// The same instance is returned, so store-generated values filled in on save appear on the
        /// caller's object.
        /// </summary>
        protected override OrganizationCredentialUser AddEntity(CommonModelContext entityContext, OrganizationCredentialUser entity)
        {
            var entityEntry = entityContext.OrganizationCredentialUsers.Add(entity);
			return entity;
        }

        /// <summary>
        /// Returns the stored row whose EntityId equals the incoming OrganizationCredentialUserId,
        /// or null if none; no values are copied here.
        /// </summary>
        protected override OrganizationCredentialUser UpdateEntity(CommonModelContext entityContext, OrganizationCredentialUser entity)
        {
            var query = entityContext.OrganizationCredentialUsers.Where(e => e.EntityId == entity.OrganizationCredentialUserId);
			return query.FirstOrDefault();
        }

        /// <summary>
        /// Null when no row has the id.
        /// </summary>
        protected override OrganizationCredentialUser GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.OrganizationCredentialUsers.Where(e => e.OrganizationCredentialUserId == id).FirstOrDefault();
        }

        protected override IEnumerable<OrganizationCredentialUser> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.OrganizationCredentialUsers.Where(e => e.DeleteFlag == false);
        }

        /// <summary>
        /// Unlike GetEntities this applies no DeleteFlag filter, so flagged rows are included, and
        /// ToListAsync runs the query before returning.
        /// </summary>
        protected override async System.Threading.Tasks.Task<IEnumerable<OrganizationCredentialUser>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.OrganizationCredentialUsers.Select(e => e).ToListAsync();
        }

        protected override IEnumerable<OrganizationCredentialUser> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.OrganizationCredentialUsers.Where(e => e.DeleteFlag == true);
        }

        /// <summary>
        /// Opens and disposes its own context instead of one from the base class; returns the first
        /// row matching both ids, or null, no longer tracked once the context is disposed.
        /// </summary>
        public OrganizationCredentialUser GetByUserId(int userId, int organizationId)
        {
            using (var entityContext = new CommonModelContext())
            {
                var query = entityContext.OrganizationCredentialUsers.
                    Where(e => e.UserId == userId && e.OrganizationId == organizationId);
                return query.FirstOrDefault();
            }
        }

        /// <summary>
        /// This and the following explicit implementations only forward to the inherited member of
        /// the same name, so interface callers get the base class behaviour.
        /// </summary>
        OrganizationCredentialUser IRemovableDataRepository<OrganizationCredentialUser>.Add(OrganizationCredentialUser entity)
        {
            return Add(entity);
        }

        void IRemovableDataRepository<OrganizationCredentialUser>.Remove(OrganizationCredentialUser entity)
        {
            Remove(entity);
        }

        void IRemovableDataRepository<OrganizationCredentialUser>.Remove(int id)
        {
            Remove(id);
        }

        void IRemovableDataRepository<OrganizationCredentialUser>.RemoveMany(IEnumerable<int> ids)
        {
            RemoveMany(ids);
        }

        void IRemovableDataRepository<OrganizationCredentialUser>.Delete(OrganizationCredentialUser entity)
        {
            Delete(entity);
        }

        void IRemovableDataRepository<OrganizationCredentialUser>.Delete(int id)
        {
            Delete(id);
        }

        OrganizationCredentialUser IRemovableDataRepository<OrganizationCredentialUser>.Update(OrganizationCredentialUser entity)
        {
            return Update(entity);
        }
    }
}

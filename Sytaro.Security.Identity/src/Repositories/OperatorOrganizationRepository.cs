/*
 * Maps organization contracts onto OperatorOrganization rows in the identity database and exposes
 * them as a shared MEF export. Add builds a new entity from an IOrganization and hands it to the
 * base repository. Both Update overloads find the row by GUID in a private context, copy fields
 * across and save. The protected overrides feed the base class queries in which DeleteFlag
 * separates live rows from soft-deleted ones, while the public lookups run on the caller's context
 * with no DeleteFlag filter.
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
    [Export(typeof(IOperatorOrganizationRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OperatorOrganizationRepository : RemovableDataRepositoryEventBase<OperatorOrganization, SytaroIdentityDbContext>, IOperatorOrganizationRepository
    {
        /// <summary>
        /// Copies each contract field except DeleteFlag and stamps LastUpdateDateTime with the
        /// current UTC time; the local instance is returned, not whatever the base Add yields.
        /// </summary>
        public OperatorOrganization Add(Core.Contracts.IOrganization org)
        {
            OperatorOrganization orgEntity = new OperatorOrganization();
            orgEntity.ItemGuid = org.ItemGuid;
            orgEntity.Name = org.Name;
            orgEntity.IsMaster = org.IsMaster;
            orgEntity.Level = org.Level;
            orgEntity.ParentId = org.ParentId;
            orgEntity.CreatedDateTime = org.CreatedDateTime;
            orgEntity.ModifiedDateTime = org.ModifiedDateTime;
            orgEntity.LastUpdateDateTime = DateTime.UtcNow;
            base.Add(orgEntity);
            return orgEntity;
        }

        public OperatorOrganization Update(Core.Contracts.IOrganization org)
        {
            // A private context tracks the loaded row, so SaveChanges writes the mapped fields.
            // The row is matched on OperatorOrganizationGuid against the contract's ItemGuid, and
            // no match raises ArgumentNullException.
            using (SytaroIdentityDbContext entityContext = new SytaroIdentityDbContext())
            {
                OperatorOrganization entity = GetByOrganizationGuid(entityContext, org.ItemGuid);
                if (entity == null)
                    throw new ArgumentNullException();

                OperatorOrganization returnEntity = this.OperatorOrganizationUpdateMapper(org, entity);

                entityContext.SaveChanges();
                return returnEntity;
            }
        }

        /// <summary>
        /// Hides the base Update and routes through the contract overload, so the row is found by
        /// GUID rather than by OperatorOrganizationId.
        /// </summary>
        public new OperatorOrganization Update(OperatorOrganization entity)
        {
            return this.Update(((Core.Contracts.IOrganization)entity));
        }

        /// <summary>
        /// Overwrites fields in place on the tracked entity, DeleteFlag included, but leaves
        /// ItemGuid and LastUpdateDateTime as they were.
        /// </summary>
        private OperatorOrganization OperatorOrganizationUpdateMapper(Core.Contracts.IOrganization org, OperatorOrganization originial)
        {
            originial.Name = org.Name;
            originial.IsMaster = org.IsMaster;
            originial.Level = org.Level;
            originial.ParentId = org.ParentId;
            originial.DeleteFlag = org.DeleteFlag;
            originial.CreatedDateTime = org.CreatedDateTime;
            originial.ModifiedDateTime = org.ModifiedDateTime;
            return originial;
        }

        public OperatorOrganization GetByOrganizationGuid(SytaroIdentityDbContext entityContext, Guid organizationGuid)
        {
            return entityContext.OperatorOrganizations.Where(x => x.OperatorOrganizationGuid == organizationGuid).FirstOrDefault();
        }

        public OperatorOrganization GetMasterOrganization(SytaroIdentityDbContext entityContext)
        {
            // No ordering is applied, so with several master rows the one returned is not fixed;
            // null when none exists.
            return entityContext.OperatorOrganizations.Where(x => x.IsMaster == true).FirstOrDefault();
        }

        public IEnumerable<OperatorOrganization> GetAllOrganizations(SytaroIdentityDbContext entityContext)
        {
            // Returns the unfiltered set, soft-deleted rows included; it is queried only when
            // enumerated, so the given context must still be open then.
            return entityContext.OperatorOrganizations;
        }

        protected override OperatorOrganization AddEntity(SytaroIdentityDbContext entityContext, OperatorOrganization entity)
        {
            return entityContext.OperatorOrganizations.Add(entity);
        }

        protected override OperatorOrganization UpdateEntity(SytaroIdentityDbContext entityContext, OperatorOrganization entity)
        {
            // Only fetches the stored row by id, or null; no values from the argument are applied
            // here.
            var entities = entityContext.OperatorOrganizations.Where(e => e.OperatorOrganizationId == entity.OperatorOrganizationId);
            return entities.FirstOrDefault();
        }
        protected override IEnumerable<OperatorOrganization> GetEntities(SytaroIdentityDbContext entityContext)
        {
            return entityContext.OperatorOrganizations.Where(e => e.DeleteFlag == false);
        }
        protected override IEnumerable<OperatorOrganization> GetRemovedEntities(SytaroIdentityDbContext entityContext)
        {
            return entityContext.OperatorOrganizations.Where(e => e.DeleteFlag == true);
        }

        /// <summary>
        /// Like GetEntities, this excludes soft-deleted rows.
        /// </summary>
        protected override async Task<IEnumerable<OperatorOrganization>> GetEntitiesAsync(SytaroIdentityDbContext entityContext)
        {
            // ToListAsync runs the query now, so the result stays usable after the context is
            // disposed.
            return await entityContext.OperatorOrganizations.Where(e => e.DeleteFlag == false).ToListAsync();
        }
        protected override OperatorOrganization GetEntity(SytaroIdentityDbContext entityContext, int id)
        {
            return entityContext.OperatorOrganizations.Where(x => x.OperatorOrganizationId == id).FirstOrDefault();
        }
    }
}

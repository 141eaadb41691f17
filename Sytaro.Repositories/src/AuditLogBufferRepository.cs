/*
 * Supplies the Entity Framework insert and lookups that DataRepositoryGuidBase needs for
 * AuditLogBuffer rows. Rows are keyed by AuditLogBufferGuid rather than by an integer id, and each
 * override works on the AuditLogBuffers set of the context passed in.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Repositories.Interfaces;
using Sytaro.Data.Contexts;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace Sytaro.Repositories
{
    [Export(typeof(IAuditLogBufferRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuditLogBufferRepository : DataRepositoryGuidBase<AuditLogBuffer, CommonModelContext>, IAuditLogBufferRepository
    {
        #region protected Methods

        protected override AuditLogBuffer AddEntity(
            CommonModelContext entityContext, AuditLogBuffer entity)
        {
            return entityContext.AuditLogBuffers.Add(entity);
        }

        protected override AuditLogBuffer UpdateEntity(
            CommonModelContext entityContext, AuditLogBuffer entity)
        {
            // Matches the stored row's AuditLogBufferGuid against the incoming EntityId and
            // returns that row, or null; none of the incoming values are copied onto it here.
            IQueryable<AuditLogBuffer> entities = entityContext.AuditLogBuffers
                .Where(e => e.AuditLogBufferGuid == entity.EntityId);

            return entities.FirstOrDefault<AuditLogBuffer>();
        }

        protected override IEnumerable<AuditLogBuffer> GetEntities(
            CommonModelContext entityContext)
        {
            // The query is deferred, so it runs only when enumerated and needs the context alive
            // at that point.
            return entityContext.AuditLogBuffers.Select(e => e);
        }

        protected async override Task<IEnumerable<AuditLogBuffer>> GetEntitiesAsync(
            CommonModelContext entityContext)
        {
            // ToListAsync reads all rows before the method returns.
            return await entityContext.AuditLogBuffers
                .Select(e => e)
                .ToListAsync();
        }

        protected override AuditLogBuffer GetEntity(
            CommonModelContext entityContext, Guid id)
        {
            // Returns null when no buffer has this Guid; no Include is applied.
            return entityContext.AuditLogBuffers
                .Where(e => e.AuditLogBufferGuid == id)
                .FirstOrDefault<AuditLogBuffer>();
        }
        #endregion protected Methods
    }
}

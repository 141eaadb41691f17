namespace Sytaro.Repositories.Repositories
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;
    using Sytaro.Business.Entities;
    using Sytaro.Data.Contexts;
    using Sytaro.Repositories.Interfaces;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Data;

    /// <summary>
    /// The audit pull schedule filter repository.
    /// </summary>
    [Export(typeof(IAuditPullScheduleFilterRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AuditPullScheduleFilterRepository : DataRepositoryEventBase<AuditPullScheduleFilter, CommonModelContext>, IAuditPullScheduleFilterRepository
    {
        /// <summary>
        /// The add entity.
        /// </summary>
        /// <param name="entityContext">
        /// The entity context.
        /// </param>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <returns>
        /// The <see cref="AuditPullScheduleFilter"/>.
        /// </returns>
        protected override AuditPullScheduleFilter AddEntity(CommonModelContext entityContext, AuditPullScheduleFilter entity)
        {
            // Returns the instance handed back by the set's Add; it is only tracked here, and
            // nothing reaches the database until the context is saved.
            return entityContext.AuditPullScheduleFilters.Add(entity);
        }

        /// <summary>
        /// The get entities.
        /// </summary>
        /// <param name="entityContext">
        /// The entity context.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{AuditPullScheduleFilter}"/>.
        /// </returns>
        protected override IEnumerable<AuditPullScheduleFilter> GetEntities(CommonModelContext entityContext)
        {
            // Materialises the whole table while the context is still open, so callers can
            // enumerate the result after the context has been disposed.
            return entityContext.AuditPullScheduleFilters.ToList();
        }

        /// <summary>
        /// The get entities async.
        /// </summary>
        /// <param name="entityContext">
        /// The entity context.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        protected override async Task<IEnumerable<AuditPullScheduleFilter>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // Async counterpart of GetEntities; it also loads every row into a list before
            // returning.
            return await entityContext.AuditPullScheduleFilters.ToListAsync();
        }

        /// <summary>
        /// The get entity.
        /// </summary>
        /// <param name="entityContext">
        /// The entity context.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="AuditPullScheduleFilter"/>.
        /// </returns>
        protected override AuditPullScheduleFilter GetEntity(CommonModelContext entityContext, int id)
        {
            // Yields null rather than throwing when no filter has the given id.
            return entityContext.AuditPullScheduleFilters.Where(x => x.AuditPullScheduleFilterId == id).FirstOrDefault();
        }
        
        /// <summary>
        /// The update entity.
        /// </summary>
        /// <param name="entityContext">
        /// The entity context.
        /// </param>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <returns>
        /// The <see cref="AuditPullScheduleFilter"/>.
        /// </returns>
        protected override AuditPullScheduleFilter UpdateEntity(CommonModelContext entityContext, AuditPullScheduleFilter entity)
        {
            // Does not copy any values from the entity passed in; it only returns the stored row
            // with the same id, or null if there is none.
            return entityContext.AuditPullScheduleFilters.Where(x => x.AuditPullScheduleFilterId == entity.AuditPullScheduleFilterId).FirstOrDefault();
        }

        #region Explicit IDataRepository<AuditPullScheduleFilter> implementations
        /// <summary>
        /// These explicit implementations route interface calls to the base class, so every call
        /// goes through the base Add, Delete and Update logic.
        /// </summary>
        AuditPullScheduleFilter IDataRepository<AuditPullScheduleFilter>.Add(AuditPullScheduleFilter entity)
        {
            return base.Add(entity);
        }

        void IDataRepository<AuditPullScheduleFilter>.Delete(AuditPullScheduleFilter entity)
        {
            base.Delete(entity);
        }

        void IDataRepository<AuditPullScheduleFilter>.Delete(int id)
        {
            base.Delete(id);
        }

        AuditPullScheduleFilter IDataRepository<AuditPullScheduleFilter>.Update(AuditPullScheduleFilter entity)
        {
            return base.Update(entity);
        }
        #endregion
    }
}

/*
 * Reads and writes DeliverySchedule rows through CommonModelContext, keeping rows whose DeleteFlag
 * is true apart from the live set. The protected overrides give the base class the per-entity
 * queries it runs against a context it supplies. The two public getters open and dispose their own
 * context, so they must load their results before returning. Each interface member is implemented
 * explicitly and forwards to the base class. MEF exports one shared instance for every importer.
 */
namespace Sytaro.Repositories.Repositories
{
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel.Composition;
    using System.Threading.Tasks;
    using System.Data.Entity;
    using Sytaro.Business.Entities;
    using Sytaro.Data.Contexts;
    using Sytaro.Repositories.Interfaces;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Data;

    /// <summary>
    /// The delivery schedule repository.
    /// </summary>
    [Export(typeof(IDeliveryScheduleRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DeliveryScheduleRepository : RemovableDataRepositoryEventBase<DeliverySchedule, CommonModelContext>, IDeliveryScheduleRepository
    {
        protected override DeliverySchedule AddEntity(CommonModelContext entityContext, DeliverySchedule entity)
        {
            return entityContext.DeliverySchedules.Add(entity);
        }

        /// <summary>
        /// Returns an unexecuted query of rows with DeleteFlag false; it runs when enumerated, so
        /// the context must still be open then.
        /// </summary>
        protected override IEnumerable<DeliverySchedule> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.DeliverySchedules
                .Where(e => e.DeleteFlag == false);
        }

        /// <summary>
        /// The counterpart of GetEntities: only rows with DeleteFlag true.
        /// </summary>
        protected override IEnumerable<DeliverySchedule> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.DeliverySchedules
                .Where(e => e.DeleteFlag == true);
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
        protected override async Task<IEnumerable<DeliverySchedule>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.DeliverySchedules.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        /// <summary>
        /// No DeleteFlag filter, so a removed row is still found by id; a missing id gives null.
        /// </summary>
        protected override DeliverySchedule GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.DeliverySchedules
                .Where(e => e.DeliveryScheduleId == id)
                .FirstOrDefault();
        }
        
        /// <summary>
        /// Returns the stored row with the same id as the incoming entity, or null if there is
        /// none.
        /// </summary>
        protected override DeliverySchedule UpdateEntity(CommonModelContext entityContext, DeliverySchedule entity)
        {
            var query = entityContext.DeliverySchedules
                .Where(e => e.DeliveryScheduleId == entity.DeliveryScheduleId);

            return query.FirstOrDefault();
        }

        public IEnumerable<DeliverySchedule> GetDeliverySchedules()
        {
            using (var entityContext = new CommonModelContext())
            {
                var result = entityContext.DeliverySchedules
                    .Where(e => e.DeleteFlag == false);
               
                // ToList runs the query before the using block disposes the context; a lazy result
                // would be enumerated against a disposed context.
                return result.ToList();
            }
        }

        public DeliverySchedule GetDeliverySchedule(int deliveryScheduleId)
        {
            using (var entityContext = new CommonModelContext())
            {
                // Both conditions must hold, so a removed schedule is not returned even when its
                // id exists.
                var result = entityContext.DeliverySchedules
                    .Where(e => e.DeleteFlag == false && e.DeliveryScheduleId == deliveryScheduleId);

                // First throws InvalidOperationException when nothing matches, unlike GetEntity,
                // which returns null.
                return result.First();
            }
        }

        #region Explicit IDataRepository<DeliverySchedule> and  IRemovableDataRepository<DeliverySchedule> implementations

        DeliverySchedule IRemovableDataEventRepository<DeliverySchedule>.SilentUpdate(DeliverySchedule entity)
        {
            return base.SilentUpdate(entity);
        }
        DeliverySchedule IRemovableDataRepository<DeliverySchedule>.Add(DeliverySchedule entity)
        {
            return base.Add(entity);
        }

        /// <summary>
        /// The unqualified Remove call cannot reach this explicit member, so it binds to the base
        /// class's Remove, not to itself.
        /// </summary>
        void IRemovableDataRepository<DeliverySchedule>.Remove(DeliverySchedule entity)
        {
            Remove(entity);
        }

        void IRemovableDataRepository<DeliverySchedule>.Remove(int id)
        {
            Remove(id);
        }

        void IRemovableDataRepository<DeliverySchedule>.RemoveMany(IEnumerable<int> ids)
        {
            RemoveMany(ids);
        }

        /// <summary>
        /// Delete forwards to the base class's Delete, which is a separate call from Remove.
        /// </summary>
        void IRemovableDataRepository<DeliverySchedule>.Delete(DeliverySchedule entity)
        {
            base.Delete(entity);
        }

        void IRemovableDataRepository<DeliverySchedule>.Delete(int id)
        {
            base.Delete(id);
        }

        DeliverySchedule IRemovableDataRepository<DeliverySchedule>.Update(DeliverySchedule entity)
        {
            return base.Update(entity);
        }

        #endregion
    }
}

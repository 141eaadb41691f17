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
    /// The controller aux input trigger repository.
    /// </summary>
    [Export(typeof(IControllerAuxInputTriggerRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ControllerAuxInputTriggerRepository : DataRepositoryEventBase<ControllerAuxInputTrigger,CommonModelContext>, IControllerAuxInputTriggerRepository
    {
        /// <summary>
        /// Mã thực thể Add.
        /// </summary>
        /// <param name="entityContext">Ngữ cảnh thực thể</param>
        /// <param name="entity">Thực thể</param>
        /// <returns>Thực thể</returns>
        protected override ControllerAuxInputTrigger AddEntity(CommonModelContext entityContext, ControllerAuxInputTrigger entity)
        {
            // Tracks the new trigger in the context; it is written to the database only when the
            // context is saved.
            return entityContext.ControllerAuxInputTriggers.Add(entity);
        }

        /// <summary>
        /// Mã thực thể GetEntities.
        /// </summary>
        /// <param name="entityContext">Ngữ cảnh thực thể</param>
        /// <returns>Danh sách thực thể</returns>
        protected override IEnumerable<ControllerAuxInputTrigger> GetEntities(CommonModelContext entityContext)
        {
            // Select(e => e) keeps the query deferred, so enumeration must happen while the
            // context is alive.
            return entityContext.ControllerAuxInputTriggers.Select(e => e);
        }

        /// <summary>
        /// Mã thực thể GetEntitiesAsync.
        /// </summary>
        /// <param name="entityContext">Ngữ cảnh thực thể</param>
        /// <returns>Danh sách thực thể</returns>
        protected override async Task<IEnumerable<ControllerAuxInputTrigger>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // Materialises every trigger asynchronously before the context can be disposed.
            return await entityContext.ControllerAuxInputTriggers.Select(e => e).ToListAsync();
        }

        /// <summary>
        /// Mã thực thể GetEntity.
        /// </summary>
        /// <param name="entityContext">Ngữ cảnh thực thể</param>
        /// <param name="id">Mã</param>
        /// <returns>Thực thể</returns>
        protected override ControllerAuxInputTrigger GetEntity(CommonModelContext entityContext, int id)
        {
            // Returns null when no trigger has the id.
            return entityContext.ControllerAuxInputTriggers.Where(e => e.ControllerAuxInputTriggerId == id).FirstOrDefault();
        }

        /// <summary>
        /// Mã thực thể UpdateEntity.
        /// </summary>
        /// <param name="entityContext">Ngữ cảnh thực thể</param>
        /// <param name="entity">Thực thể</param>
        /// <returns>Thực thể</returns>
        protected override ControllerAuxInputTrigger UpdateEntity(CommonModelContext entityContext, ControllerAuxInputTrigger entity)
        {
            // Looks up the stored trigger by the incoming entity's id; no fields of the incoming
            // entity are copied.
            var query = entityContext.ControllerAuxInputTriggers.Where(e => e.ControllerAuxInputTriggerId == entity.ControllerAuxInputTriggerId);
            return query.FirstOrDefault();
        }



        /// <summary>
        /// Get Triggers By Notification Id
        /// </summary>
        /// <param name="entityContext">
        /// The entity Context.
        /// </param>
        /// <returns>
        /// IEnumerable of <see cref="ControllerAuxInputTrigger"/> entities
        /// </returns>
        public IEnumerable<ControllerAuxInputTrigger> GetTriggersByNotificationId(CommonModelContext entityContext, int notificationId)
        {
            // Uses a context supplied by the caller, who owns it; ToList runs the query before
            // returning. An unknown notification id yields an empty list.
            return entityContext.ControllerAuxInputTriggers.Where(e => e.NotificationId == notificationId).ToList();
        }

        /// <summary>
        /// Get Triggers By Notification Id
        /// </summary>
        /// <returns>
        /// IEnumerable of <see cref="ControllerAuxInputTrigger"/> entities
        /// </returns>
        public IEnumerable<ControllerAuxInputTrigger> GetTriggersByNotificationId(int notificationId)
        {
            // Convenience overload that owns a short-lived context; it relies on the overload
            // above materialising the results.
            using (var entityContext = new CommonModelContext())
            {
                return this.GetTriggersByNotificationId(entityContext, notificationId);
            }
        }

        /// <summary>
        /// Get controller aux input trigger max count
        /// </summary>
        /// <param name="entityContext">
        /// The entity Context.
        /// </param>
        /// <returns>
        /// IEnumerable of <see cref="ControllerAuxInputTrigger"/> entities
        /// </returns>
        public IEnumerable<ControllerAuxInputTrigger> GetMaxCount(CommonModelContext entityContext, int maxReturnedRecords, int startIndex = 0)
        {
            // Rows are ordered by trigger id before Skip and Take, so each page is stable. For
            // example, startIndex 20 and maxReturnedRecords 10 ask for rows 21 to 30 of that order.
            return entityContext.ControllerAuxInputTriggers.OrderBy(x => x.ControllerAuxInputTriggerId).Skip(startIndex).Take(maxReturnedRecords).ToList();
        }

        /// <summary>
        /// Get controller aux input trigger max count
        /// </summary>        
        /// <returns>
        /// IEnumerable of <see cref="ControllerAuxInputTrigger"/> entities
        /// </returns>
        public IEnumerable<ControllerAuxInputTrigger> GetMaxCount(int maxCount, int startIndex = 0)
        {
            using (var entityContext = new CommonModelContext())
            {
                // Owns and disposes the context, so it depends on the inner overload returning a
                // list, not a query.
                return this.GetMaxCount(entityContext, maxCount, startIndex);
            }
        }

        /// <summary>
        /// Get Triggers By Notification Id
        /// </summary>
        /// <param name="entityContext">
        /// The entity Context.
        /// </param>
        /// <returns>
        /// IEnumerable of <see cref="ControllerAuxInputTrigger"/> entities
        /// </returns>
        public IEnumerable<ControllerAuxInputTrigger> GetTriggersByNotificationId(CommonModelContext entityContext, int maxReturnedRecords, int notificationId, int startIndex = 0)
        {
            // Filters by notification before paging, so startIndex counts only the triggers of
            // that notification. The paging is ordered by trigger id here as well.
            return entityContext.ControllerAuxInputTriggers.Where(x => x.NotificationId == notificationId).OrderBy(x => x.ControllerAuxInputTriggerId).Skip(startIndex).Take(maxReturnedRecords).ToList();
        }

        /// <summary>
        /// Get Triggers By Notification Id
        /// </summary>
        /// <returns>
        /// IEnumerable of <see cref="ControllerAuxInputTrigger"/> entities
        /// </returns>
        public IEnumerable<ControllerAuxInputTrigger> GetTriggersByNotificationId(int maxCount, int notificationId, int startIndex = 0)
        {
            // Note the parameter order: maxCount comes first, then notificationId. Swapping the
            // two integers still compiles.
            using (var entityContext = new CommonModelContext())
            {
                return this.GetTriggersByNotificationId(entityContext, maxCount, notificationId, startIndex);
            }
        }

        #region Explicit IDataRepository<ControllerAuxInputTrigger> implementations
        /// <summary>
        /// Forwards the interface members to the base class so that the base class's Add, Delete
        /// and Update logic runs.
        /// </summary>
        ControllerAuxInputTrigger IDataRepository<ControllerAuxInputTrigger>.Add(ControllerAuxInputTrigger entity)
        {
            return base.Add(entity);
        }

        void IDataRepository<ControllerAuxInputTrigger>.Delete(ControllerAuxInputTrigger entity)
        {
            base.Delete(entity);
        }

        void IDataRepository<ControllerAuxInputTrigger>.Delete(int id)
        {
            base.Delete(id);
        }

        ControllerAuxInputTrigger IDataRepository<ControllerAuxInputTrigger>.Update(ControllerAuxInputTrigger entity)
        {
            return base.Update(entity);
        }
        #endregion Explicit IDataRepository<ControllerAuxInputTrigger> implementations
    }
}

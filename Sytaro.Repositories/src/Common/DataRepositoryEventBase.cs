/*
 * Wraps the base repository's add, update and delete so that each one is followed by a
 * notification to the data event manager for the entity type. The notification carries the
 * caller's network address. When the notification needs the earlier state, the entity is read
 * through Get before the base call runs, because afterwards it has been changed or is gone. When
 * no manager is found for the type, the operations run with no notification.
 */
namespace Sytaro.Core.Data
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Events;
    using Sytaro.Repositories.Interfaces;

    public abstract class DataRepositoryEventBase<T, U> : DataRepositoryBase<T, U>, IDataEventable
        where T : class, IIdentifiableEntity, IObjectWithState, new()
        where U : DbContext, new()
    {
        private static IDataEventManager eventManager;

        public override T Add(T entity)
        {
            var addResult = base.Add(entity);


            var dataEventManager = GetDataEventManager();
            if (dataEventManager != null)
            {
                dataEventManager.EntityAddedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
            }
            return addResult;
        }

        public override void Delete(T entity)
        {
            base.Delete(entity);
            var dataEventManager = GetDataEventManager();
            if (dataEventManager != null) dataEventManager.EntityDeletedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());

        }

        public override void Delete(int id)
        {
            // Read before deleting so that the deleted event can carry the entity's contents;
            // after base.Delete the row can no longer be read.
            var entity = Get(id);

            base.Delete(id);
            var dataEventManager = GetDataEventManager();
            if (dataEventManager != null) dataEventManager.EntityDeletedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());


        }

        public override T Update(T entity)
        {
            // Copy of the stored row, taken before base.Update overwrites it, so the event
            // receives both the old and the new values.
            var oldEntity = Get(entity.EntityId);
            var result = base.Update(entity);

            var dataEventManager = GetDataEventManager();
            if (dataEventManager != null) dataEventManager.EntityUpdatedAsync(oldEntity, result, HelperFunctions.GetSourceNetworkAddressInformation());
            return result;

        }

        /// <summary>
        /// Does the same write as Update but raises no event.
        /// </summary>
        public T SilentUpdate(T entity)
        {
            var oldEntity = Get(entity.EntityId);
            return base.Update(entity);
        }

        /// <summary>
        /// Looked up through DataEventManagerController on every call. A null result means the
        /// callers above send no notification.
        /// </summary>
        public IDataEventManager GetDataEventManager()
        {
            return DataEventManagerController.GetDataEventManager<T>();
        }
    }
}

/*
 * Adds event notification to the soft-delete repository base. Each write first calls the base
 * operation and then tells the removable data event manager for the entity type. Where the event
 * needs earlier values, the entity is read first. These members are declared without override, so
 * they hide the base members. Events are raised only when the call goes through this class's type
 * or a type derived from it, not through a RemovableDataRepositoryBase reference.
 */
namespace Sytaro.Repositories.Common
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using Sytaro.Core.Common;
    using Sytaro.Core.Contracts;
    using Sytaro.Core.Events;
    using Sytaro.Data.Contexts;
    using Sytaro.Repositories.Interfaces;

    public abstract class RemovableDataRepositoryEventBase<T, U> : RemovableDataRepositoryBase<T, U>, IDataEventable, IRemovableDataEventable
        where T : class, IIdentifiableEntity, IRemovableEntity, IObjectWithState, new()
        where U : DbContext, new()
    {
        public T Add(T entity)
        {
            var addResult = base.Add(entity);


            var dataEventManager = GetRemovableDataEventManager();
            if (dataEventManager != null)
            {
                dataEventManager.EntityAddedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());

            }
            return addResult;
        }

        public T Update(T entity)
        {
            // Read before base.Update so that the event receives the stored values as well as the
            // new ones.
            var oldEntity = Get(entity.EntityId);
            var result = base.Update(entity);

            var dataEventManager = GetRemovableDataEventManager();
            if (dataEventManager != null) dataEventManager.EntityUpdatedAsync(oldEntity, result, HelperFunctions.GetSourceNetworkAddressInformation());
            return result;

        }

        public T SilentUpdate(T entity)
        {
            var oldEntity = Get(entity.EntityId);
            var result = base.Update(entity);

            var dataEventManager = GetRemovableDataEventManager();
            // Unlike Update, the notification sends only the id and true instead of the old and
            // new entity.
            if (dataEventManager != null) dataEventManager.EntityUpdatedAsync(entity.EntityId, true);

            return result;
        }

        public void Delete(T entity)
        {
            base.Delete(entity);
            var dataEventManager = GetRemovableDataEventManager();
            if (dataEventManager != null) dataEventManager.EntityDeletedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());

        }

        public void Delete(int id)
        {
            base.Delete(id);
            var dataEventManager = GetRemovableDataEventManager();
            // The entity is not read before deleting, so the event carries only the id.
            if (dataEventManager != null) dataEventManager.EntityDeletedAsync(id);
        }

        public virtual void Remove(T entity)
        {
            base.Remove(entity);
            var dataEventManager = GetRemovableDataEventManager();
            if (dataEventManager != null) dataEventManager.EntityRemovedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());

        }

        public virtual void RemoveMany(IEnumerable<int> ids)
        {
            // Each id is read, then soft-deleted through base.Remove in its own context and save,
            // so earlier ids stay removed if a later one fails. The base call avoids a second
            // event from this class's Remove.
            foreach (var i in ids)
            {
                var entity = Get(i);
                base.Remove(i);
                var dataEventManager = GetRemovableDataEventManager();
                if (dataEventManager != null) dataEventManager.EntityRemovedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
            }

        }

        public virtual void Remove(int id)
        {
            var entity = Get(id);

            base.Remove(id);
            var dataEventManager = GetRemovableDataEventManager();
            if (dataEventManager != null) dataEventManager.EntityRemovedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());

        }

        /// <summary>
        /// Returns the same removable manager from the controller as the method below; the
        /// IDataEventManager return type serves IDataEventable.
        /// </summary>
        public IDataEventManager GetDataEventManager()
        {
            return DataEventManagerController.GetRemovableDataEventManager<T>();
        }
        public IRemovableDataEventManager GetRemovableDataEventManager()
        {
            return DataEventManagerController.GetRemovableDataEventManager<T>();
        }

    }
}

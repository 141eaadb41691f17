/*
 * Wraps each write of the removable repository base so that the event manager registered for T is
 * told about it, along with the caller's network address. The base operation runs first, and a
 * notification follows only if that operation returns normally and a manager is found; a null
 * manager skips the event silently. Update, Delete(int), Remove(int) and RemoveMany first read the
 * stored entity through Get, in a separate context, so that the event can carry it.
 */
using System.Collections.Generic;
using System.Data.Entity;

using Sytaro.Core.Contracts;
using Sytaro.Core.Common;
using Sytaro.Core.Events;

namespace Sytaro.Core.Data
{
    public abstract class RemovableDataRepositoryEventBase<T, U> : RemovableDataRepositoryBase<T, U>, IDataEventable, IRemovableDataEventable
        where T : class, IIdentifiableEntity, IRemovableEntity, IObjectWithState, new()
        where U : DbContext, new()
    {
        public override T Add(T entity)
        {
            var result = base.Add(entity);

            
            IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
            if (evtManager != null)
            {
                // The event receives the caller's entity, not the result returned by AddEntity.
                evtManager.EntityAddedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
            }

           
            return result;
        }

        public override T Update(T entity)
        { 
            // This reads the stored copy before the save, so the event gets both the old and the
            // new state. The read costs one extra query and context.
            var originalEntity = Get(entity.EntityId);
            return Update(entity, originalEntity);
        }

        /// <summary>
        /// Callers that already hold the prior state can pass it here and skip the extra read.
        /// </summary>
        public T Update(T entity, T original)
        {
            var result = base.Update(entity);

            
            IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
            if (evtManager != null)
            {
                evtManager.EntityUpdatedAsync(original, result, HelperFunctions.GetSourceNetworkAddressInformation());
            }


            return result;
        }

        public T SilentUpdate(T entity)
        {
            
            var originalEntity = Get(entity.EntityId);
            var result = base.Update(entity);

            
            IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
            if (evtManager != null)
            {
                // This notification carries only the id and a true flag, with no entity or
                // address.
                evtManager.EntityUpdatedAsync(entity.EntityId, true);
            }


            return result;
        }

        public override void Delete(T entity)
        {
            base.Delete(entity);

            
            IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
            if (evtManager != null)
            {
                evtManager.EntityDeletedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
            }

           
        }

        public override void Delete(int id)
        {
            // The read must happen before the delete, because afterwards the row is gone. If the
            // read returns null, an id-only event is raised instead.
            T deletedEntity = Get(id);

            base.Delete(id);

            
            IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
            if (evtManager != null)
            {
                if (deletedEntity != null) 
                    evtManager.EntityDeletedAsync(deletedEntity, HelperFunctions.GetSourceNetworkAddressInformation());
                else
                    evtManager.EntityDeletedAsync(id);
            }

           
        }

        public override void Remove(T entity)
        {
            base.Remove(entity);

          
            IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
            if (evtManager != null)
            {
                evtManager.EntityRemovedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
            }

           
        }

        /// <summary>
        /// Unlike the base class, each id goes through Remove on its own context and save, with one
        /// event per id. An exception stops the loop, but ids handled before it stay saved.
        /// </summary>
        public override void RemoveMany(IEnumerable<int> ids)
        {
            foreach (var id in ids)
            {
                var entity = Get(id);
                base.Remove(id);

                IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
                if (evtManager != null)
                {
                    evtManager.EntityRemovedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
                }
            }
        }

        public override void Remove(int id)
        {
            var entity = Get(id);
            base.Remove(id);

          
            IRemovableDataEventManager evtManager = GetRemovableDataEventManager();
            if (evtManager != null)
            {
                evtManager.EntityRemovedAsync(entity, HelperFunctions.GetSourceNetworkAddressInformation());
            }

           
        }

        /// <summary>
        /// Both accessors fetch the same removable manager for T; this one exposes it as the
        /// narrower IDataEventManager.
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

using System.Threading.Tasks;
using Sytaro.Core.Contracts;

namespace Sytaro.Core.Events
{
    /// <summary>
    /// The data events of one entity type. Each trigger raises its event on a worker thread, so the
    /// caller does not wait for the handlers.
    /// </summary>
    public class DataEventManager<T> : IDataEventManager where T : class, IIdentifiableEntity
    {
        public event DataEventHandler EntityAddedEvent;
        public event DataEventHandler EntityUpdatedEvent;
        public event DataEventHandler EntityDeletedEvent;

        public Task EntityAddedAsync(int entityId)
        {
            return Raise(EntityAddedEvent, new DataEventArgs(entityId));
        }

        public Task EntityAddedAsync(IIdentifiableEntity newEntity, string sourceNetworkAddressInformation)
        {
            return Raise(EntityAddedEvent, new DataEventArgs(newEntity.EntityId, newEntity, newEntity, false, sourceNetworkAddressInformation));
        }

        public Task EntityUpdatedAsync(int entityId, bool skipLogging = false)
        {
            return Raise(EntityUpdatedEvent, new DataEventArgs(entityId, skipLogging: skipLogging));
        }

        public Task EntityUpdatedAsync(IIdentifiableEntity originalEntity, IIdentifiableEntity updatedEntity, string sourceNetworkAddressInformation)
        {
            return Raise(EntityUpdatedEvent, new DataEventArgs(updatedEntity.EntityId, originalEntity, updatedEntity, false, sourceNetworkAddressInformation));
        }

        public Task EntityDeletedAsync(int entityId)
        {
            return Raise(EntityDeletedEvent, new DataEventArgs(entityId));
        }

        public Task EntityDeletedAsync(IIdentifiableEntity removedEntity, string sourceNetworkAddressInformation)
        {
            return Raise(EntityDeletedEvent, new DataEventArgs(removedEntity.EntityId, removedEntity, null, false, sourceNetworkAddressInformation));
        }

        protected Task Raise(DataEventHandler handlers, DataEventArgs args)
        {
            if (handlers == null)
                return Task.CompletedTask;
            return Task.Run(() => handlers(this, args));
        }
    }
}

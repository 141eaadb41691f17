using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Core.Contracts;

namespace Sytaro.Core.Events
{
    /// <summary>
    /// The data events of an entity type whose rows can be removed (soft deleted) as well as deleted.
    /// </summary>
    public class RemovableDataEventManager<T> : DataEventManager<T>, IRemovableDataEventManager where T : class, IIdentifiableEntity
    {
        public event DataEventHandler EntityRemovedEvent;

        public Task EntityRemovedAsync(int entityId)
        {
            return Raise(EntityRemovedEvent, new DataEventArgs(entityId));
        }

        public Task EntityRemovedAsync(IIdentifiableEntity removedEntity, string sourceNetworkAddressInformation)
        {
            return Raise(EntityRemovedEvent, new DataEventArgs(removedEntity.EntityId, removedEntity, null, false, sourceNetworkAddressInformation));
        }

        public Task EntitiesRemovedAsync(IEnumerable<int> ids)
        {
            return Task.WhenAll(ids.Select(EntityDeletedAsync).ToList());
        }
    }
}

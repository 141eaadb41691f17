using System.Collections.Generic;
using System.Threading.Tasks;
using Sytaro.Core.Contracts;

namespace Sytaro.Core.Events
{
    /// <summary>
    /// Shared handler signature for every add, update, delete and remove notification raised by a
    /// data event manager.
    /// </summary>
    public delegate void DataEventHandler(object sender, DataEventArgs a);

    /// <summary>
    /// Each change has an id-only overload and an entity overload that also carries the source of
    /// the change, so handlers may receive either form.
    /// </summary>
    public interface IDataEventManager
    {
        /// <summary>
        /// Raised through EntityAddedAsync; handlers are attached by subscribers and the manager
        /// only triggers them.
        /// </summary>
        event DataEventHandler EntityAddedEvent;

        /// <summary>
        /// Raised through either EntityUpdatedAsync overload; the id form can suppress logging
        /// while the entity form carries both before and after states.
        /// </summary>
        event DataEventHandler EntityUpdatedEvent;

        /// <summary>
        /// Delete and remove are kept as separate notifications; removal exists only on
        /// IRemovableDataEventManager.
        /// </summary>
        event DataEventHandler EntityDeletedEvent;

        /// <summary>
        /// Triggers the <see cref="EntityAddedEvent"/>.
        /// </summary>
        /// <param name="entityId">
        /// Id of the entity that was added.
        /// </param>
        Task EntityAddedAsync(int entityId);

        /// <summary>
        /// Triggers the <see cref="EntityAddedEvent"/>.
        /// </summary>
        /// <param name="newEntity">
        /// Newly added <paramref name="newEntity"/> to change.
        /// </param>
        /// <param name="sourceNetworkAddressInformation">
        /// The information that identifies the source of the event (i.e. a host name, IP address, etc.).
        /// </param>
        Task EntityAddedAsync(IIdentifiableEntity newEntity, string sourceNetworkAddressInformation);

        /// <summary>
        /// Triggers the <see cref="EntityUpdatedEvent"/>.
        /// </summary>
        /// <param name="entityId">
        /// Id of the updated entity.
        /// </param>
        /// <param name="skipLogging">
        /// If <see langword="true"/> then the entity will not be logged.
        /// </param>
        Task EntityUpdatedAsync(int entityId, bool skipLogging = false);

        /// <summary>
        /// Triggers the <see cref="EntityUpdatedEvent"/>.
        /// </summary>
        /// <param name="originalEntity">
        /// The original <paramref name="originalEntity"/> before changes were made to it.
        /// </param>
        /// <param name="updatedEntity">
        /// The updated <paramref name="updatedEntity"/> containing the changes.
        /// </param>
        /// <param name="sourceNetworkAddressInformation">
        /// The information that identifies the source of the event (i.e. a host name, IP address, etc.).
        /// </param>
        Task EntityUpdatedAsync(IIdentifiableEntity originalEntity, IIdentifiableEntity updatedEntity, string sourceNetworkAddressInformation);

        /// <summary>
        /// Triggers the <see cref="EntityDeletedEvent"/>.
        /// </summary>
        /// <param name="entityId">
        /// The ID of the entity that was deleted.
        /// </param>
        Task EntityDeletedAsync(int entityId);

        /// <summary>
        /// Triggers the <see cref="EntityDeletedEvent"/>.
        /// </summary>
        /// <param name="removedEntity">
        /// The <paramref name="removedEntity"/> that was deleted.
        /// </param>
        /// <param name="sourceNetworkAddressInformation">
        /// The information that identifies the source of the event (i.e. a host name, IP address, etc.).
        /// </param>
        Task EntityDeletedAsync(IIdentifiableEntity removedEntity, string sourceNetworkAddressInformation);
    }

    /// <summary>
    /// Extends the base manager for stores whose records can be removed as well as deleted, with a
    /// batch form taking many ids.
    /// </summary>
    public interface IRemovableDataEventManager : IDataEventManager
    {
        /// <summary>
        /// Raised by the single-item EntityRemovedAsync overloads, while the batch
        /// EntitiesRemovedAsync is documented as raising EntityDeletedEvent for each id.
        /// </summary>
        event DataEventHandler EntityRemovedEvent;

        /// <summary>
        /// Triggers the <see cref="EntityRemovedEvent"/>.
        /// </summary>
        /// <param name="entityId">
        /// The ID of the entity that was removed.
        /// </param>
        Task EntityRemovedAsync(int entityId);

        /// <summary>
        /// Triggers the <see cref="EntityRemovedEvent"/>.
        /// </summary>
        /// <param name="removedEntity">
        /// The <paramref name="removedEntity"/> that was removed.
        /// </param>
        /// <param name="sourceNetworkAddressInformation">
        /// The information that identifies the source of the event (i.e. a host name, IP address, etc.).
        /// </param>
        Task EntityRemovedAsync(IIdentifiableEntity removedEntity, string sourceNetworkAddressInformation);

        /// <summary>
        /// Triggers the <see cref="EntityDeletedEvent"/> for each removed entity.
        /// </summary>
        /// <param name="ids">
        /// The IDs of the entities that were removed.
        /// </param>
        Task EntitiesRemovedAsync(IEnumerable<int> ids);
    }
}

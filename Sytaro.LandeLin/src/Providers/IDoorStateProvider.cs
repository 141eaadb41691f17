/*
 * Declares read access to door and door-reader state. It offers two DynamicData observable caches
 * keyed by int, one-shot async fetches of the same notification types, and lookups of the latest
 * lock message tracker item either for one door and lock message type or for one message Guid.
 */
using DynamicData;
using Sytaro.Client.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IDoorStateProvider
    {
        IObservableCache<DoorStateNotification, int> All { get; }

        IObservableCache<DoorReaderStateNotification, int> AllReaderStates { get; }
        Task<IEnumerable<DoorStateNotification>> GetDoorStateNotificationsAsync();
        Task<IEnumerable<DoorReaderStateNotification>> GetDoorReaderStateNotificationsAsync();
        Task<LockMessageTrackerItem> GetLatestLockMessageTrackerItemsForDoorAsync(int doorId, Sytaro.Core.Enums.LockMessageType lockMessageType);
        Task<LockMessageTrackerItem> GetLatestLockMessageTrackerItemForUuidAsync(System.Guid messageUuid);
    }
}

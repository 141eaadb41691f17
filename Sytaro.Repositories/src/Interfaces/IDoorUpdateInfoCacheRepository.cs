/*
 * Declares operations on DoorUpdateInfoCache records. They set force updates and version
 * increments for all doors, for online doors or for chosen door ids. They also read offline door
 * caches with or without updates, reset one door, and check for changes since a given time. Twelve
 * of the sixteen members come in pairs where one takes a caller-supplied CommonModelContext.
 */
using System.Collections.Generic;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for access to "DoorUpdateInfoCache" data
    /// </summary>
    public interface IDoorUpdateInfoCacheRepository : IRemovableDataRepository<DoorUpdateInfoCache>
    {
        IQueryable<DoorUpdateInfoCache> GetIQueryable(CommonModelContext entityContext);
        void SetForceUpdateAllDoors();
        void SetForceUpdateAllDoors(CommonModelContext entityContext);
        void SetForceUpdateAllOnlineDoors();
        void SetForceUpdateAllOnlineDoors(CommonModelContext entityContext);
        IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCachesWithUpdates(CommonModelContext entityContext);
        IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCachesWithUpdates();
        DoorUpdateInfoCache GetFullDoorUpdateInfoCache(int doorId);
        void ForceReset(int doorId);
        IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCaches(CommonModelContext entityContext);
        IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCaches();
        /// <summary>
        /// Written as System.DateTime because System is not imported; returns only a bool, not the
        /// changes themselves.
        /// </summary>
        bool CheckIfChangesSince(CommonModelContext entityContext, System.DateTime changesSinceTime);
        bool CheckIfChangesSince(System.DateTime changesSinceTime);
        void SetIncrementVersionNextCache();
        void SetIncrementVersionNextCache(CommonModelContext entityContext);
        /// <summary>
        /// Takes a sequence of door ids and, unlike the all-door form above, has no context-taking
        /// twin.
        /// </summary>
        void SetIncrementVersionNextCacheForDoors(IEnumerable<int> doorIds);
    }
}

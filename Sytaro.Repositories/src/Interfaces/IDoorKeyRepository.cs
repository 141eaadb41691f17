using System.Collections.Generic;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for CRUD access to the "DoorKey" data
    /// </summary>
    public interface IDoorKeyRepository : IDataRepository<DoorKey>
    {
        /// <summary>
        /// Gives the last key of the given type for a door. GetEntities gives every key of that
        /// type.
        /// </summary>
        DoorKey GetLastKey(int doorId, DoorKeyType type);

        IEnumerable<DoorKey> GetEntities(int doorId, DoorKeyType type);

        /// <summary>
        /// Deletes door key versions for a door prior to the provide version
        /// </summary>
        /// <param name="doorId">The door to delete keys from</param>
        /// <param name="doorKeyType">Type of door keys to delete.</param>
        /// <param name="version">The version to delete before (exclusive)</param>
        void DeleteDoorKeysBeforeVersion(int doorId, DoorKeyType doorKeyType, int version);

        /// <summary>
        /// Both queryables are tied to the given context and must be enumerated while it is live.
        /// </summary>
        IQueryable<DoorKey> GetIQueryable(CommonModelContext entityContext);
        IQueryable<DoorKey> GetIQueryableByDoorIdAndType(CommonModelContext entityContext, int doorId, DoorKeyType type);
    }
}

/*
 * Declares DoorExtendedProperties operations: lookups by door id or by a string BLE address, and
 * adding a record to a door. Each has a twin taking a caller-supplied CommonModelContext.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IDoorExtendedPropertiesRepository : IDataRepository<DoorExtendedProperties>{
        DoorExtendedProperties GetDoorExtendedPropertiesForDoor(int doorId);
        DoorExtendedProperties GetDoorExtendedPropertiesForDoor(CommonModelContext entityContext, int doorId);
        DoorExtendedProperties GetDoorExtendedPropertiesForBLEAddress(string bleAddress);
        DoorExtendedProperties GetDoorExtendedPropertiesForBLEAddress(CommonModelContext entityContext, string bleAddress);
        /// <summary>
        /// Returns a DoorExtendedProperties rather than void, so callers take the added record from
        /// the return value.
        /// </summary>
        DoorExtendedProperties AddToDoor(DoorExtendedProperties newDoorExtendedProperties);
        DoorExtendedProperties AddToDoor(CommonModelContext entityContext, DoorExtendedProperties newDoorExtendedProperties);
    }
}

/*
 * Adds to the DoorViCameras repository a lookup of the record for one door id.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    public interface IDoorViCamerasRepository : IDataRepository<DoorViCameras>
    {
        DoorViCameras GetDoorViCameras(int doorId);
    }
}

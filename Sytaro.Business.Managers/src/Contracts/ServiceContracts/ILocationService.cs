using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ILocationService
    {
        [OperationContract]
        IEnumerable<Location> GetLocations();

        [OperationContract]
        Location GetLocation(int locationId);

        [OperationContract]
        Location UpdateLocation(Location location);

        [OperationContract]
        void RemoveLocation(int locationId);

        [OperationContract]
        void MigrateLocation(int oldLocationId, int newLocationId);
    }
}

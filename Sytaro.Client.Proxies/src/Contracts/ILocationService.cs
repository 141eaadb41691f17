using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ILocationService : IServiceContract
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

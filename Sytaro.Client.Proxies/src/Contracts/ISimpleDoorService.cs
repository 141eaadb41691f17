using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ISimpleDoorService : IServiceContract
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        Task<IEnumerable<SimpleDoor>> GetAllSimpleDoorsAsync(bool includeRemoved = false);
    }
}

using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ISimpleDoorService
    {
        [OperationContract]
        string Ping();

        [OperationContract]
        Task<IEnumerable<SimpleDoor>> GetAllSimpleDoorsAsync(bool includeRemoved = false);
    }
}

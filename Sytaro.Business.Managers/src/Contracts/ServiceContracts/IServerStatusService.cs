using System.ServiceModel;
using Sytaro.Core.Enums;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IServerStatusService
    {
        [OperationContract]
        ServerStatus GetServerStatus();
    }
}

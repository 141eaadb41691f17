using System.ServiceModel;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IServerStatusService : IServiceContract
    {
        [OperationContract]
        ServerStatus GetServerStatus();
    }
}

using System.ServiceModel;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IOperatorMPDCommunicationService : IServiceContract
    {
        [OperationContract]
        byte[] SendBytes(byte[] bytes);
    }
}

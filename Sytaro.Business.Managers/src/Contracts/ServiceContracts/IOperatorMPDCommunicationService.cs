using System.ServiceModel;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IOperatorMPDCommunicationService
    {
        [OperationContract]
        byte[] SendBytes(byte[] bytes);
    }
}

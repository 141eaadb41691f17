using System.ServiceModel;
using Sytaro.Security.Identity;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IAuthenticationService
    {
        [OperationContract]
        OperatorUser Authenticate(string userName, string password);
    }
}

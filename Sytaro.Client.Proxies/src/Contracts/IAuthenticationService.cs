using System.ServiceModel;
using Sytaro.Core.Contracts;
using Sytaro.Security.Identity;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IAuthenticationService : IServiceContract
    {
        [OperationContract]
        OperatorUser Authenticate(string userName, string password);
    }
}

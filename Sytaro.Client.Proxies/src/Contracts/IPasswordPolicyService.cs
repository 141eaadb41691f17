using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IPasswordPolicyService : IServiceContract
    {
        [OperationContract]
        PasswordPolicySettings GetPasswordPolicy();

        [OperationContract]
        bool SavePasswordPolicy(PasswordPolicySettings settings);
    }
}

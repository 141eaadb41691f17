using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IPasswordPolicyService
    {
        [OperationContract]
        PasswordPolicySettings GetPasswordPolicy();

        [OperationContract]
        bool SavePasswordPolicy(PasswordPolicySettings settings);
    }
}

using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ILicenseService : IServiceContract
    {
        [OperationContract]
        LicenseValidation GetServerLicense();

        [OperationContract]
        LicenseValidation ProcessLicense(byte[] file);
    }
}

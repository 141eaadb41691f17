using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ILicenseService
    {
        [OperationContract]
        LicenseValidation GetServerLicense();

        [OperationContract]
        LicenseValidation ProcessLicense(byte[] file);
    }
}

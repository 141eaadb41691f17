using System;
using System.ServiceModel;
using Sytaro.Business.Entities;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IApplicationConfigurationService
    {
        [OperationContract]
        SytaroConfiguration GetApplicationConfiguration();

        [OperationContract]
        SytaroConfiguration SaveConfiguration(SytaroConfiguration configuration);

        [OperationContract]
        Guid GetSystemId();

        [OperationContract]
        Media GetDigitalIdLogo();

        [OperationContract]
        int UpdateDigitalIdLogo(Media media);
    }
}

using System;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Custom;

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
        CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(CustomFieldJsonRenameRequest request);

        [OperationContract]
        CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(CustomFieldJsonRemovePropertyRequest request);
    }
}

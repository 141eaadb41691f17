using System;
using System.Collections.Generic;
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
        ShareableDataSettings GetShareableDataSettings();

        [OperationContract]
        ShareableDataSettings UpdateShareableDataSettings(ShareableDataSettings settings);

        [OperationContract]
        ShareableDataShareResult ShareShareableDataNow(List<string> requestIds);

        [OperationContract]
        List<ShareableDataCatalogItem> GetShareableDataCatalog();

        [OperationContract]
        Media GetDigitalIdLogo();

        [OperationContract]
        int UpdateDigitalIdLogo(Media media);

        [OperationContract]
        CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(CustomFieldJsonRenameRequest request);

        [OperationContract]
        CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(CustomFieldJsonRemovePropertyRequest request);
    }
}

using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Custom;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IApplicationConfigurationService : IServiceContract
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
        Media GetDigitalIdLogoResized(int width = 0, int height = 0);

        [OperationContract]
        int UpdateDigitalIdLogo(Media media);

        [OperationContract]
        void DeleteDigitalIdLogo();

        [OperationContract]
        CustomFieldJsonMutationResult RenameCustomFieldJsonProperty(CustomFieldJsonRenameRequest request);

        [OperationContract]
        CustomFieldJsonMutationResult RemoveCustomFieldJsonProperty(CustomFieldJsonRemovePropertyRequest request);

        [OperationContract]
        ShareableDataSettings GetShareableDataSettings();

        [OperationContract]
        ShareableDataSettings UpdateShareableDataSettings(ShareableDataSettings settings);

        [OperationContract]
        ShareableDataShareResult ShareShareableDataNow(List<string> requestIds);

        [OperationContract]
        List<ShareableDataCatalogItem> GetShareableDataCatalog();
    }
}

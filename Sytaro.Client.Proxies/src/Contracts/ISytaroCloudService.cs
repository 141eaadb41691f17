using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface ISytaroCloudService : IServiceContract
    {
        [OperationContract]
        void RebuildAndSync();

        [OperationContract]
        void CancelSync();

        [OperationContract]
        MobileCredentialSettings UpdateMobileCredentialSettings(MobileCredentialSettings settings);

        [OperationContract]
        MobileCredentialSettings GetMobileCredentialSettings();

        [OperationContract]
        MobileCredentialStatus GetMobileCredentialStatus();

        [OperationContract]
        IEnumerable<MobileCredentialUserDTO> GetAllMobileCredentialUsers();

        [OperationContract]
        MobileCredentialUserDTO SaveMobileCredentialUserDto(MobileCredentialUserDTO mcu);

        [OperationContract]
        IEnumerable<MobileCredentialUserDTO> GetMobileCredentialUsersUsingFilters(AdvancedFilterGroup<MobileCredentialUserSearchableProperties, UsingRule, string> filterGroup);
    }
}

using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Business.Events;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ISytaroCloudService
    {
        /// <summary>
        /// Server side only: raises the cloud's events (mobile credential reservations changed).
        /// </summary>
        ISytaroCloudEventManager EventManager { get; }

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

        [OperationContract]
        CardUpdates GetMobileCredentialCardUpdatesForCredentialId(int credentialId);
    }
}

using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Common;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface ICardService
    {
        /// <summary>
        /// Server side only: whether the cards of all credentials are being built now, and when the
        /// last such build started and ended (Unix seconds).
        /// </summary>
        bool IsCacheBuilding { get; }

        long LastCacheBuildStartUnixTime { get; }

        long LastCacheBuildEndUnixTime { get; }

        [OperationContract]
        IList<CardUpdates> BuildAllActiveCardUpdates();

        [OperationContract]
        IList<CardUpdates> BuildAllActiveCardUpdates_PreviousVersion();

        [OperationContract]
        byte[] BuildCard(int credentialId);

        [OperationContract(Name = "BuildCardWithTimeScheduleCache")]
        byte[] BuildCard(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache);

        [OperationContract]
        CardUpdates BuildCardUpdates(int credentialId);

        [OperationContract(Name = "BuildCardUpdatesWithTimeScheduleCache")]
        CardUpdates BuildCardUpdates(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache);

        [OperationContract(Name = "BuildCardUpdatesWithOverrides")]
        CardUpdates BuildCardUpdates(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache, byte[] overrideCryptoCredentialId = null, DateTime? overrideRevalidationDate = null);

        [OperationContract]
        IList<CardUpdates> BuildAllCardUpdatesForCredentialId(int credentialId, Dictionary<int, TimeSchedule> timeScheduleCache);

        [OperationContract]
        CardUpdates BuildMobileCredCardUpdatesForController(int credentialId);

        [OperationContract]
        Dictionary<int, TimeSchedule> BuildTimeScheduleCache();

        [OperationContract]
        int GetActiveCredentialCount();

        [OperationContract]
        Credential SetCredentialCardHasChanges(byte[] cryptoCredentialId, bool hasChanges, bool useSilentUpdate, DateTime? newRevalidationDate = null);

        [OperationContract]
        void ClearHashCache();

        [OperationContract]
        void ResetHashCacheMetrics();
    }
}

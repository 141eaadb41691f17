using System;
using System.Collections.Generic;
using System.Reactive;
using System.ServiceModel;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using AuditModels = Models.OfflineLock;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    public interface IAuditLogService
    {
        [OperationContract]
        void CreateEvent(EventCode code, int sourceEntityId, string sourceEntityName = "", string sourceDetails = "", string sourceNetworkAddressInformation = "");

        [OperationContract]
        void LogEvent(EventCode code, IIdentifiableEntity entity, string sourceNetworkAddressInformation = "");

        [OperationContract(Name = "LogEventWithOriginal")]
        void LogEvent(EventCode code, IIdentifiableEntity updatedEntity, IIdentifiableEntity originalEntity, string sourceNetworkAddressInformation = "");

        [OperationContract]
        IEnumerable<AuditLog> GetAllAuditLogs();

        [OperationContract]
        IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime);

        [OperationContract]
        IEnumerable<int> GetAuditLogsByIdUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<AuditLog> GetLatestAuditLogs(int maxCount, int startIndex);

        [OperationContract]
        IEnumerable<AuditLog> GetLatestAuditLogForDoor(int doorId, int maxCount, int startIndex);

        [OperationContract]
        IEnumerable<AuditLog> GetLatestAuditLogForUser(int userId, int maxCount, int startIndex);

        [OperationContract]
        void RequestExternalEventUpdate();

        [OperationContract]
        void LogRemoteDoorBatchEvent(EventCode code, RemoteDoorBatch remoteDoorBatch);

        [OperationContract]
        AuditLog SaveAuditLog(AuditLog log);

        [OperationContract]
        AuditLog SaveCardAuditLog(AuditLog log);

        [OperationContract]
        IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile = null, byte[] sourceCryptoCredentialId = null);

        [OperationContract]
        void SaveLockAuditLogs(AuditModels.AuditBundle logs, Door sourceDoor);

        [OperationContract(Name = "SaveLockAuditLogsAsync")]
        Task<Unit> SaveLockAuditLogsAsync(AuditModels.AuditBundle auditBundle, Door sourceDoor);
    }
}

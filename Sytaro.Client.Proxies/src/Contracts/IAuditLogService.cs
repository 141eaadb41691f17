using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IAuditLogService : IServiceContract
    {
        [OperationContract]
        IEnumerable<AuditLog> GetLatestAuditLogs(int maxCount, int startIndex);

        [OperationContract]
        IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime);

        [OperationContract]
        IEnumerable<AuditLog> GetAllAuditLogs();

        [OperationContract]
        AuditLog SaveCardAuditLog(AuditLog log);

        [OperationContract]
        IEnumerable<int> GetAuditLogsByIdUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile);

        [OperationContract]
        IEnumerable<AuditLog> GetLatestAuditLogForDoor(int doorId, int maxCount, int startIndex);

        [OperationContract]
        IEnumerable<AuditLog> GetLatestAuditLogForUser(int userId, int maxCount, int startIndex);

        [OperationContract]
        void RequestExternalEventUpdate();

        [OperationContract]
        void LogRemoteDoorBatchEvent(EventCode code, RemoteDoorBatch remoteDoorBatch);
    }
}

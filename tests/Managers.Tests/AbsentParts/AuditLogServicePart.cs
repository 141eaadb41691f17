using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reactive;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using AuditModels = Models.OfflineLock;

namespace Managers.Tests.AbsentParts
{
    /// <summary>
    /// Stands for 005's AuditLogService (its WCF services are not in the build yet), which the
    /// managers import: every operation handed to the AuditLogManager, as that service does.
    /// </summary>
    [Export(typeof(IAuditLogService))]
    public class AuditLogServicePart : IAuditLogService
    {
        private readonly AuditLogManager _manager = new AuditLogManager();

        public void CreateEvent(EventCode code, int sourceEntityId, string sourceEntityName = "", string sourceDetails = "", string sourceNetworkAddressInformation = "") => _manager.CreateEvent(code, sourceEntityId, sourceEntityName, sourceDetails, sourceNetworkAddressInformation);
        public void LogEvent(EventCode code, IIdentifiableEntity entity, string sourceNetworkAddressInformation = "") => _manager.LogEvent(code, entity, sourceNetworkAddressInformation);
        public void LogEvent(EventCode code, IIdentifiableEntity updatedEntity, IIdentifiableEntity originalEntity, string sourceNetworkAddressInformation = "") => _manager.LogEvent(code, updatedEntity, originalEntity, sourceNetworkAddressInformation);
        public IEnumerable<AuditLog> GetAllAuditLogs() => _manager.GetAllAuditLogs();
        public IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime) => _manager.GetAuditLogs(startTime, endTime);
        public IEnumerable<int> GetAuditLogsByIdUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup) => _manager.GetAuditLogsByIdUsingFilters(filterGroup);
        public IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup) => _manager.GetAuditLogsUsingFilters(filterGroup);
        public IEnumerable<AuditLog> GetLatestAuditLogs(int maxCount, int startIndex) => _manager.GetLatestAuditLogs(maxCount, startIndex);
        public IEnumerable<AuditLog> GetLatestAuditLogForDoor(int doorId, int maxCount, int startIndex) => _manager.GetLatestAuditLogForDoor(doorId, maxCount, startIndex);
        public IEnumerable<AuditLog> GetLatestAuditLogForUser(int userId, int maxCount, int startIndex) => _manager.GetLatestAuditLogForUser(userId, maxCount, startIndex);
        public void RequestExternalEventUpdate() => _manager.RequestExternalEventUpdate();
        public void LogRemoteDoorBatchEvent(EventCode code, RemoteDoorBatch remoteDoorBatch) => _manager.LogRemoteDoorBatchEvent(code, remoteDoorBatch);
        public AuditLog SaveAuditLog(AuditLog log) => _manager.SaveAuditLog(log);
        public AuditLog SaveCardAuditLog(AuditLog log) => _manager.SaveCardAuditLog(log);
        public IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile = null, byte[] sourceCryptoCredentialId = null) => _manager.SaveAuditLogCardFile(auditLogCardFile, sourceCryptoIdFile, sourceCryptoCredentialId);
        public void SaveLockAuditLogs(AuditModels.AuditBundle logs, Door sourceDoor) => _manager.SaveLockAuditLogs(logs, sourceDoor);
        public Task<Unit> SaveLockAuditLogsAsync(AuditModels.AuditBundle auditBundle, Door sourceDoor) => _manager.SaveLockAuditLogsAsync(auditBundle, sourceDoor);
    }
}

using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using AuditModels = Models.OfflineLock;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using System;
using Sytaro.Business.Managers;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ServiceModel;
using Sytaro.Core.Contracts;
using System.Reactive;
using System.Threading.Tasks;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Business.Services.WCF
{
    [Export(typeof(IAuditLogService))]
    [ServiceBehavior(
    InstanceContextMode = InstanceContextMode.PerCall,
    ConcurrencyMode = ConcurrencyMode.Multiple,
#if DEBUG
    IncludeExceptionDetailInFaults = true
#else
    IncludeExceptionDetailInFaults = false
#endif
    )]
    public class AuditLogService : IAuditLogService
    {
        AuditLogManager _auditLogManager = new AuditLogManager();

        #region CTOR
        public AuditLogService()
        {


        }
        #endregion

        #region IAUDITLOGSERVICE
        public void CreateEvent(EventCode code, int sourceEntityId, string sourceEntityName = "", string sourceDetails = "", string sourceNetworkAddressInformation = "")
        {
            _auditLogManager.CreateEvent(code, sourceEntityId, sourceEntityName, sourceDetails, sourceNetworkAddressInformation);
        }

        public IEnumerable<AuditLog> GetAllAuditLogs()
        {
            return _auditLogManager.GetAllAuditLogs();
        }
        public IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime)
        {
            return _auditLogManager.GetAuditLogs(startTime, endTime);
        }

        public IEnumerable<int> GetAuditLogsByIdUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, String> filterGroup)
        {
            return _auditLogManager.GetAuditLogsByIdUsingFilters(filterGroup);
        }

        public IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, String> filterGroup)
        {
            return _auditLogManager.GetAuditLogsUsingFilters(filterGroup);
        }
        public IEnumerable<AuditLog> GetLatestAuditLogForDoor(int doorId, int maxCount, int startIndex)
        {
            return _auditLogManager.GetLatestAuditLogForDoor(doorId, maxCount, startIndex);
        }

        public IEnumerable<AuditLog> GetLatestAuditLogForUser(int userId, int maxCount, int startIndex)
        {
            return _auditLogManager.GetLatestAuditLogForUser(userId, maxCount, startIndex);
        }

        public IEnumerable<AuditLog> GetLatestAuditLogs(int maxCount, int startIndex)
        {
            return _auditLogManager.GetLatestAuditLogs(maxCount, startIndex);
        }

        public void LogEvent(EventCode code, IIdentifiableEntity updatedEntity, IIdentifiableEntity originalEntity, string sourceNetworkAddressInformation = "")
        {
            _auditLogManager.LogEvent(code, updatedEntity, originalEntity, sourceNetworkAddressInformation);
        }
        public void LogEvent(EventCode code, IIdentifiableEntity entity, string sourceNetworkAddressInformation = "")
        {
            _auditLogManager.LogEvent(code, entity, sourceNetworkAddressInformation);
        }

        public void RequestExternalEventUpdate()
        {
            _auditLogManager.RequestExternalEventUpdate();
        }
        public void LogRemoteDoorBatchEvent(EventCode code, RemoteDoorBatch remoteDoorBatch)
        {
            _auditLogManager.LogRemoteDoorBatchEvent(code, remoteDoorBatch);
        }

        public AuditLog SaveAuditLog(AuditLog log)
        {
            return _auditLogManager.SaveAuditLog(log);
        }

        public AuditLog SaveCardAuditLog(AuditLog log)
        {
            return _auditLogManager.SaveCardAuditLog(log);
        }

        public IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile = null, byte[] sourceCryptoCredentialId = null)
        {
            return _auditLogManager.SaveAuditLogCardFile(auditLogCardFile, sourceCryptoIdFile, sourceCryptoCredentialId);
        }
        public void SaveLockAuditLogs(AuditModels.AuditBundle logs, Door sourceDoor)
        {
            _auditLogManager.SaveLockAuditLogs(logs, sourceDoor);
        }

        public Task<Unit> SaveLockAuditLogsAsync(AuditModels.AuditBundle auditBundle, Door sourceDoor)
        {
            return _auditLogManager.SaveLockAuditLogsAsync(auditBundle, sourceDoor);
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Reactive;
using System.Reflection;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Text;
using System.Threading.Tasks;
using LandeVex;
using LinqKit;
using LinqKit.Core;
using Newtonsoft.Json;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Logging;
using Sytaro.Core.Common;
using Sytaro.Core.Context;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using Audit = Models.Shared.Audit;
using AuditBundle = Models.OfflineLock.AuditBundle;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// The audit log: writes the events of the system (changes made by operators, remote door
    /// commands, start-up and failures) and the audits read from locks and cards, and searches
    /// them. A lock or card audit is identified by its hash (SHA-256 of the event, its time, door
    /// and credential), so the same audit read twice is stored once.
    /// </summary>
    [Export]
    public class AuditLogManager : ManagerBase
    {
        private const string LogsReadClaim = "http://sytaro.com/module/logs/read";

        /// <summary>
        /// While audits stored before the SHA-256 hash existed have not all got one, a duplicate is
        /// also looked for by the short hash.
        /// </summary>
        private static volatile bool _legacyHashFallback = true;

        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import(AllowDefault = true)] private ExternalInfoManager _externalInfoManager;

        public AuditLogManager()
        {
        }

        public AuditLogManager(IDataRepositoryFactory dataRepositoryFactory)
        {
            _dataRepositoryFactory = dataRepositoryFactory;
        }

        #region Writing events

        /// <summary>
        /// Logs an event of the entity: its id, name and organisation, and the operator making the
        /// change.
        /// </summary>
        public void LogEvent(EventCode code, IIdentifiableEntity entity, string sourceNetworkAddressInformation = "")
        {
            ExecuteFaultHandledOperation(() =>
            {
                var log = CreateEntityLog(code, entity, sourceNetworkAddressInformation);
                SaveAuditLog(log);
            });
        }

        /// <summary>
        /// Logs a change of the entity; the event data lists each changed value as it was and as it
        /// is.
        /// </summary>
        public void LogEvent(EventCode code, IIdentifiableEntity updatedEntity, IIdentifiableEntity originalEntity, string sourceNetworkAddressInformation = "")
        {
            ExecuteFaultHandledOperation(() =>
            {
                var log = CreateEntityLog(code, updatedEntity ?? originalEntity, sourceNetworkAddressInformation);
                if (updatedEntity != null && originalEntity != null)
                {
                    var changes = GetChanges(originalEntity, updatedEntity);
                    if (changes.Count > 0)
                        log.EventData = JsonConvert.SerializeObject(changes);
                }
                SaveAuditLog(log);
            });
        }

        public void CreateEvent(EventCode code, int sourceEntityId, string sourceEntityName = "", string sourceDetails = "", string sourceNetworkAddressInformation = "")
        {
            ExecuteFaultHandledOperation(() =>
            {
                var log = new AuditLog(code, DateTime.UtcNow, sourceEntityId, sourceEntityName)
                {
                    SourceDetails = JoinDetails(sourceDetails, sourceNetworkAddressInformation),
                    ModifiedByOperatorUserId = GetOperatorUserId()
                };
                SaveAuditLog(log);
            });
        }

        /// <summary>
        /// A remote command (unlock, toggle, lockdown ...) sent to the door.
        /// </summary>
        public void LogRemoteDoorEvent(EventCode code, Door door)
        {
            LogRemoteDoorEvent(null, code, door);
        }

        /// <summary>
        /// A remote command sent to the door; the source context (who or what asked for it) is
        /// kept in the details.
        /// </summary>
        public void LogRemoteDoorEvent(ISourceContext sourceContext, EventCode code, Door door)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var log = CreateEntityLog(code, door, "");
                if (sourceContext != null)
                {
                    log.SourceDetails = JoinDetails($"{sourceContext.ContextType}: {sourceContext.Name}", log.SourceDetails);
                }
                SaveAuditLog(log);
            });
        }

        /// <summary>
        /// A remote command sent to a batch of doors (such as a lockdown of all doors).
        /// </summary>
        public void LogRemoteDoorBatchEvent(EventCode code, RemoteDoorBatch remoteDoorBatch)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var log = new AuditLog(code, DateTime.UtcNow, 0, remoteDoorBatch?.TypeName ?? "")
                {
                    SourceDetails = remoteDoorBatch?.TypeName,
                    ModifiedByOperatorUserId = GetOperatorUserId()
                };
                SaveAuditLog(log);
            });
        }

        public void LogSystemStartup()
        {
            CreateEvent(EventCodes.SYSTEM_STARTUP, 0, "System", "The server started.");
        }

        public void LogSystemFailure(string context, Exception exception = null)
        {
            CreateEvent(EventCodes.SYSTEM_FAILURE, 0, "System", JoinDetails(context, exception?.Message));
        }

        /// <summary>
        /// Stores the log. A lock or card audit that is already stored (same hash) is not stored
        /// again; the stored one is returned.
        /// </summary>
        public AuditLog SaveAuditLog(AuditLog log)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                // A log is stored with its organisation's id as well as its guid (the master when
                // it has none); the seed otherwise moves every log without an id to the master.
                if (log.OrganizationId == null)
                {
                    var organizations = _removableDataRepositoryFactory.GetRepository<IOrganizationRepository>();
                    var organization = (log.OrganizationGuid == Guid.Empty ? null : organizations.GetOrganizationByGuid(log.OrganizationGuid)) ?? organizations.GetMasterOrganization();
                    log.OrganizationId = organization?.OrganizationId;
                    log.OrganizationGuid = organization?.OrganizationGuid ?? log.OrganizationGuid;
                }

                SetEventHash(log);

                if (log.EventSourceType == EventSourceType.LockAudit)
                {
                    var existing = FindDuplicate(log);
                    if (existing != null)
                    {
                        this.Log(new LogEntry(LoggingEventType.Debug, $"Audit already stored - hash:{log.EventHashString}"));
                        return existing;
                    }
                }

                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                return repository.Add(log);
            });
        }

        /// <summary>
        /// An audit the client read from a card.
        /// </summary>
        public AuditLog SaveCardAuditLog(AuditLog log)
        {
            return SaveAuditLog(log);
        }

        /// <summary>
        /// The audits of a card's audit file. Each audit names the door (lock) that wrote it; the
        /// credential is the given crypto credential id, else the one of the card's crypto id file.
        /// </summary>
        public IEnumerable<AuditLog> SaveAuditLogCardFile(byte[] auditLogCardFile, byte[] sourceCryptoIdFile = null, byte[] sourceCryptoCredentialId = null)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var saved = new List<AuditLog>();
                if (auditLogCardFile == null || auditLogCardFile.Length == 0)
                {
                    return saved;
                }

                var cryptoCredentialId = sourceCryptoCredentialId;
                if (cryptoCredentialId == null && sourceCryptoIdFile != null && sourceCryptoIdFile.Length > 0)
                {
                    cryptoCredentialId = ProtoBufCaster.StructToCryptoId(sourceCryptoIdFile).CredentialId.ToByteArray();
                }
                var credential = FindCredential(cryptoCredentialId);

                var doorRepository = _removableDataRepositoryFactory.GetRepository<IDoorRepository>();
                var audits = ProtoBufCaster.StructToAudits(auditLogCardFile);
                foreach (var audit in audits.Audits_)
                {
                    var doorNumber = ReadLittleEndian(audit.Id.ToByteArray());
                    var door = doorNumber > 0 && doorNumber <= int.MaxValue ? doorRepository.Get((int)doorNumber) : null;

                    var log = ConvertAudit(audit, door, credential, cryptoCredentialId);
                    if (door == null)
                    {
                        log.SourceDetails = JoinDetails(log.SourceDetails, $"Door number: {doorNumber}");
                    }
                    saved.Add(SaveAuditLog(log));
                }
                return saved;
            });
        }

        /// <summary>
        /// The audits a lock (door) reported; each names the credential used by its crypto id.
        /// </summary>
        public void SaveLockAuditLogs(AuditBundle logs, Door sourceDoor)
        {
            ExecuteFaultHandledOperation(() =>
            {
                foreach (var audit in logs.AuditLog)
                {
                    SaveAuditLog(ConvertLockAuditToAuditLog(audit, sourceDoor));
                }
            });
        }

        public Task<Unit> SaveLockAuditLogsAsync(AuditBundle auditBundle, Door sourceDoor)
        {
            return Task.Run(() =>
            {
                SaveLockAuditLogs(auditBundle, sourceDoor);
                return Unit.Default;
            });
        }

        /// <summary>
        /// The log of one lock audit of the door: the event (its group and detail give the lock
        /// audit event code), its time, and the credential found by the audit's crypto id.
        /// </summary>
        public AuditLog ConvertLockAuditToAuditLog(Audit lockAudit, Door door)
        {
            var cryptoCredentialId = lockAudit.Id.IsEmpty ? null : lockAudit.Id.ToByteArray();
            return ConvertAudit(lockAudit, door, FindCredential(cryptoCredentialId), cryptoCredentialId);
        }

        /// <summary>
        /// Asks the cloud for the events of the external (Switch Tech) locks now.
        /// </summary>
        public void RequestExternalEventUpdate()
        {
            ExecuteFaultHandledOperation(() =>
            {
                var externalInfoManager = _externalInfoManager ?? Core.Common.ObjectBase.Container?.GetExportedValueOrDefault<ExternalInfoManager>();
                externalInfoManager?.RequestExternalEventUpdate();
            });
        }

        /// <summary>
        /// Gives every stored log its hash, batchSize logs at a time, oldest first; once none is
        /// left without one, duplicates are looked for by the SHA-256 hash alone.
        /// </summary>
        public async Task InitializeEventHashBackfillAndLegacyFallbackAsync(int batchSize)
        {
            if (batchSize <= 0)
                batchSize = 800;

            var total = 0;
            while (true)
            {
                int done;
                using (var context = new CommonModelContext())
                {
                    var logs = await context.AuditLogs
                        .Where(x => x.EventHashString == null)
                        .OrderBy(x => x.AuditLogId)
                        .Take(batchSize)
                        .ToListAsync();

                    foreach (var log in logs)
                    {
                        SetEventHash(log);
                    }
                    await context.SaveChangesAsync();
                    done = logs.Count;
                }

                total += done;
                if (done < batchSize)
                    break;
            }

            _legacyHashFallback = false;
            this.Log(new LogEntry(LoggingEventType.Information, $"Audit hash backfill done: {total} logs given a hash."));
        }

        #endregion

        #region Reading

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetAllAuditLogs()
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                var orgGuids = GetReadableOrganizationGuids();
                var logs = repository.Get()
                    .Where(x => orgGuids.Length == 0 || orgGuids.Contains(x.OrganizationGuid))
                    .OrderByDescending(x => x.EventDateTime)
                    .ToList();
                return Complete(logs);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetAuditLogs(DateTime startTime, DateTime endTime)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                return Complete(repository.GetAuditLogs(GetReadableOrganizationGuids(), startTime, endTime).ToList());
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetLatestAuditLogs(int maxCount, int startIndex)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                return Complete(repository.GetAuditLogs(GetReadableOrganizationGuids(), maxCount, startIndex).ToList());
            });
        }

        /// <summary>
        /// maxCount logs from the given position in the log (in the order they were stored).
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetAuditLogsFromIndex(int maxCount, int startingDBIndex)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                return Complete(repository.GetAuditLogsFromIndex(GetReadableOrganizationGuids(), maxCount, startingDBIndex).ToList());
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetLatestAuditLogsFiltered(DateTime startTime, DateTime endTime, EventSourceType eventSourceType, int maxCount, int startIndex)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                using (var context = new CommonModelContext())
                {
                    return Complete(repository.GetAuditLogsFiltered(context, GetReadableOrganizationGuids(), startTime, endTime, eventSourceType, maxCount, startIndex).ToList());
                }
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetLatestAuditLogForDoor(int doorId, int maxCount, int startIndex)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                return Complete(repository.GetAuditLogsForDoor(doorId, maxCount, startIndex).ToList());
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetLatestAuditLogForUser(int userId, int maxCount, int startIndex)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAuditLogRepository>();
                return Complete(repository.GetAuditLogsForUser(userId, maxCount, startIndex).ToList());
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<AuditLog> GetAuditLogsUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
                Complete(QueryAuditLogsUsingFilters(filterGroup, query => query.OrderByDescending(x => x.EventDateTime).ToList())));
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "logs", Operation = "read")]
        public IEnumerable<int> GetAuditLogsByIdUsingFilters(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
                QueryAuditLogsUsingFilters(filterGroup, query => query.OrderByDescending(x => x.EventDateTime).Select(x => x.AuditLogId).ToList()));
        }

        #endregion

        #region Private methods

        private List<TResult> QueryAuditLogsUsingFilters<TResult>(AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> filterGroup, Func<IQueryable<AuditLog>, List<TResult>> select)
        {
            var orgGuids = GetReadableOrganizationGuids();
            // Decided here: LINQ to Entities cannot translate the array's Length.
            var anyOrganization = orgGuids.Length == 0;
            var where = AuditLogPropertyHelper.ParseFilter<AuditLog>(filterGroup);
            using (var context = new CommonModelContext())
            {
                var query = context.AuditLogs
                    .AsExpandable()
                    .Where(x => anyOrganization || orgGuids.Contains(x.OrganizationGuid))
                    .Where(where);
                return select(query);
            }
        }

        private List<AuditLog> Complete(List<AuditLog> logs)
        {
            logs.ApplyOrganizationName(_removableDataRepositoryFactory.GetRepository<IOrganizationRepository>());
            logs.ApplyDoorHasCameras();
            return logs;
        }

        private Guid[] GetReadableOrganizationGuids()
        {
            IEnumerable<Claim> claims = ClaimsPrincipal.Current?.Claims ?? Enumerable.Empty<Claim>();
            Claim orgClaim = claims.Where(x => x.Type == LogsReadClaim).FirstOrDefault();
            return ClaimHelper.GetOrganizationGuids(orgClaim).ToArray();
        }

        private static int? GetOperatorUserId()
        {
            var operatorUserId = ClaimsPrincipal.Current?.Identity?.PreferredUserId() ?? 0;
            return operatorUserId > 0 ? operatorUserId : (int?)null;
        }

        private AuditLog CreateEntityLog(EventCode code, IIdentifiableEntity entity, string sourceNetworkAddressInformation)
        {
            var log = new AuditLog(code, DateTime.UtcNow, entity?.EntityId ?? 0, entity?.EntityName ?? "")
            {
                SourceDetails = string.IsNullOrWhiteSpace(sourceNetworkAddressInformation) ? null : sourceNetworkAddressInformation,
                ModifiedByOperatorUserId = GetOperatorUserId()
            };

            if (entity != null)
            {
                if (entity.GetType().GetProperty("OrganizationGuid")?.GetValue(entity) is Guid organizationGuid)
                    log.OrganizationGuid = organizationGuid;
                if (entity.GetType().GetProperty("ShareWithChildrenOrgs")?.GetValue(entity) is bool shared)
                    log.EntityWasShared = shared;
                if (entity is Credential credential)
                {
                    log.SourceCredentialId = credential.CredentialId;
                    log.SourceCredentialUserId = credential.UserId;
                }
            }
            return log;
        }

        private AuditLog ConvertAudit(Audit audit, Door door, Credential credential, byte[] cryptoCredentialId)
        {
            var code = GetEventCode(audit);
            var eventDateTime = DateTimeOffset.FromUnixTimeSeconds(audit.DateTime?.UnixDateTime ?? 0).UtcDateTime;

            var log = new AuditLog(code, eventDateTime, door?.DoorId ?? 0, door?.Name ?? "", credential)
            {
                EventData = audit.EventDetails != 0 ? audit.EventDetails.ToString() : null
            };
            if (door != null)
            {
                log.OrganizationGuid = door.OrganizationGuid;
                log.EntityWasShared = door.ShareWithChildrenOrgs;
            }
            else
            {
                log.SourceEntityId = null;
            }

            if (credential != null)
            {
                var user = credential.User ?? _removableDataRepositoryFactory.GetRepository<IUserRepository>().Get(credential.UserId);
                if (user != null)
                    log.SourceUserDisplayName = $"{user.FirstName} {user.LastName}".Trim();
            }
            else if (cryptoCredentialId != null && cryptoCredentialId.Length > 0)
            {
                log.SourceDetails = $"Crypto credential id: {BitConverter.ToString(cryptoCredentialId).Replace("-", "")}";
            }
            return log;
        }

        /// <summary>
        /// The lock audit event code of the audit's group and detail; UNKNOWN_EVENT for one that
        /// has none.
        /// </summary>
        private static EventCode GetEventCode(Audit audit)
        {
            var union = audit.Event;
            if (union == null)
                return EventCodes.UNKNOWN_EVENT;

            int number;
            switch (union.Group)
            {
                case Models.Shared.EventUnion.Types.EventType.ValidAccess: number = (int)union.ValidAccess; break;
                case Models.Shared.EventUnion.Types.EventType.InvalidAccess: number = (int)union.InvalidAccess; break;
                case Models.Shared.EventUnion.Types.EventType.ContactPoint: number = (int)union.ContactPoint; break;
                case Models.Shared.EventUnion.Types.EventType.LockEvent: number = (int)union.LockEvent; break;
                case Models.Shared.EventUnion.Types.EventType.Communications: number = (int)union.Communications; break;
                case Models.Shared.EventUnion.Types.EventType.DoorAlert: number = (int)union.DoorAlert; break;
                default: return EventCodes.UNKNOWN_EVENT;
            }

            // The groups of the lock's event union and the lock audit event code types share their
            // values.
            var code = EventCodeHelper.EventCodeLookup(EventSourceType.LockAudit, (EventCodeType)(int)union.Group, number);
            return code.Equals(default(EventCode)) ? EventCodes.UNKNOWN_EVENT : code;
        }

        private Credential FindCredential(byte[] cryptoCredentialId)
        {
            if (cryptoCredentialId == null || cryptoCredentialId.Length == 0 || cryptoCredentialId.All(x => x == 0))
                return null;
            var repository = _removableDataRepositoryFactory.GetRepository<ICredentialRepository>();
            return repository.GetCredentialByCryptoCredentialId(cryptoCredentialId);
        }

        private AuditLog FindDuplicate(AuditLog log)
        {
            using (var context = new CommonModelContext())
            {
                var hash = log.EventHashString;
                var existing = context.AuditLogs.AsNoTracking().FirstOrDefault(x => x.EventHashString == hash);
                if (existing == null && _legacyHashFallback)
                {
                    var shortHash = log.EventHash;
                    existing = context.AuditLogs.AsNoTracking().FirstOrDefault(x => x.EventHashString == null && x.EventHash == shortHash);
                }
                return existing;
            }
        }

        /// <summary>
        /// EventHashString is the SHA-256 (hex) of the event code, its time (UTC, to the second),
        /// source, credential and details; EventHash is its first four bytes.
        /// </summary>
        private static void SetEventHash(AuditLog log)
        {
            var identity = string.Join("|",
                log.EventCodeId,
                log.EventDateTime.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss"),
                (int?)log.EventSourceType,
                log.SourceEntityId,
                log.SourceCredentialId,
                log.EventData,
                log.SourceDetails);

            using (var sha = SHA256.Create())
            {
                var digest = sha.ComputeHash(Encoding.UTF8.GetBytes(identity));
                log.EventHashString = BitConverter.ToString(digest).Replace("-", "");
                log.EventHash = BitConverter.ToInt32(digest, 0);
            }
        }

        private static Dictionary<string, object[]> GetChanges(IIdentifiableEntity original, IIdentifiableEntity updated)
        {
            var changes = new Dictionary<string, object[]>();
            if (original.GetType() != updated.GetType())
                return changes;

            foreach (var property in updated.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (!property.CanRead || property.GetIndexParameters().Length > 0
                    || !(type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(Guid)))
                    continue;

                var oldValue = property.GetValue(original);
                var newValue = property.GetValue(updated);
                if (!Equals(oldValue, newValue))
                    changes[property.Name] = new[] { oldValue, newValue };
            }
            return changes;
        }

        private static string JoinDetails(params string[] details)
        {
            var parts = details.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
            return parts.Length == 0 ? null : string.Join(" | ", parts);
        }

        private static ulong ReadLittleEndian(byte[] bytes)
        {
            ulong value = 0;
            for (int i = Math.Min(bytes.Length, 8) - 1; i >= 0; i--)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }

        #endregion
    }
}

using System;
using System.Linq;
using Google.Protobuf;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class AuditLogTests
    {
        private readonly ManagersFixture _fixture;

        public AuditLogTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        private static AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string> NameIs(string name)
        {
            return new AdvancedFilterGroup<AuditLogSearchableProperties, UsingRule, string>
            {
                LogicalOperator = LogicalOperatorType.And,
                Filters = new[]
                {
                    new AdvancedFilter<AuditLogSearchableProperties, UsingRule, string>
                    {
                        SearchProperty = AuditLogSearchableProperties.SourceEntityName,
                        SelectedRule = UsingRule.Equal,
                        SearchValue = name
                    }
                }
            };
        }

        [Fact]
        public void AddingAndChangingADoor_IsLogged_AndFoundBySearch()
        {
            var doorManager = new DoorManager();
            var door = doorManager.UpdateDoor(_fixture.NewDoor("Audited door"));
            door = doorManager.GetDoor(door.DoorId);
            door.Notes = "Checked by the night guard";
            doorManager.UpdateDoor(door);

            var auditLog = new AuditLogManager();
            var logs = auditLog.GetAuditLogsUsingFilters(NameIs("Audited door")).ToList();

            Assert.Contains(logs, x => x.EventCodeType == EventCodeType.ITEM_CREATED && x.SourceEntityId == door.DoorId);
            Assert.Contains(logs, x => x.EventCodeType == EventCodeType.ITEM_UPDATED && x.SourceEntityId == door.DoorId);
            Assert.All(logs, x => Assert.Equal(_fixture.MasterOrganization.OrganizationGuid, x.OrganizationGuid));
            Assert.Equal(logs.Select(x => x.AuditLogId).OrderBy(x => x),
                auditLog.GetAuditLogsByIdUsingFilters(NameIs("Audited door")).OrderBy(x => x));
            Assert.Contains(auditLog.GetLatestAuditLogForDoor(door.DoorId, 10, 0), x => x.EventCodeType == EventCodeType.ITEM_UPDATED);
            Assert.Empty(auditLog.GetAuditLogsUsingFilters(NameIs("No such door")));
        }

        [Fact]
        public void ALockAuditReadTwice_IsStoredOnce()
        {
            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Offline store room"));
            var bundle = new Models.OfflineLock.AuditBundle();
            bundle.AuditLog.Add(new Models.Shared.Audit
            {
                DateTime = new Models.Shared.DateTime { UnixDateTime = (uint)DateTimeOffset.UtcNow.AddMinutes(-5).ToUnixTimeSeconds() },
                Id = ByteString.CopyFrom(0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x00, 0x12, 0x34),
                Event = new Models.Shared.EventUnion { Group = Models.Shared.EventUnion.Types.EventType.ValidAccess, ValidAccess = Models.Shared.ValidAccess.Entry }
            });

            var auditLog = new AuditLogManager();
            auditLog.SaveLockAuditLogs(bundle, door);
            auditLog.SaveLockAuditLogs(bundle, door);

            var logs = auditLog.GetAuditLogsUsingFilters(NameIs("Offline store room"))
                .Where(x => x.EventSourceType == EventSourceType.LockAudit).ToList();
            var log = Assert.Single(logs);
            Assert.Equal(EventCodeType.VALID_ACCESS, log.EventCodeType);
            Assert.Equal(door.DoorId, log.SourceEntityId);
            Assert.False(string.IsNullOrEmpty(log.EventHashString));
        }
    }
}

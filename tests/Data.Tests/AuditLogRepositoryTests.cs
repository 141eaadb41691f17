using System;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using Xunit;

namespace Sytaro.Data.Tests
{
    [Collection("Database")]
    public class AuditLogRepositoryTests
    {
        private readonly DatabaseFixture _database;

        public AuditLogRepositoryTests(DatabaseFixture database)
        {
            _database = database;
        }

        private AuditLog Log(int minute, Guid organization, EventSourceType source, int doorId)
        {
            return _database.DataRepositories.GetRepository<IAuditLogRepository>().Add(new AuditLog
            {
                EventDateTime = new DateTime(2030, 5, 1, 8, minute, 0),
                EventSourceType = source,
                EventCodeType = EventCodeType.VALID_ACCESS,
                SourceEntityId = doorId,
                EventHash = 7000 + minute,
                OrganizationId = _database.MasterOrganization.OrganizationId,
                OrganizationGuid = organization
            });
        }

        [Fact]
        public void AuditLogsArePagedNewestFirstWithinTheirOrganisations()
        {
            var auditLogs = _database.DataRepositories.GetRepository<IAuditLogRepository>();
            var organization = Guid.NewGuid();
            for (int minute = 0; minute < 5; minute++)
            {
                Log(minute, organization, EventSourceType.Door, 1);
            }

            Log(30, Guid.NewGuid(), EventSourceType.Door, 1);

            var firstPage = auditLogs.GetAuditLogs(new[] { organization }, 2).ToList();
            var secondPage = auditLogs.GetAuditLogs(new[] { organization }, 2, 2).ToList();

            Assert.Equal(new[] { 4, 3 }, firstPage.Select(x => x.EventDateTime.Minute));
            Assert.Equal(new[] { 2, 1 }, secondPage.Select(x => x.EventDateTime.Minute));
            Assert.Equal(7003, auditLogs.GetAuditLogByAuditHashCode(7003).EventHash);
        }

        [Fact]
        public void AuditLogsAreFilteredBySourceTimeAndDoor()
        {
            var auditLogs = _database.DataRepositories.GetRepository<IAuditLogRepository>();
            var organization = Guid.NewGuid();
            Log(40, organization, EventSourceType.Door, 901);
            Log(41, organization, EventSourceType.User, 901);
            Log(42, organization, EventSourceType.Door, 902);
            Log(55, organization, EventSourceType.Door, 901);

            var filtered = auditLogs.GetAuditLogsFiltered(new[] { organization }, new DateTime(2030, 5, 1, 8, 40, 0), new DateTime(2030, 5, 1, 8, 50, 0), EventSourceType.Door);
            Assert.Equal(new[] { 42, 40 }, filtered.Select(x => x.EventDateTime.Minute).OrderByDescending(m => m));

            var forDoor = auditLogs.GetAuditLogsForDoor(901, 10);
            Assert.Equal(new[] { 55, 40 }, forDoor.Select(x => x.EventDateTime.Minute));
        }

        [Fact]
        public void AuditLogBufferGetsItsKeyFromTheDatabase()
        {
            var buffers = _database.DataRepositories.GetRepository<IAuditLogBufferRepository>();

            var buffer = buffers.Add(new AuditLogBuffer { DoorId = 5, BundleNumber = 1, BundleCount = 2, AuditBundle = new byte[] { 1, 2, 3 } });
            Assert.NotEqual(Guid.Empty, buffer.AuditLogBufferGuid);
            Assert.Equal(new byte[] { 1, 2, 3 }, buffers.Get(buffer.AuditLogBufferGuid).AuditBundle);

            buffers.Delete(buffer.AuditLogBufferGuid);
            Assert.Null(buffers.Get(buffer.AuditLogBufferGuid));
        }
    }
}

using System;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class AuditLogTests
    {
        private readonly WebApiFixture _fixture;

        public AuditLogTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ADoorMadeThroughTheApiIsInTheDoorAuditLogsWithItsExternalId()
        {
            var start = DateTime.UtcNow.AddMinutes(-1).ToString("s");
            var doorId = (int)_fixture.Post("api/door/createdoor", new { ExternalId = "door-8001", Name = "Loading bay" })["DoorId"];
            var end = DateTime.UtcNow.AddMinutes(1).ToString("s");

            var logs = _fixture.Get($"api/auditlog/getauditlogsfiltered?startDateUTC={start}&endDateUTC={end}&eventSourceType=Door");

            var log = Assert.Single(logs, x => (int)x["SourceEntityId"] == doorId);
            Assert.Equal("Door", (string)log["EventSourceType"]);
            Assert.Equal("door-8001", (string)log["SourceEntityExternalId"]);
            Assert.Contains(_fixture.Get("api/auditlog/getlatestauditlogs?maxCount=50&pageNumber=0"), x => (int)x["AuditLogId"] == (int)log["AuditLogId"]);
        }
    }
}

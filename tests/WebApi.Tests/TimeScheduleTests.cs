using System.Linq;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class TimeScheduleTests
    {
        private readonly WebApiFixture _fixture;

        public TimeScheduleTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ATimeScheduleIsCreatedWithItsIntervalsUpdatedAndRemoved()
        {
            var created = _fixture.Post("api/timeschedule/createtimeschedule", new
            {
                ExternalId = "schedule-5001",
                Name = "Office hours",
                TimeIntervals = new[] { new { ExternalId = "interval-5001", StartTimeMinutes = 480, Duration = 600, Monday = true, Friday = true } }
            });
            var scheduleId = (int)created["TimeScheduleId"];

            _fixture.Put("api/timeschedule/updatetimeschedulebyexternalid/schedule-5001", new
            {
                ExternalId = "schedule-5001",
                Name = "Long office hours",
                TimeIntervals = new[] { new { ExternalId = "interval-5001", StartTimeMinutes = 420, Duration = 720, Monday = true, Friday = true } }
            });

            var read = _fixture.Get($"api/timeschedule/gettimeschedule/{scheduleId}");
            Assert.Equal("Long office hours", (string)read["Name"]);
            var interval = Assert.Single(read["TimeIntervals"]);
            Assert.Equal(420, (int)interval["StartTimeMinutes"]);
            Assert.Equal(720, (int)interval["Duration"]);

            _fixture.Delete("api/timeschedule/removetimeschedulebyexternalid/schedule-5001");

            Assert.DoesNotContain(_fixture.Get("api/timeschedule/gettimeschedules"), x => (int)x["TimeScheduleId"] == scheduleId);
        }

        [Fact]
        public void AnIntervalWithoutAnExternalIdIsAddedBesideTheStoredOne()
        {
            var scheduleId = (int)_fixture.Post("api/timeschedule/createtimeschedule", new { ExternalId = "schedule-5101", Name = "Early shift", TimeIntervals = new[] { new { StartTimeMinutes = 360, Duration = 240, Monday = true } } })["TimeScheduleId"];

            _fixture.Put($"api/timeschedule/updatetimeschedule/{scheduleId}", new { TimeScheduleId = scheduleId, TimeIntervals = new[] { new { StartTimeMinutes = 720, Duration = 240, Tuesday = true } } });

            Assert.Equal(2, _fixture.Get($"api/timeschedule/gettimeschedule/{scheduleId}")["TimeIntervals"].Count());
        }
    }
}

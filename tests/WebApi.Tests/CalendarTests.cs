using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class CalendarTests
    {
        private readonly WebApiFixture _fixture;

        public CalendarTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ACalendarGetsAnEventAndIsRemovedByItsExternalId()
        {
            var created = _fixture.Post("api/calendar/createcalendar", new { ExternalId = "calendar-6001", Name = "Holidays" });
            var calendarId = (int)created["CalendarId"];

            var withEvent = _fixture.Post("api/calendar/addcalendareventbyexternalid?externalId=calendar-6001",
                new { Name = "New year", StartDateTime = "2031-01-01T00:00:00", AllDay = true });
            var calendarEvent = Assert.Single(withEvent["CalendarEvents"]);
            Assert.Equal("New year", (string)calendarEvent["Name"]);

            Assert.Contains(_fixture.Get("api/calendar/getcalendars"), x => (int)x["CalendarId"] == calendarId);

            _fixture.Delete("api/calendar/removecalendarexternalid/calendar-6001");

            Assert.DoesNotContain(_fixture.Get("api/calendar/getcalendars"), x => (int)x["CalendarId"] == calendarId);
        }
    }
}

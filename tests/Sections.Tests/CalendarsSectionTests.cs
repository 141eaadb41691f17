using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Repositories.Interfaces;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The calendars section: its list shows the server's calendars, the calendar dialog creates a
    /// named calendar, and the selected one is removed.
    /// </summary>
    [Collection("Sections")]
    public class CalendarsSectionTests
    {
        private readonly SectionsFixture _fixture;

        public CalendarsSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_CreatesAndRemovesACalendar()
        {
            var dialogs = new AnsweringDialogManager();
            var list = new ManageCalendarsViewModel(_fixture.Shell, dialogManager: dialogs);

            await list.LoadCalendars.Execute();
            var serverCalendars = ServerCalendars();
            Assert.NotEmpty(serverCalendars);
            await Eventually.True(() => serverCalendars.All(s => list.Calendars.Any(x => x.CalendarId == s.CalendarId)), "the server's calendars are listed");

            dialogs.Answer = dialog =>
            {
                var editor = Assert.IsType<CalendarDialogViewModel>(dialog);
                editor.CurrentCalendar.Name = "Public holidays";
                editor.OkCommand.Execute().Subscribe();
            };
            var created = await list.SetCalendar.Execute(null);
            Assert.Contains(ServerCalendars(), x => x.CalendarId == created.CalendarId && x.Name == "Public holidays");
            await Eventually.True(() => list.Calendars.Any(x => x.CalendarId == created.CalendarId), "the new calendar is listed");
            await Eventually.True(() => list.SelectedCalendar?.CalendarId == created.CalendarId, "the new calendar is selected");

            await list.RemoveCalendar.Execute();
            Assert.DoesNotContain(ServerCalendars(), x => x.CalendarId == created.CalendarId);
            await Eventually.True(() => list.Calendars.All(x => x.CalendarId != created.CalendarId), "the removed calendar leaves the list");
        }

        [Fact]
        public async Task Dialog_SavesNoCalendarWithoutAName()
        {
            var dialog = new CalendarDialogViewModel(_fixture.Shell, new Sytaro.Client.Entities.Calendar { Name = " ", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });

            Assert.False(await dialog.OkCommand.CanExecute.FirstAsync());
        }

        [Fact]
        public async Task Month_ShowsAnEventOnEachDayUntilItEndsInTheNextMonth()
        {
            var calendarEvent = new Sytaro.Client.Entities.CalendarEvent { StartDateTime = new DateTime(2025, 1, 30), EndDateTime = new DateTime(2025, 2, 2, 23, 59, 0) };
            var month = new CalendarMonthViewModel(null, NodaTime.CalendarSystem.Iso, 1, 2025, 1, new[] { calendarEvent });

            await month.LoadMonth.Execute();

            var lastDay = month.Days.Single(x => x.Day == 31);
            Assert.True(lastDay.HasEvent);
            Assert.True(lastDay.EventExtendsIntoBoth);
        }

        private static Sytaro.Business.Entities.Calendar[] ServerCalendars()
        {
            // The stored calendars: the service's list is filtered by the caller's organizations.
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IRemovableDataRepositoryFactory>().GetRepository<ICalendarRepository>().Get().ToArray());
        }
    }
}

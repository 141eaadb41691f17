using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Repositories.Interfaces;
using Xunit;

namespace Sections.Tests
{
    /// <summary>
    /// The time schedules section: its list shows the server's schedules, a named schedule is
    /// created, the schedule dialog saves it, and removing one asks first.
    /// </summary>
    [Collection("Sections")]
    public class TimeSchedulesSectionTests
    {
        private readonly SectionsFixture _fixture;

        public TimeSchedulesSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task List_CreatesEditsAndRemovesASchedule()
        {
            var dialogs = new AnsweringDialogManager();
            var list = new ManageTimeSchedulesViewModel(_fixture.Shell, dialogManager: dialogs);
            var answer = false;
            list.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));

            await list.ReloadTimeSchedules.Execute();
            var serverSchedules = ServerSchedules();
            Assert.NotEmpty(serverSchedules);
            await Eventually.True(() => serverSchedules.All(s => list.TimeSchedules.Any(x => x.TimeSchedule.TimeScheduleId == s.TimeScheduleId)), "the server's schedules are listed");

            list.NewTimeScheduleName = "Night shift";
            var created = await list.CreateNewTimeSchedule.Execute();
            Assert.Contains(ServerSchedules(), x => x.TimeScheduleId == created.TimeScheduleId && x.Name == "Night shift");
            await Eventually.True(() => list.TimeSchedules.Any(x => x.TimeSchedule.TimeScheduleId == created.TimeScheduleId), "the new schedule is listed");
            Assert.Null(list.NewTimeScheduleName);

            var row = list.TimeSchedules.Single(x => x.TimeSchedule.TimeScheduleId == created.TimeScheduleId);
            dialogs.Answer = dialog =>
            {
                var editor = Assert.IsType<EditTimeScheduleDialogViewModel>(dialog);
                editor.CurrentTimeSchedule.Name = "Night shift (weekdays)";
                editor.OkCommand.Execute().Subscribe();
            };
            await row.EditTimeSchedule.Execute();
            await Eventually.True(() => ServerSchedules().Any(x => x.TimeScheduleId == created.TimeScheduleId && x.Name == "Night shift (weekdays)"), "the dialog saved the schedule");

            Assert.Equal(string.Empty, await list.RemoveTimeSchedule.Execute(row));
            Assert.Contains(ServerSchedules(), x => x.TimeScheduleId == created.TimeScheduleId);

            answer = true;
            Assert.Equal("Night shift (weekdays)", await list.RemoveTimeSchedule.Execute(row));
            Assert.DoesNotContain(ServerSchedules(), x => x.TimeScheduleId == created.TimeScheduleId);
            await Eventually.True(() => list.TimeSchedules.All(x => x.TimeSchedule.TimeScheduleId != created.TimeScheduleId), "the removed schedule leaves the list");
        }

        [Fact]
        public async Task List_CreatesNoScheduleWithoutAName()
        {
            var list = new ManageTimeSchedulesViewModel(_fixture.Shell);

            list.NewTimeScheduleName = "  ";

            Assert.False(await list.CreateNewTimeSchedule.CanExecute.FirstAsync());
        }

        [Fact]
        public void Interval_KeepsAnOffGridTimeWhenTheStepArrives()
        {
            var interval = new Sytaro.Client.Entities.TimeInterval { TimeIntervalId = 1, TimeScheduleId = 1, StartTimeMinutes = 487, Duration = 53 };
            var minutes = new Subject<int>();
            new TimeIntervalViewModel(interval, true, null, minutes);

            minutes.OnNext(15);

            Assert.Equal(487, interval.StartTimeMinutes);
            Assert.Equal(53, interval.Duration);
        }

        private static Sytaro.Business.Entities.TimeSchedule[] ServerSchedules()
        {
            // The stored schedules: the service's list is filtered by the caller's organizations.
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IRemovableDataRepositoryFactory>().GetRepository<ITimeScheduleRepository>().Get().ToArray());
        }
    }
}

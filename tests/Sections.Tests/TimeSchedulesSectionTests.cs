using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Splat;
using Sytaro.Core.Contracts;
using Sytaro.LandeLin.Providers;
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

        [Fact]
        public async Task ScheduleDialog_LeavesTheIntervalCacheWhenItCloses()
        {
            var provider = Locator.Current.GetService<ITimeScheduleProvider>();
            var organizations = Locator.Current.GetService<IOrganizationProvider>();
            var schedule = await provider.UpdateTimeScheduleAsync(new Sytaro.Client.Entities.TimeSchedule { Name = "Closed dialog", OrganizationGuid = organizations.GetOperatorsDefaultOrganizationGuid() });
            await provider.UpdateTimeIntervalAsync(new Sytaro.Client.Entities.TimeInterval { TimeScheduleId = schedule.TimeScheduleId, StartTimeMinutes = 480, Duration = 60 });
            var dialog = new EditTimeScheduleDialogViewModel(_fixture.Shell, schedule, provider, organizations, true);
            await Eventually.True(() => dialog.TimeIntervalVMs.Count == 1, "the dialog shows the schedule's interval");

            await dialog.CancelCommand.Execute();
            var shown = dialog.TimeIntervalVMs.ToList();
            await provider.SoftAddNewTimeIntervalAsync(schedule.TimeScheduleId);
            try
            {
                // A dialog opened now shows the added interval: the cache has passed it on.
                var reopened = new EditTimeScheduleDialogViewModel(_fixture.Shell, schedule, provider, organizations, true);
                await Eventually.True(() => reopened.TimeIntervalVMs.Count == 2 && reopened.TimeIntervalVMs.All(x => x.IntervalCount == 2), "a new dialog shows the added interval");

                Assert.Equal(shown, dialog.TimeIntervalVMs);
                Assert.Equal(1, dialog.IntervalCount);
                Assert.All(shown, x => Assert.Equal(1, x.IntervalCount));
            }
            finally
            {
                await provider.ClearSoftAddedTimeIntervalsAsync();
            }
        }

        private static Sytaro.Business.Entities.TimeSchedule[] ServerSchedules()
        {
            // The stored schedules: the service's list is filtered by the caller's organizations.
            return SectionsFixture.AsServer(() => SectionsFixture.Server<IRemovableDataRepositoryFactory>().GetRepository<ITimeScheduleRepository>().Get().ToArray());
        }
    }
}

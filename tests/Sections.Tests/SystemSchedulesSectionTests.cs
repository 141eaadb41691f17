using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.ViewModels;
using Xunit;
using ServerSystemSchedule = Sytaro.Business.Entities.SystemSchedule;

namespace Sections.Tests
{
    /// <summary>
    /// The system schedules section: its audit pull tab shows the server's schedules, the schedule
    /// dialog saves one, removing one asks first, and without the licence no schedule is added.
    /// </summary>
    [Collection("Sections")]
    public class SystemSchedulesSectionTests
    {
        private readonly SectionsFixture _fixture;

        public SystemSchedulesSectionTests(SectionsFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task AuditPullTab_EditsAndRemovesASchedule()
        {
            var schedule = SectionsFixture.AsServer(() => SectionsFixture.Server<ISystemScheduleService>().UpdateSystemSchedule(new ServerSystemSchedule
            {
                SystemScheduleName = "Nightly pull",
                SystemScheduleType = SystemScheduleType.AuditPullScheduleFilter,
                CronExpression = "0 0 2 ? * * *",
                Enabled = true
            }));
            var tab = Assert.IsType<EditAuditLogPullSchedulesViewModel>(new ManageSystemSchedulesViewModel(_fixture.Shell).SelectedItem);
            var answer = false;
            tab.ConfirmRemove.RegisterHandler(interaction => interaction.SetOutput(answer));
            await Eventually.True(() => tab.AuditPullSystemSchedules.Any(x => x.SystemSchedule.SystemScheduleId == schedule.SystemScheduleId), "the server's schedule is listed");
            var row = tab.AuditPullSystemSchedules.Single(x => x.SystemSchedule.SystemScheduleId == schedule.SystemScheduleId).SystemSchedule;

            _fixture.Dialogs.Answer = dialog =>
            {
                var editor = Assert.IsType<AuditPullSystemScheduleDialogViewModel>(dialog);
                editor.SystemSchedule.SystemScheduleName = "Nightly pull (all doors)";
                editor.AffirmativeCommand.Execute().Subscribe();
            };
            await tab.EditSystemScheduleCommand.Execute(row);
            Assert.Equal("Nightly pull (all doors)", ServerSchedules().Single(x => x.SystemScheduleId == schedule.SystemScheduleId).SystemScheduleName);

            await tab.RemoveSystemScheduleCommand.Execute(row);
            Assert.Contains(ServerSchedules(), x => x.SystemScheduleId == schedule.SystemScheduleId);

            answer = true;
            await tab.RemoveSystemScheduleCommand.Execute(row);
            Assert.DoesNotContain(ServerSchedules(), x => x.SystemScheduleId == schedule.SystemScheduleId);
            await Eventually.True(() => tab.AuditPullSystemSchedules.All(x => x.SystemSchedule.SystemScheduleId != schedule.SystemScheduleId), "the removed schedule leaves the list");
        }

        [Fact]
        public async Task AuditPullTab_AddsNoScheduleWithoutTheLicence()
        {
            var tab = Assert.IsType<EditAuditLogPullSchedulesViewModel>(new ManageSystemSchedulesViewModel(_fixture.Shell).SelectedItem);
            var before = ServerSchedules().Length;
            object shown = null;
            _fixture.Dialogs.Answer = dialog =>
            {
                shown = dialog;
                Assert.IsType<LicenseMessageDialogViewModel>(dialog).CancelCommand.Execute().Subscribe();
            };

            Assert.Null(await tab.NewSystemScheduleCommand.Execute());

            Assert.NotNull(shown);
            Assert.Equal(before, ServerSchedules().Length);
        }

        [Fact]
        public void CronGenerator_LeavesOutAnUntickedDay()
        {
            var generator = new SystemScheduleCronGeneratorViewModel("0 0 2 ? * * *", true);

            generator.Sun = false;

            Assert.Equal("0 0 2 ? * MON,TUE,WED,THU,FRI,SAT *", generator.GeneratedCronExpression);
        }

        [Fact]
        public void CronGenerator_OpensAScheduleWithAWildcardTime()
        {
            // Every hour on the hour, and every quarter hour on Mondays, as written outside the generator.
            var generator = new SystemScheduleCronGeneratorViewModel("0 0 * ? * * *", true);
            Assert.True(generator.EveryDay);

            generator.InputCronExpression = "0 */15 * ? * MON *";

            Assert.True(generator.Mon);
            Assert.False(generator.Tue);
        }

        private static ServerSystemSchedule[] ServerSchedules()
        {
            return SectionsFixture.AsServer(() => SectionsFixture.Server<ISystemScheduleService>().GetAllSystemSchedules().ToArray());
        }
    }
}

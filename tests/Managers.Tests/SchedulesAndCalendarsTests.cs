using System;
using System.Collections.Generic;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Xunit;

namespace Managers.Tests
{
    [Collection("Managers")]
    public class SchedulesAndCalendarsTests
    {
        private readonly ManagersFixture _fixture;

        public SchedulesAndCalendarsTests(ManagersFixture fixture)
        {
            _fixture = fixture;
            ManagersFixture.UseLocalPrincipal();
        }

        [Fact]
        public void ATimeScheduleKeepsItsIntervals_AndIsFoundBySearch()
        {
            var schedules = new TimeScheduleManager();
            var before = schedules.GetLastTimeScheduleUpdateTimestamp();
            var schedule = schedules.UpdateTimeSchedule(new TimeSchedule
            {
                Name = "Office hours",
                TimeIntervals = new List<TimeInterval>
                {
                    new TimeInterval { StartTimeMinutes = 8 * 60, Duration = 9 * 60, Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true }
                }
            });

            var read = schedules.GetTimeSchedule(schedule.TimeScheduleId);
            var interval = Assert.Single(read.TimeIntervals);
            Assert.Equal(480, interval.StartTimeMinutes);
            Assert.Equal(540, interval.Duration);
            Assert.True(interval.Friday);
            Assert.False(interval.Saturday);
            Assert.Equal(_fixture.MasterOrganization.OrganizationGuid, read.OrganizationGuid);
            Assert.True(schedules.GetLastTimeScheduleUpdateTimestamp() >= before);
            Assert.Contains(schedules.GetAllTimeSchedulesSearch(new List<Guid> { _fixture.MasterOrganization.OrganizationGuid }, "Office"),
                x => x.TimeScheduleId == schedule.TimeScheduleId);

            schedules.RemoveTimeSchedule(schedule.TimeScheduleId);

            Assert.DoesNotContain(schedules.GetTimeSchedules(false), x => x.TimeScheduleId == schedule.TimeScheduleId);
            var masterOnly = new List<Guid> { _fixture.MasterOrganization.OrganizationGuid };
            Assert.DoesNotContain(schedules.GetAllTimeSchedulesSearch(masterOnly, "Office"), x => x.TimeScheduleId == schedule.TimeScheduleId);
            Assert.Contains(schedules.GetAllTimeSchedulesSearch(masterOnly, "Office", includeDeleted: true), x => x.TimeScheduleId == schedule.TimeScheduleId);
        }

        [Fact]
        public void AnOperatorWhoMayReadSchedules_IsOfferedTheSchedulesOfItsOrganisation()
        {
            var schedule = new TimeScheduleManager().UpdateTimeSchedule(new TimeSchedule { Name = "Night shift" });
            try
            {
                _fixture.UseOperatorPrincipal(new[] { "timeschedules" }, "read");
                Assert.Contains(new TimeScheduleManager().GetAvailableTimeSchedules(), x => x.TimeScheduleId == schedule.TimeScheduleId);
            }
            finally
            {
                ManagersFixture.UseLocalPrincipal();
            }
        }

        [Fact]
        public void ACalendarKeepsItsHolidays()
        {
            var calendars = new CalendarManager();
            var calendar = calendars.UpdateCalendar(new Calendar
            {
                Name = "Plant holidays",
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
            });
            var christmas = calendars.UpdateCalendarEvent(new CalendarEvent
            {
                CalendarId = calendar.CalendarId,
                Name = "Christmas",
                StartDateTime = new DateTime(2030, 12, 25, 0, 0, 0, DateTimeKind.Utc),
                EndDateTime = new DateTime(2030, 12, 26, 0, 0, 0, DateTimeKind.Utc),
                AllDay = true
            });
            calendars.UpdateCalendarEvent(new CalendarEvent
            {
                CalendarId = calendar.CalendarId,
                Name = "New year",
                StartDateTime = new DateTime(2031, 1, 1, 0, 0, 0, DateTimeKind.Utc),
                EndDateTime = new DateTime(2031, 1, 2, 0, 0, 0, DateTimeKind.Utc),
                AllDay = true
            });

            var withEvents = calendars.GetCalendarWithEvents(calendar.CalendarId);
            Assert.Equal(new[] { "Christmas", "New year" }, withEvents.CalendarEvents.Select(x => x.Name).OrderBy(x => x));
            Assert.Contains(calendars.GetCalendarsAsKeyValuePair(), x => x.Key == calendar.CalendarId);

            calendars.DeleteCalendarEventById(christmas.CalendarEventId);

            Assert.Equal(new[] { "New year" }, calendars.GetCalendarEvents(calendar.CalendarId).Select(x => x.Name));
        }

        [Fact]
        public void AnAuditPullSchedule_KeepsItsFilters_AndTheJobSchedulerReadsIt()
        {
            var door = new DoorManager().UpdateDoor(_fixture.NewDoor("Pulled door"));
            var systemSchedules = new SystemScheduleManager();
            var schedule = systemSchedules.UpdateSystemSchedule(new SystemSchedule
            {
                SystemScheduleName = "Nightly audit pull",
                SystemScheduleType = SystemScheduleType.AuditPullScheduleFilter,
                CronExpression = "0 0 2 * * ?",
                Enabled = true
            });
            systemSchedules.SaveAuditPullScheduleFilter(new AuditPullScheduleFilter
            {
                SystemScheduleId = schedule.SystemScheduleId,
                SelectedItemId = door.DoorId,
                SelectedItemName = door.Name,
                AuditPullItemType = AuditPullItemType.Door,
                CheckAccessDeniedAudit = true
            });

            Assert.Contains(systemSchedules.GetSystemSchedulesByScheduleType(SystemScheduleType.AuditPullScheduleFilter), x => x.SystemScheduleId == schedule.SystemScheduleId);
            var filter = Assert.Single(systemSchedules.GetAuditPullScheduleFilters(schedule.SystemScheduleId));
            Assert.Equal(door.DoorId, filter.SelectedItemId);
            Assert.True(filter.CheckAccessDeniedAudit);

            var jobScheduler = ObjectBase.Container.GetExportedValue<JobSchedulerService>();
            Assert.Equal("0 0 2 * * ?", jobScheduler.GetSchedule(schedule.SystemScheduleId).CronExpression);

            Assert.True(systemSchedules.RemoveSystemSchedule(schedule.SystemScheduleId));
            Assert.DoesNotContain(systemSchedules.GetAllSystemSchedules(), x => x.SystemScheduleId == schedule.SystemScheduleId);
        }
    }
}

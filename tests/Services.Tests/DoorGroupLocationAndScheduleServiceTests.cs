using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Security;
using Xunit;

namespace Services.Tests
{
    [Collection("Services")]
    public class DoorGroupLocationAndScheduleServiceTests
    {
        private readonly ServicesFixture _fixture;

        public DoorGroupLocationAndScheduleServiceTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void DoorGroupService_AddsAndReadsAGroupForADoorManager_AndRefusesAUserManager()
        {
            var client = _fixture.Client<IDoorGroupService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleManage);
            var added = client.UpdateDoorGroup(new DoorGroup { DoorGroupName = "Loading bays", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            Assert.Equal("Loading bays", client.GetDoorGroup(added.DoorGroupId).DoorGroupName);

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            ServiceAssert.Refused(() => client.GetDoorGroup(added.DoorGroupId), "doorgroups/read");
        }

        [Fact]
        public void LocationService_AddsAndListsALocationForADoorManager_AndRefusesAUserManager()
        {
            var client = _fixture.Client<ILocationService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleManage);
            var added = client.UpdateLocation(new Location { LocationName = "North campus", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid });
            Assert.Contains(added.LocationId, client.GetLocations().Select(x => x.LocationId));

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            ServiceAssert.Refused(() => client.GetLocations(), "doors/read");
        }

        [Fact]
        public void SystemScheduleService_SavesAScheduleWithItsFilter_AndRefusesADoorManager()
        {
            var client = _fixture.Client<ISystemScheduleService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.SettingsManagementModuleManage);
            var schedule = client.UpdateSystemSchedule(new SystemSchedule
            {
                SystemScheduleName = "Nightly audit pull",
                SystemScheduleType = SystemScheduleType.AuditPullScheduleFilter,
                CronExpression = "0 0 2 * * ?",
                Enabled = true
            });
            client.SaveAuditPullScheduleFilter(new AuditPullScheduleFilter { SystemScheduleId = schedule.SystemScheduleId, AuditPullItemType = AuditPullItemType.Door, SelectedItemName = "Lobby", CheckAnyAudit = true });
            Assert.Equal("Lobby", client.GetSystemSchedule(schedule.SystemScheduleId).AuditPullScheduleFilters.Single().SelectedItemName);

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleManage);
            ServiceAssert.Refused(() => client.GetAllSystemSchedules(), "settingsmanagement/read");
        }
    }
}

using System;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// The services of 005 and the contracts they stand beside (calendars and the application
    /// configuration, hosted from the managers that export them), each called as the client calls
    /// it.
    /// </summary>
    [Collection("Services")]
    public class BusinessServiceTests
    {
        private readonly ServicesFixture _fixture;

        public BusinessServiceTests(ServicesFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AccessProfileService_ListsTheProfilesOfTheOperatorsOrganisation_AndRefusesACalendarManager()
        {
            ServicesFixture.AsServer(() => new AccessProfileManager().SaveAccessProfile(
                new AccessProfile { Name = "Night shift", OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid }));
            var client = _fixture.Client<IAccessProfileService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.AccessProfileModuleRead);
            Assert.Contains("Night shift", client.GetAccessProfiles().Select(x => x.Name));

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.CalendarModuleManage);
            ServiceAssert.Refused(() => client.GetAccessProfiles(), "accessprofiles/read");
        }

        [Fact]
        public void AccessProfileService_RefusesAReaderThePrivilegeRemovals()
        {
            var client = _fixture.Client<IAccessProfileService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.AccessProfileModuleRead);
            ServiceAssert.Refused(() => client.RemoveDoorPrivilege(1), "accessprofiles/delete");
            ServiceAssert.Refused(() => client.RemoveDoorGroupPrivilege(1), "accessprofiles/delete");
        }

        [Fact]
        public void ApplicationConfigurationService_IsTheManagerWithTheConfiguredSystemId()
        {
            var client = _fixture.Client<IApplicationConfigurationService>();

            ServicesFixture.Caller = _fixture.Operator();
            Assert.Equal(Guid.Parse(ConfigurationManager.AppSettings["SystemId"]), client.GetSystemId());
        }

        [Fact]
        public void AuditLogService_StoresACardAuditAndShowsItAmongTheLatest()
        {
            var client = _fixture.Client<IAuditLogService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.LogModuleManage);
            var saved = client.SaveCardAuditLog(new AuditLog(EventCodes.ACCESS, DateTime.UtcNow, 7, "Card 7")
            {
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
            });

            Assert.Contains(saved.AuditLogId, client.GetLatestAuditLogs(50, 0).Select(x => x.AuditLogId));
        }

        [Fact]
        public void CalendarService_IsTheManagerThatDemandsCalendarRead()
        {
            var client = _fixture.Client<ICalendarService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.CalendarModuleRead);
            var calendars = client.GetCalendars(false);
            Assert.Contains(calendars, x => x.IsDefault);
            Assert.NotNull(client.GetCalendarWithEvents(calendars.First(x => x.IsDefault).CalendarId));

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            ServiceAssert.Refused(() => client.GetCalendars(false), "calendars/read");
        }

        [Fact]
        public void ControllerService_ListsTheControllersAndTheirOfflineDoors()
        {
            var controller = AddController("Gate controller");
            var door = ServicesFixture.AsServer(() => new DoorManager().UpdateDoor(NewDoor("Gate", DoorType.Offline)));
            ServicesFixture.AsServer(() =>
            {
                new ControllerManager().AssignDoorsToController(new[] { door.DoorId }, controller.ControllerId, DoorType.Offline);
                return 0;
            });
            var client = _fixture.Client<IControllerService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.ControllerModuleRead);
            Assert.Contains(controller.ControllerGuid, client.GetAllControllers().Select(x => x.ControllerGuid));
            Assert.Equal(new[] { door.DoorId }, client.GetAssignedOfflineDoors(controller.ControllerId).Select(x => x.DoorId));
        }

        [Fact]
        public void DoorService_OffersOnlyTheControllersWithoutAnOnlineDoor_AndRefusesAUserManager()
        {
            var free = AddController("Free controller");
            var taken = AddController("Taken controller");
            var door = ServicesFixture.AsServer(() => new DoorManager().UpdateDoor(NewDoor("Lobby", DoorType.Online)));
            ServicesFixture.AsServer(() =>
            {
                new ControllerManager().AssignDoorsToController(new[] { door.DoorId }, taken.ControllerId, DoorType.Online);
                return 0;
            });
            var client = _fixture.Client<IDoorService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleRead);
            var available = client.GetAvailableControllersForOnlineDoor().ToList();
            Assert.Contains(free.ControllerId, available);
            Assert.DoesNotContain(taken.ControllerId, available);

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            ServiceAssert.Refused(() => client.GetAvailableControllersForOnlineDoor(), "doors/read");
        }

        [Fact]
        public void DoorService_RefusesADoorReaderALockdownAndAFirmwareUpdate()
        {
            var door = ServicesFixture.AsServer(() => new DoorManager().UpdateDoor(NewDoor("Side gate", DoorType.Online)));
            var client = _fixture.Client<IDoorService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleRead);
            ServiceAssert.Refused(() => client.SendLockdownDoorMessage(door.DoorId, Guid.NewGuid()), "doors/lockdown");
            ServiceAssert.Refused(() => client.SendCancelLockdownDoorMessage(door.DoorId, Guid.NewGuid()), "doors/cancellockdown");
            ServiceAssert.Refused(() => client.SendRemoteUpdateFirmwareMessage(door.DoorId, Guid.NewGuid(), 1), "doors/update");
        }

        [Fact]
        public void DoorService_RefusesADoorReaderARemoteReset()
        {
            var door = ServicesFixture.AsServer(() => new DoorManager().UpdateDoor(NewDoor("Loading bay", DoorType.Offline)));
            var client = _fixture.Client<IDoorService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleRead);
            ServiceAssert.Refused(() => client.RemoteDoorReset(door.DoorId), "doors/update");
        }

        [Fact]
        public void OperatorService_ListsTheOperators_AndRefusesADoorManager()
        {
            var client = _fixture.Client<IOperatorService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.OperatorModuleRead);
            Assert.Contains("Administrator", client.GetOperators().Select(x => x.UserName));

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleManage);
            ServiceAssert.Refused(() => client.GetOperators(), "operators/read");
        }

        [Fact]
        public void PasswordPolicyService_SavesAndReturnsThePolicyWithoutSignIn()
        {
            var client = _fixture.Client<IPasswordPolicyService>();

            ServicesFixture.Caller = _fixture.Operator();
            var policy = client.GetPasswordPolicy();
            policy.MinimumLength = 12;
            Assert.True(client.SavePasswordPolicy(policy));

            Assert.Equal(12, client.GetPasswordPolicy().MinimumLength);
        }

        [Fact]
        public void UserService_RemovesAUserForAUserManager_AndRefusesADoorManager()
        {
            var user = ServicesFixture.AsServer(() => new UserManager().UpdateUser(new User
            {
                UserName = "jdoe",
                FirstName = "Jane",
                LastName = "Doe",
                Email = "jdoe@example.test",
                OrganizationId = _fixture.MasterOrganization.OrganizationId,
                OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
            }));
            var client = _fixture.Client<IUserService>();

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.DoorModuleManage);
            ServiceAssert.Refused(() => client.RemoveUser(user.UserId), "users/delete");

            ServicesFixture.Caller = _fixture.Operator(SytaroClaimTypes.ModuleClaims.UserModuleManage);
            Assert.Contains(user.UserId, client.GetAllUsers().Select(x => x.UserId));
            client.RemoveUser(user.UserId);
            Assert.DoesNotContain(user.UserId, client.GetAllUsers().Select(x => x.UserId));
        }

        private Controller AddController(string name)
        {
            return ServicesFixture.AsServer(() => ObjectBase.Container.GetExportedValue<IDataRepositoryFactory>()
                .GetRepository<IControllerRepository>()
                .Add(new Controller
                {
                    Name = name,
                    ControllerGuid = Guid.NewGuid(),
                    ControllerIO = new ControllerIO(),
                    OrganizationId = _fixture.MasterOrganization.OrganizationId,
                    OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
                }));
        }

        private Door NewDoor(string name, DoorType doorType)
        {
            using (var context = new CommonModelContext())
            {
                var schedules = context.TimeSchedules.Include(x => x.TimeIntervals).Where(x => x.IsDefault).ToList();
                var always = schedules.Single(x => x.TimeIntervals.Any(i => i.Duration == 1440)).TimeScheduleId;
                var never = schedules.Single(x => x.TimeIntervals.Any(i => i.Duration == 0)).TimeScheduleId;
                return new Door
                {
                    Name = name,
                    DoorType = doorType,
                    LocationId = context.Locations.First().LocationId,
                    CalendarId = context.Calendars.First(x => x.IsDefault).CalendarId,
                    UnlockTimeScheduleId = never,
                    ToggleEnableTimeScheduleId = always,
                    CardOnlyTimeScheduleId = never,
                    OrganizationId = _fixture.MasterOrganization.OrganizationId,
                    OrganizationGuid = _fixture.MasterOrganization.OrganizationGuid
                };
            }
        }
    }
}

using System;
using System.Linq;
using System.Threading;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Xunit;

namespace Sytaro.Data.Tests
{
    [Collection("Database")]
    public class CredentialAndAccessProfileRepositoryTests
    {
        private readonly DatabaseFixture _database;

        public CredentialAndAccessProfileRepositoryTests(DatabaseFixture database)
        {
            _database = database;
        }

        private Credential NewCredential(int userId, string name)
        {
            return new Credential
            {
                Name = name,
                UserId = userId,
                EncodedId = 18446744073709551615m,
                CredentialStatus = CredentialStatus.Active,
                ActivationDate = new DateTime(2024, 1, 1),
                ExpirationDate = new DateTime(2099, 12, 31)
            };
        }

        [Fact]
        public void CredentialWithDoorPrivilegesIsStoredAndReadBack()
        {
            var credentials = _database.RemovableRepositories.GetRepository<ICredentialRepository>();
            var doorPrivileges = _database.DataRepositories.GetRepository<ICredentialDoorPrivilegeRepository>();
            var user = _database.RemovableRepositories.GetRepository<IUserRepository>().Add(_database.NewUser("carol"));
            var door = _database.RemovableRepositories.GetRepository<IDoorRepository>().Add(_database.NewDoor("Lab"));

            var credential = credentials.Add(NewCredential(user.UserId, "Carol's card"));
            var privilege = doorPrivileges.Add(new CredentialDoorPrivilege { CredentialId = credential.CredentialId, DoorId = door.DoorId, TimeScheduleId = _database.AlwaysScheduleId, PassThrough = true });

            var stored = credentials.Get(credential.CredentialId);
            Assert.Equal(18446744073709551615m, stored.EncodedId);
            Assert.Equal(new DateTime(2099, 12, 31), stored.ExpirationDate);
            var assigned = credentials.GetAssignedCredentialDoorPrivileges(credential.CredentialId, true).Single();
            Assert.Equal(privilege.CredentialDoorPrivilegeId, assigned.CredentialDoorPrivilegeId);
            Assert.True(assigned.PassThrough);
            Assert.Equal("Lab", assigned.Door.Name);
            Assert.Equal(_database.AlwaysScheduleId, assigned.TimeSchedule.TimeScheduleId);
            Assert.Equal("Carol's card", credentials.GetCredentialsForDoor(door.DoorId).Single().Name);

            doorPrivileges.Delete(privilege.CredentialDoorPrivilegeId);
            Assert.Empty(credentials.GetAssignedCredentialDoorPrivileges(credential.CredentialId, true));
        }

        [Fact]
        public void DoorPrivilegeAddedThroughTheBaseClassRaisesItsAddedEvent()
        {
            var doorPrivileges = (DataRepositoryBase<CredentialDoorPrivilege, CommonModelContext>)_database.DataRepositories.GetRepository<ICredentialDoorPrivilegeRepository>();
            var user = _database.RemovableRepositories.GetRepository<IUserRepository>().Add(_database.NewUser("cora"));
            var door = _database.RemovableRepositories.GetRepository<IDoorRepository>().Add(_database.NewDoor("Lab annex"));
            var credential = _database.RemovableRepositories.GetRepository<ICredentialRepository>().Add(NewCredential(user.UserId, "Cora's card"));
            var added = new ManualResetEventSlim();
            DataEventHandler onAdded = (sender, args) => { if ((args.UpdatedEntity as CredentialDoorPrivilege)?.CredentialId == credential.CredentialId) added.Set(); };
            var events = DataEventManagerController.GetDataEventManager<CredentialDoorPrivilege>();
            events.EntityAddedEvent += onAdded;
            try
            {
                doorPrivileges.Add(new CredentialDoorPrivilege { CredentialId = credential.CredentialId, DoorId = door.DoorId, TimeScheduleId = _database.AlwaysScheduleId });

                Assert.True(added.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                events.EntityAddedEvent -= onAdded;
            }
        }

        [Fact]
        public void RemovedCredentialIsDeactivatedAndLeavesTheUsersCredentials()
        {
            var credentials = _database.RemovableRepositories.GetRepository<ICredentialRepository>();
            var user = _database.RemovableRepositories.GetRepository<IUserRepository>().Add(_database.NewUser("dave"));
            var kept = credentials.Add(NewCredential(user.UserId, "Kept"));
            var removed = credentials.Add(NewCredential(user.UserId, "Lost"));

            credentials.Remove(removed.CredentialId);

            Assert.Equal(new[] { kept.CredentialId }, credentials.GetUserCredentials(user.UserId).Select(c => c.CredentialId));
            var stored = credentials.Get(removed.CredentialId);
            Assert.True(stored.DeleteFlag);
            Assert.Equal(CredentialStatus.Deactivated, stored.CredentialStatus);
        }

        [Fact]
        public void AccessProfileGivesItsDoorPrivilegesToAssignedCredentials()
        {
            var profiles = _database.RemovableRepositories.GetRepository<IAccessProfileRepository>();
            var profilePrivileges = _database.DataRepositories.GetRepository<IAccessProfileDoorPrivilegeRepository>();
            var credentials = _database.RemovableRepositories.GetRepository<ICredentialRepository>();
            var door = _database.RemovableRepositories.GetRepository<IDoorRepository>().Add(_database.NewDoor("Store room"));
            var user = _database.RemovableRepositories.GetRepository<IUserRepository>().Add(_database.NewUser("erin"));
            var credential = credentials.Add(NewCredential(user.UserId, "Erin's card"));

            var profile = profiles.Add(new AccessProfile { Name = "Night staff", OrganizationGuid = _database.MasterOrganization.OrganizationGuid });
            profilePrivileges.Add(new AccessProfileDoorPrivilege { AccessProfileId = profile.AccessProfileId, DoorId = door.DoorId, TimeScheduleId = _database.AlwaysScheduleId, Toggle = true });
            credentials.AssignAccessProfile(credential.CredentialId, profile.AccessProfileId);

            var loaded = profiles.GetAccessProfileWithPrivileges(profile.AccessProfileId);
            Assert.Equal("Store room", loaded.DoorsPrivileges.Single().Door.Name);
            Assert.Equal(new[] { profile.AccessProfileId }, credentials.GetAssignedAccessProfiles(credential.CredentialId).Select(p => p.AccessProfileId));
            var inherited = credentials.GetDoorPrivilegesForAllAssignedAccessProfiles(credential.CredentialId).Single();
            Assert.True(inherited.Toggle);
            Assert.Equal(new[] { credential.CredentialId }, credentials.GetCredentialIdsWithAssignedAccessProfile(profile.AccessProfileId));

            credentials.RemoveAccessProfile(credential.CredentialId, profile.AccessProfileId);
            Assert.Empty(credentials.GetDoorPrivilegesForAllAssignedAccessProfiles(credential.CredentialId));
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Sytaro.Core.Enums;
using Xunit;
using Ce = Sytaro.Client.Entities;
using Server = Sytaro.Business.Entities;

namespace Client.Tests
{
    /// <summary>
    /// What the client sends is read by the server's own entities, as WCF's serializer does it.
    /// </summary>
    public class WireTests
    {
        private static TTo Carry<TFrom, TTo>(TFrom value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(TFrom)).WriteObject(stream, value);
                stream.Position = 0;
                return (TTo)new DataContractSerializer(typeof(TTo)).ReadObject(stream);
            }
        }

        [Fact]
        public void DoorReachesTheServerWithItsSettingsAndGroups()
        {
            var door = new Ce.Door
            {
                DoorId = 12,
                Name = "Front",
                ExternalData = "ext-12",
                LockType = LockType.Mortise,
                UnlockTime = new Ce.IntegerWithDefault { LocalValue = 9, DefaultValue = 6 },
                FirstPersonIn = new Ce.BoolWithDefault { LocalValue = true, IsDefault = true, DefaultValue = false },
                LockMode = new Ce.LockModeWithDefault { LocalValue = LockMode.PrivacyMode, DefaultValue = LockMode.OfficeMode },
                AssignedDoorGroups = new List<Ce.DoorGroup> { new Ce.DoorGroup { DoorGroupId = 4, DoorGroupName = "Lobby" } }
            };

            var server = Carry<Ce.Door, Server.Door>(door);

            Assert.Equal(12, server.DoorId);
            Assert.Equal("Front", server.Name);
            // ExternalData stands in the client's base class but travels in the server's member order.
            Assert.Equal("ext-12", server.ExternalData);
            Assert.Equal(LockType.Mortise, server.LockType);
            // The settings arrive through the server's wrappers, which also set the stored columns.
            Assert.Equal(9, server.UnlockTimeLocal);
            Assert.Null(server.FirstPersonInLocal);
            Assert.Equal(LockMode.PrivacyMode, server.LockModeLocal);
            Assert.Equal("Lobby", server.AssignedDoorGroups.Single().DoorGroupName);
        }

        [Fact]
        public void NewDoorWithoutSettingsLeavesTheServerDefaults()
        {
            var server = Carry<Ce.Door, Server.Door>(new Ce.Door { Name = "New" });

            Assert.True(new Ce.Door().IsNew);
            Assert.Equal("New", server.Name);
            Assert.Null(server.UnlockTimeLocal);
        }

        [Fact]
        public void UserWithCredentialsKeepsTheBackReferences()
        {
            var profile = new Ce.AccessProfile { AccessProfileId = 3, Name = "Staff" };
            var user = new Ce.User
            {
                UserId = 5,
                FirstName = "Ada",
                ValidationPeriod = new Ce.IntegerWithDefault { LocalValue = 30, DefaultValue = 90 }
            };
            var credential = new Ce.Credential(user.UserId) { CredentialId = 7, Name = "Card 7", User = user };
            credential.AssignedAccessProfiles.Add(profile);
            profile.Credentials = new List<Ce.Credential> { credential };
            user.AssignedCredentials = new List<Ce.Credential> { credential };

            var server = Carry<Ce.User, Server.User>(user);

            Assert.Equal(5, server.UserId);
            Assert.Equal(30, server.ValidationPeriodLocal);
            var serverCredential = server.AssignedCredentials.Single();
            Assert.Equal(7, serverCredential.CredentialId);
            Assert.Equal(5, serverCredential.UserId);
            Assert.Same(server, serverCredential.User);
            Assert.Same(serverCredential, serverCredential.AssignedAccessProfiles.Single().Credentials.Single());
        }

        [Fact]
        public void AccessProfileKeepsItsIdsThroughTheAliasMembers()
        {
            var profile = new Ce.AccessProfile
            {
                AccessProfileId = 3,
                Name = "Staff",
                DoorGroupPrivileges = new List<Ce.AccessProfileDoorGroupPrivilege>
                {
                    new Ce.AccessProfileDoorGroupPrivilege { AccessProfileDoorGroupPrivilegeId = 8, AccessProfileId = 3, DoorGroupId = 4, TimeScheduleId = 2, Toggle = true }
                },
                DoorsPrivileges = new List<Ce.AccessProfileDoorPrivilege>
                {
                    new Ce.AccessProfileDoorPrivilege { AccessProfileDoorPrivilegeId = 9, AccessProfileId = 3, DoorId = 12 }
                }
            };

            var server = Carry<Ce.AccessProfile, Server.AccessProfile>(profile);

            // The server reads EntityId, EntityName, PrivilegeId, ParentId and ItemId after the ids
            // they alias, so the client must send them with the same values.
            Assert.Equal(3, server.AccessProfileId);
            Assert.Equal("Staff", server.Name);
            var groupPrivilege = server.DoorGroupPrivileges.Single();
            Assert.Equal(8, groupPrivilege.AccessProfileDoorGroupPrivilegeId);
            Assert.Equal(4, groupPrivilege.DoorGroupId);
            Assert.True(groupPrivilege.Toggle);
            var doorPrivilege = server.DoorsPrivileges.Single();
            Assert.Equal(9, doorPrivilege.AccessProfileDoorPrivilegeId);
            Assert.Equal(3, doorPrivilege.AccessProfileId);
            Assert.Equal(12, doorPrivilege.DoorId);
        }
    }
}

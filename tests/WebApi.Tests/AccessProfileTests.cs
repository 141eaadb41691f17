using System.Net;
using System.Net.Http;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class AccessProfileTests
    {
        private readonly WebApiFixture _fixture;

        public AccessProfileTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AnAccessProfileGetsADoorPrivilegeAndIsRemoved()
        {
            var doorId = (int)_fixture.Post("api/door/createdoor", new { ExternalId = "door-4001", Name = "Store room" })["DoorId"];
            var scheduleId = _fixture.AlwaysScheduleId();

            var created = _fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-4001", Name = "Stock keepers" });
            var accessProfileId = (int)created["AccessProfileId"];

            _fixture.Put($"api/accessprofile/savedoorprivilegeassignment/{accessProfileId}", new { DoorId = doorId, TimeScheduleId = scheduleId, Toggle = true });

            var read = _fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4001");
            var privilege = Assert.Single(read["DoorPrivileges"]);
            Assert.Equal(doorId, (int)privilege["DoorId"]);
            Assert.Equal(scheduleId, (int)privilege["TimeScheduleId"]);
            Assert.True((bool)privilege["Toggle"]);

            _fixture.Delete("api/accessprofile/removeaccessprofilebyexternalid/profile-4001");

            Assert.DoesNotContain(_fixture.Get("api/accessprofile/getaccessprofiles"), x => (int)x["AccessProfileId"] == accessProfileId);
        }

        [Fact]
        public void AnUpdateByIdWithoutAnExternalIdKeepsTheStoredOne()
        {
            var accessProfileId = (int)_fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-4101", Name = "Cleaners" })["AccessProfileId"];

            _fixture.Put($"api/accessprofile/updateaccessprofile/{accessProfileId}", new { AccessProfileId = accessProfileId, Name = "Night cleaners" });

            Assert.Equal("Night cleaners", (string)_fixture.Get("api/accessprofile/getaccessprofilebyexternalid/profile-4101")["Name"]);
        }

        [Fact]
        public void AnUpdateOfAnUnknownProfileIsNotFound()
        {
            Assert.Equal(HttpStatusCode.NotFound, _fixture.StatusOf(HttpMethod.Put, "api/accessprofile/updateaccessprofile/4199", new { AccessProfileId = 4199, Name = "Nobody" }));
        }
    }
}

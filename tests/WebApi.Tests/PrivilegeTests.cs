using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class PrivilegeTests
    {
        private readonly WebApiFixture _fixture;

        public PrivilegeTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void ACredentialGetsAnAccessProfileAndADirectDoorPrivilege()
        {
            var credentialId = _fixture.NewCredential("card-7001");
            var doorId = (int)_fixture.Post("api/door/createdoor", new { ExternalId = "door-7001", Name = "Server room" })["DoorId"];
            var accessProfileId = (int)_fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-7001", Name = "Engineers" })["AccessProfileId"];

            _fixture.Post("api/privilege/assignaccessprofilebyexternalid?accessProfileExternalId=profile-7001&credentialExternalId=card-7001", null);
            var collection = _fixture.Get("api/privilege/getprivilegecollectionbyexternalid?credentialExternalId=card-7001");
            Assert.Equal(new[] { accessProfileId }, collection["AccessProfilePrivilegeAssignments"].Select(x => (int)x["AccessProfileId"]));

            collection["DirectDoorPrivilegeAssignments"] = JArray.FromObject(new[] { new { DoorId = doorId, TimeScheduleId = _fixture.AlwaysScheduleId() } });
            _fixture.Post("api/privilege/setprivilegecollection", collection);

            var read = _fixture.Get($"api/privilege/getprivilegecollection?credentialId={credentialId}");
            Assert.Equal(new[] { doorId }, read["DirectDoorPrivilegeAssignments"].Select(x => (int)x["DoorId"]));
            Assert.Equal(new[] { accessProfileId }, read["AccessProfilePrivilegeAssignments"].Select(x => (int)x["AccessProfileId"]));
        }

        [Fact]
        public void ACollectionWithoutItsAccessProfileListIsRefusedAndLeavesTheCredentialsProfiles()
        {
            var credentialId = _fixture.NewCredential("card-7101");
            var accessProfileId = (int)_fixture.Post("api/accessprofile/createaccessprofile", new { ExternalId = "profile-7101", Name = "Guards" })["AccessProfileId"];
            _fixture.Post("api/privilege/assignaccessprofilebyexternalid?accessProfileExternalId=profile-7101&credentialExternalId=card-7101", null);

            var collection = new { CredentialId = credentialId, DirectDoorPrivilegeAssignments = new object[0], DirectDoorGroupPrivilegeAssignments = new object[0] };
            Assert.Equal(HttpStatusCode.BadRequest, _fixture.StatusOf(HttpMethod.Post, "api/privilege/setprivilegecollection", collection));

            var read = _fixture.Get($"api/privilege/getprivilegecollection?credentialId={credentialId}");
            Assert.Equal(new[] { accessProfileId }, read["AccessProfilePrivilegeAssignments"].Select(x => (int)x["AccessProfileId"]));
        }
    }
}

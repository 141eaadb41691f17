using System;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class UserTests
    {
        private readonly WebApiFixture _fixture;

        public UserTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void AUserIsCreatedReadUpdatedAndRemovedByItsExternalId()
        {
            var created = _fixture.Post("api/user/createuser", new { ExternalId = "hr-2001", FirstName = "Ada", LastName = "Lovelace", UserName = "ada" });
            var userId = (int)created["UserId"];
            Assert.NotEqual(0, userId);

            _fixture.Put("api/user/updateuserbyexternalid/hr-2001", new { ExternalId = "hr-2001", LastName = "King" });

            var read = _fixture.Get("api/user/getuserbyexternalid/hr-2001");
            Assert.Equal(userId, (int)read["UserId"]);
            Assert.Equal("Ada", (string)read["FirstName"]);
            Assert.Equal("King", (string)read["LastName"]);
            Assert.Equal((DateTime)created["CreatedDateTime"], (DateTime)read["CreatedDateTime"], TimeSpan.FromMilliseconds(1));
            Assert.Contains(_fixture.Get("api/user/getusers"), x => (int)x["UserId"] == userId);

            _fixture.Delete("api/user/removeuserbyexternalid/hr-2001");

            Assert.DoesNotContain(_fixture.Get("api/user/getusers"), x => (int)x["UserId"] == userId);
        }
    }
}

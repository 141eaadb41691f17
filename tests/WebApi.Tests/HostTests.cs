using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WebApi.Tests
{
    [Collection("WebApi")]
    public class HostTests
    {
        private readonly WebApiFixture _fixture;

        public HostTests(WebApiFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public void HealthAnswersWithoutAToken()
        {
            using (var response = _fixture.Anonymous.GetAsync("api/health").Result)
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal("healthy", (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["status"]);
            }
        }

        [Fact]
        public void AProtectedRouteRefusesACallerWithoutAToken()
        {
            using (var response = _fixture.Anonymous.GetAsync("api/door/getdoors").Result)
                Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public void TheIdentityServerAllowsOnlyTheOriginsItsClientsName()
        {
            string AllowedOrigin(string origin)
            {
                using (var client = new HttpClient())
                using (var request = new HttpRequestMessage(HttpMethod.Get, ConfigurationManager.AppSettings["IdentityAuthorityUrl"].TrimEnd('/') + "/.well-known/openid-configuration"))
                {
                    request.Headers.Add("Origin", origin);
                    using (var response = client.SendAsync(request).Result)
                        return response.Headers.TryGetValues("Access-Control-Allow-Origin", out var values) ? values.Single() : null;
                }
            }

            Assert.Equal(WebApiFixture.ApiClientOrigin, AllowedOrigin(WebApiFixture.ApiClientOrigin));
            Assert.Null(AllowedOrigin("https://elsewhere.example"));
        }

        [Fact]
        public void TheSwaggerDocumentListsTheRoutesWithTheirSummariesAndTheTokenEndpoint()
        {
            using (var response = _fixture.Anonymous.GetAsync("swagger/docs/v1.0").Result)
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var document = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                var paths = (JObject)document["paths"];
                Assert.NotNull(paths["/api/door/updatelocation/{id}"]["put"]);
                Assert.NotNull(paths["/api/calendar/removecalendarexternalid/{externalId}"]["delete"]);
                Assert.Equal("Deletes the specified calendar by id", (string)paths["/api/calendar/removecalendar/{id}"]["delete"]["summary"]);
                Assert.EndsWith("/connect/token", (string)document["securityDefinitions"]["oauth2"]["tokenUrl"]);
            }
        }
    }
}

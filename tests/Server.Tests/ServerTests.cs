using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.ServiceModel;
using Newtonsoft.Json.Linq;
using Npgsql;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Core.Enums;
using Sytaro.Core.ServiceModel;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The server program as started from the console (--console) against PostgreSQL: its start-up and its keys.
    /// </summary>
    public class ServerTests : IClassFixture<ServerFixture>
    {
        private readonly ServerProcess _server;

        public ServerTests(ServerFixture fixture)
        {
            _server = fixture.Server;
        }

        [Fact]
        public void StartUpRunsToInitialized()
        {
            var status = _server.GetStatus();

            Assert.Equal(ServerStatusType.INITIALIZED, status.ServerStatusType);
            Assert.Equal("", status.ExceptionMessage);
            // The timed Active Directory sync (the S key's job) is started where the settings name a directory.
            _server.WaitForLine("Active Directory Sync scheduled, syncing every 3600 seconds.");
            // The hosts of the unsecured port are open: the password policy service answers with the stored policy.
            var factory = new ChannelFactory<IPasswordPolicyService>(ServiceConfigurationHelper.CreateBinding(),
                new EndpointAddress($"http://localhost:{_server.UnsecuredPort}/PasswordPolicyService"));
            try
            {
                Assert.Equal(8, factory.CreateChannel().GetPasswordPolicy().MinimumLength);
            }
            finally
            {
                factory.Abort();
            }
        }

        [Fact]
        public void IdentityServerGivesTheSeededAdministratorAToken()
        {
            string Token(string password)
            {
                using (var client = new HttpClient())
                using (var response = client.PostAsync(_server.IdentityUrl + "/connect/token", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "password",
                    ["client_id"] = "landelin",
                    ["client_secret"] = "sytaro-client-secret",
                    ["username"] = "Administrator",
                    ["password"] = password,
                    ["scope"] = "openid roles adminservices"
                })).Result)
                    return (string)JObject.Parse(response.Content.ReadAsStringAsync().Result)["access_token"];
            }

            Assert.NotEmpty(Token("sytaro"));
            Assert.Null(Token("not-the-password"));
        }

        [Fact]
        public void TPrintsTheThreadCount()
        {
            var from = _server.OutputCount;
            _server.Press('t');

            var line = _server.WaitForLine("Current thread count: ", from);

            Assert.True(int.Parse(line.Substring(line.IndexOf(": ") + 2)) > 1, line);
        }

        [Fact]
        public void PPausesTheKeysForTenSeconds()
        {
            var from = _server.OutputCount;
            var watch = Stopwatch.StartNew();
            _server.Press('p');
            _server.Press('t');

            _server.WaitForLine("Current thread count: ", from);

            Assert.True(watch.Elapsed >= TimeSpan.FromSeconds(9.5), watch.Elapsed.ToString());
        }

        [Fact]
        public void ASyncsTheDirectorysUsersIntoTheDatabase()
        {
            var from = _server.OutputCount;
            _server.Press('a');

            _server.WaitForLine("Syncing Active Directory...", from);
            _server.WaitForLine("Press X", from);

            // tools/slapd.sh's asmith and bjones (cwhite has no display name and is skipped).
            using (var connection = new NpgsqlConnection(ServerProcess.ConnectionString))
            using (var command = new NpgsqlCommand("SELECT \"Email\" FROM dbo.\"Users\" ORDER BY \"Email\"", connection))
            {
                connection.Open();
                var emails = new List<string>();
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        emails.Add(reader.GetString(0));
                Assert.Equal(new[] { "alice.smith@sytaro.test", "bjones@sytaro.test" }, emails);
            }
        }
    }
}

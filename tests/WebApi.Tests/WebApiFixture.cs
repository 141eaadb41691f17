using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Microsoft.Owin.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npgsql;
using Sytaro.Business.Bootstrapper;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers;
using Sytaro.Certificates;
using Sytaro.Certificates.Handlers;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Events;
using Sytaro.Core.Helpers;
using Sytaro.Data.Contexts;
using Sytaro.QuaviVia.WebAPI;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Xunit;
using IdentityServerApp = Sytaro.Security.IdentityServer.App;

namespace WebApi.Tests
{
    /// <summary>
    /// The Web API brought up as the server program does, behind its licence check: the local
    /// principal as the threads' default, a database of these tests (created anew), the MEF
    /// container of MEFLoader over the program's parts, the audit log handler, the identity server
    /// on https with a Web API client of its WebAPIClients.json, then the Web API started as
    /// WebAPIManager starts it. Client holds the token of that Web API client (client
    /// credentials, scope scope_api_full).
    /// </summary>
    public sealed class WebApiFixture : IDisposable
    {
        public const string ApiClientId = "erp";
        public const string ApiClientSecret = "webapi-tests-erp-secret";
        /// <summary>The origin of the Web API client's pages, named in its AllowedCorsOrigins.</summary>
        public const string ApiClientOrigin = "https://erp.sytaro.test";

        private readonly IdentityServerApp _identityServer = new IdentityServerApp();
        private readonly IDisposable _webApi;

        public WebApiFixture()
        {
            Environment.SetEnvironmentVariable("SYTARO_DATA", Path.Combine(Path.GetTempPath(), "webapi-tests", Guid.NewGuid().ToString("N")));
            AppDomain.CurrentDomain.SetThreadPrincipal(new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal());

            CreateDatabase();
            ObjectBase.Container = MEFLoader.Init();
            new CommonModelContext().Dispose();
            var auditLogManager = ObjectBase.Container.GetExportedValue<AuditLogManager>();
            DataEventManagerController.RegisterDataEventManager<AuditLog>(new AuditLogEventHandler(auditLogManager));

            StartIdentityServer();
            _webApi = StartWebApi();

            BaseAddress = new Uri($"http://{ConfigurationManager.AppSettings["ServiceHost"]}:{ConfigurationManager.AppSettings["WebAPIPort"]}/");
            Anonymous = new HttpClient { BaseAddress = BaseAddress };
            Client = new HttpClient { BaseAddress = BaseAddress };
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", RequestToken());
        }

        public Uri BaseAddress { get; }

        /// <summary>A caller without a token.</summary>
        public HttpClient Anonymous { get; }

        /// <summary>The Web API client, with its bearer token.</summary>
        public HttpClient Client { get; }

        /// <summary>The id of the seeded time schedule that is always active (all day, every day).</summary>
        public int AlwaysScheduleId()
        {
            return (int)Get("api/timeschedule/gettimeschedules")
                .First(x => x["TimeIntervals"].Any(i => (int)i["Duration"] == 1440 && (bool)i["Sunday"] && (bool)i["Holiday"]))["TimeScheduleId"];
        }

        /// <summary>
        /// A user with a credential of the given external id, made as the server's own code makes
        /// them (the Web API has no credential routes).
        /// </summary>
        public int NewCredential(string externalId)
        {
            Thread.CurrentPrincipal = new SytaroClaimsAuthorizationManager.LocalClaimsPrincipal();
            Organization master;
            using (var context = new CommonModelContext())
                master = context.Organizations.Single(x => x.IsMaster);
            var user = new UserManager().UpdateUser(new User
            {
                UserName = externalId,
                FirstName = "Holder of",
                LastName = externalId,
                OrganizationId = master.OrganizationId,
                OrganizationGuid = master.OrganizationGuid
            });
            return new CredentialManager().UpdateCredential(new Credential
            {
                ExternalId = externalId,
                Name = externalId,
                UserId = user.UserId,
                CredentialStatus = CredentialStatus.Active,
                ExpirationDate = DateTime.UtcNow.AddYears(1)
            }).CredentialId;
        }

        private static HttpRequestMessage Request(HttpMethod method, string path, object body)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return request;
        }

        public JToken Send(HttpMethod method, string path, object body = null)
        {
            using (var response = Client.SendAsync(Request(method, path, body)).Result)
            {
                var text = response.Content.ReadAsStringAsync().Result;
                Assert.True(response.IsSuccessStatusCode, $"{method} {path}: {(int)response.StatusCode} {text}");
                return text.Length == 0 ? null : JToken.Parse(text);
            }
        }

        /// <summary>The status of a call that is to fail.</summary>
        public HttpStatusCode StatusOf(HttpMethod method, string path, object body)
        {
            using (var response = Client.SendAsync(Request(method, path, body)).Result)
                return response.StatusCode;
        }

        public JToken Get(string path) => Send(HttpMethod.Get, path);

        public JToken Post(string path, object body) => Send(HttpMethod.Post, path, body);

        public JToken Put(string path, object body) => Send(HttpMethod.Put, path, body);

        public JToken Delete(string path) => Send(HttpMethod.Delete, path);

        public void Dispose()
        {
            Client.Dispose();
            Anonymous.Dispose();
            _webApi.Dispose();
            _identityServer.Stop();
        }

        private static void CreateDatabase()
        {
            var connectionString = new NpgsqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["CommonModelContext"].ConnectionString);
            var database = connectionString.Database;
            connectionString.Database = "postgres";
            using (var connection = new NpgsqlConnection(connectionString.ConnectionString))
            using (var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{database}\" WITH (FORCE)", connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }

            // The identity context makes the database with its tables and seed; the common model
            // then migrates into it.
            new SytaroIdentityDbContext().Dispose();
        }

        /// <summary>
        /// The identity server as the program starts it, its certificate bound to its port, with
        /// the Web API client the server's configuration folder names.
        /// </summary>
        private void StartIdentityServer()
        {
            FileStorageHelper.EnsurePathsExist();
            var clients = new[]
            {
                new
                {
                    ClientId = ApiClientId,
                    ClientSecrets = new[] { new { Value = ApiClientSecret } },
                    Flow = "ClientCredentials",
                    AllowedScopes = new[] { "scope_api_full" },
                    AllowedCorsOrigins = new[] { ApiClientOrigin }
                }
            };
            File.WriteAllText(Path.Combine(FileStorageHelper.QuaviViaServerConfigPath, "WebAPIClients.json"), JsonConvert.SerializeObject(clients));

            var authority = new Uri(ConfigurationManager.AppSettings["IdentityAuthorityUrl"]);
            var certificate = CertificateManager.GetOrCreateServerCertificate(authority.Host, new RootSignedCertificate());
            NetworkConfiguration.EnsureCertificateBinding(authority, new Guid("3c9e2f4a-8b71-4d06-9a55-e2c14b7d6f38"), certificate.Thumbprint);
            _identityServer.Start(authority.ToString(), ConfigurationManager.AppSettings["IdentityScopeSecret"], ConfigurationManager.AppSettings["IdentityClientSecret"]);
        }

        /// <summary>
        /// WebAPIManager.StartWebAPI's start: the service host, localhost and the machine name on
        /// the Web API's port.
        /// </summary>
        private static IDisposable StartWebApi()
        {
            var protocol = bool.Parse(ConfigurationManager.AppSettings["WebAPIUseHttps"]) ? "https" : "http";
            var port = ConfigurationManager.AppSettings["WebAPIPort"];
            var startOptions = new StartOptions();
            startOptions.Urls.Add($"{protocol}://{ConfigurationManager.AppSettings["ServiceHost"]}:{port}/");
            startOptions.Urls.Add($"{protocol}://localhost:{port}/");
            startOptions.Urls.Add($"{protocol}://{Environment.MachineName}:{port}/");
            return WebApp.Start<WebAPIStartup>(startOptions);
        }

        private static string RequestToken()
        {
            using (var client = new HttpClient())
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["grant_type"] = "client_credentials",
                    ["client_id"] = ApiClientId,
                    ["client_secret"] = ApiClientSecret,
                    ["scope"] = "scope_api_full"
                });
                var authority = ConfigurationManager.AppSettings["IdentityAuthorityUrl"].TrimEnd('/');
                using (var response = client.PostAsync(authority + "/connect/token", form).Result)
                {
                    var text = response.Content.ReadAsStringAsync().Result;
                    Assert.True(response.IsSuccessStatusCode, "token request: " + text);
                    return (string)JObject.Parse(text)["access_token"];
                }
            }
        }

        private sealed class RootSignedCertificate : IGetServerCertificateHandler
        {
            public bool ShouldUseExistingCertificate(X509Certificate2 certificate) => true;

            public bool ShouldUseRootAuthority() => true;
        }
    }

    [CollectionDefinition("WebApi")]
    public class WebApiCollection : ICollectionFixture<WebApiFixture>
    {
    }
}

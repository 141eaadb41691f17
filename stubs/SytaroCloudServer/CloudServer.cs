// Stand-in for the Sytaro cloud service: serves, over HttpListener on loopback, the calls that
// Sytaro.Communication.MibeVik's SytaroCloudApiService makes (under api/v1/acs, bearer token from
// api/v1/acs/authenticate), and under api/v1/devices/{acsId} the calls of the other side: the cloud
// reserving credential ids, phones uploading lock data and reading their user and messages, and
// external locks reporting their state and events; under proxy/{number} the MPD proxy (ProxyRelay).
// Everything is kept in memory.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sytaro.Communication.CloudServerProxy.Models;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace SytaroCloudServer
{
    public class CloudServer : IDisposable
    {
        private const string AcsRoot = "api/v1/acs";
        private const string DeviceRoot = "api/v1/devices";
        private const string ProxyRoot = "proxy";

        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<string, AcsAccount> _accounts = new ConcurrentDictionary<string, AcsAccount>();
        private readonly ConcurrentDictionary<string, Tuple<AcsAccount, DateTime>> _accessTokens = new ConcurrentDictionary<string, Tuple<AcsAccount, DateTime>>();
        private readonly TimeSpan _tokenLifetime;
        private readonly ProxyRelay _proxy = new ProxyRelay();

        /// <param name="prefix">For example http://127.0.0.1:5081/</param>
        /// <param name="tokenLifetime">How long an access token is accepted.</param>
        public CloudServer(string prefix, TimeSpan tokenLifetime)
        {
            _tokenLifetime = tokenLifetime;
            _listener.Prefixes.Add(prefix);
        }

        public void AddAccount(string acsId, string token)
        {
            _accounts[acsId] = new AcsAccount(acsId, token);
        }

        /// <summary>
        /// Ends every access token handed out, as a restart of the cloud would.
        /// </summary>
        public void EndSessions()
        {
            _accessTokens.Clear();
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptLoopAsync);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private async Task AcceptLoopAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                var _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var request = context.Request;
                var path = request.Url.AbsolutePath.Trim('/');
                var body = ReadBody(request);
                if (path == AcsRoot + "/authenticate" && request.HttpMethod == "POST")
                    Authenticate(response, (JObject)body);
                else if (path.StartsWith(AcsRoot + "/") || path == AcsRoot)
                    HandleAcs(request, response, path.Substring(AcsRoot.Length).Trim('/'), body);
                else if (path.StartsWith(DeviceRoot + "/"))
                    HandleDevice(request, response, path.Substring(DeviceRoot.Length + 1).Split('/'), body);
                else if (path.StartsWith(ProxyRoot + "/") && request.HttpMethod == "POST")
                    HandleProxy(response, path.Substring(ProxyRoot.Length + 1).Split('/'), body);
                else
                    response.StatusCode = 404;
            }
            catch (Exception e) when (e is JsonException || e is InvalidCastException || e is FormatException || e is NullReferenceException || e is ArgumentException)
            {
                response.StatusCode = 400;
                WriteJson(response, new JObject { ["Message"] = e.Message });
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        private void Authenticate(HttpListenerResponse response, JObject signIn)
        {
            if (!_accounts.TryGetValue((string)signIn["AcsId"] ?? "", out var account) || account.Token != (string)signIn["Token"])
            {
                response.StatusCode = 401;
                return;
            }
            account.InstanceToken = (string)signIn["InstanceToken"];
            var accessToken = Guid.NewGuid().ToString("N");
            _accessTokens[accessToken] = Tuple.Create(account, DateTime.UtcNow + _tokenLifetime);
            WriteJson(response, new JObject { ["AccessToken"] = accessToken });
        }

        private AcsAccount FindAccount(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("Bearer "))
                return null;
            if (!_accessTokens.TryGetValue(header.Substring("Bearer ".Length), out var entry))
                return null;
            return entry.Item2 > DateTime.UtcNow ? entry.Item1 : null;
        }

        private void HandleAcs(HttpListenerRequest request, HttpListenerResponse response, string route, JToken body)
        {
            var account = FindAccount(request);
            if (account == null)
            {
                response.StatusCode = 401;
                return;
            }
            var method = request.HttpMethod;
            var query = request.QueryString;
            var parts = route.Split('/');
            switch (method + " " + parts[0])
            {
                case "PUT ":
                    account.Configuration = (JObject)body;
                    response.StatusCode = 204;
                    return;
                case "GET credential-ids":
                    WriteJson(response, account.GetCredentialReservations());
                    return;
                case "PUT doors":
                    account.Doors = (JArray)body;
                    response.StatusCode = 204;
                    return;
                case "PUT users":
                    WriteJson(response, account.StoreUsers(((JArray)body).Cast<JObject>(), null, true));
                    return;
                case "PATCH users":
                    WriteJson(response, account.StoreUsers(
                        (body["UpsertAcsUsers"] as JArray)?.Cast<JObject>(),
                        (body["DeleteAcsUserEmailAddresses"] as JArray)?.Select(x => (string)x), false));
                    return;
                case "GET lock-data":
                    if (parts.Length > 1 && parts[1] == "total")
                        WriteJson(response, new JObject { ["Total"] = account.LockDataTotal });
                    else
                        WriteJson(response, account.GetLockData(int.Parse(query["count"] ?? "50")));
                    return;
                case "DELETE lock-data":
                    WriteJson(response, new JObject { ["Total"] = account.DeleteLockDataThrough(long.Parse(query["throughId"])) });
                    return;
                case "POST user-notifications":
                    response.StatusCode = account.AddUserNotification((JObject)body) ? 204 : 404;
                    return;
                case "GET notifications":
                    WriteJson(response, account.TakeNotifications(TimeSpan.FromSeconds(int.Parse(query["waitSeconds"] ?? "0"))));
                    return;
            }
            if (parts[0] == "external" && parts.Length >= 3)
            {
                HandleExternal(response, account.GetExternalSystem(parts[1]), method, parts, body, query["since"]);
                return;
            }
            response.StatusCode = 404;
        }

        private void HandleExternal(HttpListenerResponse response, ExternalSystem system, string method, string[] parts, JToken body, string since)
        {
            switch (method + " " + parts[2])
            {
                case "POST registration":
                    WriteResult(response, system.Register());
                    return;
                case "PUT doors":
                    WriteResult(response, system.SetDoors((JArray)body));
                    return;
                case "PUT credentials":
                    WriteResult(response, system.SetCredentials((JArray)body));
                    return;
                case "PUT access-data":
                    WriteResult(response, system.SetAccessData((JObject)body));
                    return;
                case "PUT blocklist":
                    WriteResult(response, system.SetBlocklist((JArray)body));
                    return;
                case "GET credentials":
                    if (parts.Length > 3)
                    {
                        var credential = system.GetCredential(int.Parse(parts[3]));
                        if (credential == null)
                            response.StatusCode = 404;
                        else
                            WriteJson(response, credential);
                    }
                    else
                        WriteJson(response, system.GetCredentials());
                    return;
                case "GET device-metadata":
                    WriteJson(response, system.GetDeviceMetadata());
                    return;
                case "GET events":
                    WriteJson(response, system.GetEventsSince(ulong.Parse(since ?? "0")));
                    return;
            }
            response.StatusCode = 404;
        }

        /// <summary>
        /// api/v1/devices/{acsId}/credential-ids | lock-data | users/{email}[/notifications] |
        /// external/{type}/device-metadata | external/{type}/events
        /// </summary>
        private void HandleDevice(HttpListenerRequest request, HttpListenerResponse response, string[] parts, JToken body)
        {
            if (!_accounts.TryGetValue(Uri.UnescapeDataString(parts[0]), out var account) || parts.Length < 2)
            {
                response.StatusCode = 404;
                return;
            }
            var route = request.HttpMethod + " " + string.Join("/", parts.Skip(1).Select((x, i) => i == 1 ? "*" : x));
            switch (route)
            {
                case "POST credential-ids":
                    var total = account.ReserveCredentialIds(((JArray)body).Select(x => Convert.FromBase64String((string)x)));
                    WriteJson(response, new JObject { ["Total"] = total });
                    return;
                case "POST lock-data":
                    WriteJson(response, account.AddLockData((JObject)body));
                    return;
                case "GET users/*":
                case "GET users/*/notifications":
                    var email = Uri.UnescapeDataString(parts[2]);
                    var user = account.GetUser(email);
                    if (user == null)
                        response.StatusCode = 404;
                    else
                        WriteJson(response, parts.Length > 3 ? account.GetUserNotifications(email) : user);
                    return;
                case "POST external/*/device-metadata":
                    account.GetExternalSystem(parts[2]).ReportDeviceMetadata((JObject)body);
                    response.StatusCode = 204;
                    return;
                case "POST external/*/events":
                    account.GetExternalSystem(parts[2]).ReportEvent((JObject)body);
                    response.StatusCode = 204;
                    return;
            }
            response.StatusCode = 404;
        }

        /// <summary>
        /// proxy/{number}/ping | requests (a device) | installations/{id}/next | installations/{id}/replies
        /// (the ACS server). The number only picks the proxy's address; this stand-in is every proxy.
        /// </summary>
        private void HandleProxy(HttpListenerResponse response, string[] parts, JToken body)
        {
            var route = string.Join("/", parts.Skip(1).Select((x, i) => i == 1 ? "*" : x));
            switch (route)
            {
                case "ping":
                    WriteJson(response, JObject.FromObject(_proxy.Ping(body.ToObject<PingRequest>())));
                    return;
                case "requests":
                    var reply = _proxy.Relay(body.ToObject<Request>(), TimeSpan.FromSeconds(30));
                    if (reply == null)
                        response.StatusCode = 504;
                    else
                        WriteJson(response, JObject.FromObject(reply));
                    return;
                case "installations/*/next":
                    var next = _proxy.Next(Uri.UnescapeDataString(parts[2]), TimeSpan.FromSeconds(20));
                    if (next == null)
                        response.StatusCode = 204;
                    else
                        WriteJson(response, new JObject { ["RequestId"] = next.RequestId, ["InstallationId"] = next.InstallationId, ["Message"] = next.Message });
                    return;
                case "installations/*/replies":
                    response.StatusCode = _proxy.SetReply(body.ToObject<Reply>()) ? 204 : 404;
                    return;
            }
            response.StatusCode = 404;
        }

        private static JToken ReadBody(HttpListenerRequest request)
        {
            if (!request.HasEntityBody)
                return null;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                var text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
            }
        }

        private static void WriteResult(HttpListenerResponse response, JObject result)
        {
            response.StatusCode = (bool)result["Success"] ? 200 : 409;
            WriteJson(response, result);
        }

        private static void WriteJson(HttpListenerResponse response, JToken value)
        {
            var bytes = Encoding.UTF8.GetBytes(value.ToString(Formatting.None));
            response.ContentType = "application/json";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}

// Stand-in for a Wisenet WAVE video server: serves, over HttpListener on loopback, the calls that
// Sytaro.Communication.VideoIntegration's WisenetVideoIntegrationApiService makes: a login session
// that hands out a bearer token (rest/v2/login/sessions), the camera list (ec2/getCamerasEx),
// generic events (api/createEvent, kept in Events) and a camera's current picture
// (rest/v2/devices/{id}/image). Cameras and their pictures are given to it; all is kept in memory.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace WisenetServer
{
    public class VideoServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _username;
        private readonly string _password;
        private readonly TimeSpan _sessionLifetime;
        private readonly ConcurrentDictionary<string, DateTime> _sessions = new ConcurrentDictionary<string, DateTime>();
        private readonly ConcurrentDictionary<string, Camera> _cameras = new ConcurrentDictionary<string, Camera>();
        private readonly List<VideoEvent> _events = new List<VideoEvent>();

        /// <param name="prefix">For example http://127.0.0.1:7001/</param>
        public VideoServer(string prefix, string username, string password, TimeSpan sessionLifetime)
        {
            _listener.Prefixes.Add(prefix);
            _username = username;
            _password = password;
            _sessionLifetime = sessionLifetime;
        }

        public IReadOnlyList<VideoEvent> Events
        {
            get { lock (_events) return _events.ToList(); }
        }

        public void AddCamera(Camera camera)
        {
            _cameras[camera.Id] = camera;
        }

        /// <summary>
        /// Ends every login session, as a server restart would.
        /// </summary>
        public void EndSessions()
        {
            _sessions.Clear();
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
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = request.Url.AbsolutePath.Trim('/');
                var parts = path.Split('/');
                if (path == "")
                    WriteText(response, "text/plain", Encoding.UTF8.GetBytes("Wisenet stand-in"));
                else if (request.HttpMethod == "POST" && path == "rest/v2/login/sessions")
                    Login(request, response);
                else if (!HasSession(request))
                    response.StatusCode = 401;
                else if (request.HttpMethod == "GET" && path == "ec2/getCamerasEx")
                    WriteJson(response, new JArray(_cameras.Values.OrderBy(x => x.Id).Select(x => new JObject
                    {
                        ["id"] = x.Id,
                        ["name"] = x.Name,
                        ["status"] = x.Status,
                    })));
                else if (request.HttpMethod == "GET" && path == "api/createEvent")
                    CreateEvent(request, response);
                else if (request.HttpMethod == "GET" && parts.Length == 5 && path.StartsWith("rest/v2/devices/") && parts[4] == "image")
                    SendImage(response, Uri.UnescapeDataString(parts[3]));
                else
                    response.StatusCode = 404;
            }
            catch (Exception e) when (e is JsonException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                response.StatusCode = 400;
            }
            finally
            {
                try { response.Close(); } catch (Exception) { }
            }
        }

        private void Login(HttpListenerRequest request, HttpListenerResponse response)
        {
            JObject login;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                login = JObject.Parse(reader.ReadToEnd());
            if ((string)login["username"] != _username || (string)login["password"] != _password)
            {
                response.StatusCode = 401;
                return;
            }
            var token = Guid.NewGuid().ToString("N");
            _sessions[token] = DateTime.UtcNow + _sessionLifetime;
            WriteJson(response, new JObject
            {
                ["username"] = _username,
                ["token"] = token,
                ["ageS"] = 0,
                ["expiresInS"] = _sessionLifetime.TotalSeconds,
            });
        }

        private bool HasSession(HttpListenerRequest request)
        {
            var header = request.Headers["Authorization"] ?? "";
            return header.StartsWith("Bearer ")
                && _sessions.TryGetValue(header.Substring("Bearer ".Length), out var expires)
                && expires > DateTime.UtcNow;
        }

        /// <summary>
        /// timestampUsec is microseconds since the Unix epoch; cameras is {"cameraIds":[...]}.
        /// </summary>
        private void CreateEvent(HttpListenerRequest request, HttpListenerResponse response)
        {
            var query = request.QueryString;
            var cameras = query["cameras"] == null ? null : JObject.Parse(query["cameras"])["cameraIds"] as JArray;
            var videoEvent = new VideoEvent
            {
                TimeUtc = DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(query["timestampUsec"]) / 1000).UtcDateTime,
                Source = query["source"],
                Caption = query["caption"],
                Description = query["description"],
                CameraIds = cameras?.Select(x => (string)x).ToList() ?? new List<string>(),
            };
            lock (_events) _events.Add(videoEvent);
            WriteJson(response, new JObject());
        }

        /// <summary>
        /// Sends the camera's current picture; the stand-in keeps no recordings, so a requested
        /// time is not looked at.
        /// </summary>
        private void SendImage(HttpListenerResponse response, string cameraId)
        {
            if (!_cameras.TryGetValue(cameraId, out var camera) || camera.Image == null)
            {
                response.StatusCode = 404;
                return;
            }
            WriteText(response, camera.ImageContentType, camera.Image);
        }

        private static void WriteJson(HttpListenerResponse response, JToken value)
        {
            WriteText(response, "application/json", Encoding.UTF8.GetBytes(value.ToString(Formatting.None)));
        }

        private static void WriteText(HttpListenerResponse response, string contentType, byte[] bytes)
        {
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}

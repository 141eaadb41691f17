// Stands in for Microsoft.Owin.Host.HttpListener (not served): serves an OWIN application on System.Net.HttpListener,
// one OWIN environment a request. Under Mono an https address uses the certificate bound to its port
// (~/.config/.mono/httplistener/{port}.cer and .pvk).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace Microsoft.Owin.Hosting
{
    public class HttpListenerServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly AppFunc _app;
        private readonly List<string> _pathBases;
        private readonly CancellationTokenSource _stopping = new CancellationTokenSource();

        public HttpListenerServer(IEnumerable<string> urls, AppFunc app)
        {
            _app = app;
            foreach (var url in urls)
                _listener.Prefixes.Add(url.EndsWith("/", StringComparison.Ordinal) ? url : url + "/");
            // Longest first, so a request takes the most specific address's path as its path base.
            _pathBases = _listener.Prefixes
                .Select(prefix => prefix.Substring(prefix.IndexOf('/', prefix.IndexOf("//", StringComparison.Ordinal) + 2)).TrimEnd('/'))
                .Distinct()
                .OrderByDescending(path => path.Length)
                .ToList();
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        private async Task AcceptAsync()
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
                var ignored = Task.Run(() => ProcessAsync(context));
            }
        }

        private async Task ProcessAsync(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = request.Url.AbsolutePath;
                var pathBase = _pathBases.First(candidate => candidate.Length == 0
                    || path.Equals(candidate, StringComparison.OrdinalIgnoreCase)
                    || path.StartsWith(candidate + "/", StringComparison.OrdinalIgnoreCase));

                var requestHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
                foreach (string name in request.Headers)
                    requestHeaders[name] = request.Headers.GetValues(name);
                var responseHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
                var body = new MemoryStream();

                var environment = new Dictionary<string, object>(StringComparer.Ordinal)
                {
                    ["owin.Version"] = "1.0",
                    ["owin.CallCancelled"] = _stopping.Token,
                    ["owin.RequestProtocol"] = "HTTP/" + request.ProtocolVersion,
                    ["owin.RequestMethod"] = request.HttpMethod,
                    ["owin.RequestScheme"] = request.Url.Scheme,
                    ["owin.RequestPathBase"] = pathBase,
                    ["owin.RequestPath"] = path.Substring(pathBase.Length),
                    ["owin.RequestQueryString"] = request.Url.Query.TrimStart('?'),
                    ["owin.RequestHeaders"] = requestHeaders,
                    ["owin.RequestBody"] = request.InputStream,
                    ["owin.ResponseHeaders"] = responseHeaders,
                    ["owin.ResponseBody"] = body,
                    ["server.RemoteIpAddress"] = request.RemoteEndPoint?.Address.ToString(),
                    ["server.RemotePort"] = request.RemoteEndPoint?.Port.ToString(),
                    ["server.LocalIpAddress"] = request.LocalEndPoint?.Address.ToString(),
                    ["server.LocalPort"] = request.LocalEndPoint?.Port.ToString(),
                    ["server.IsLocal"] = request.IsLocal
                };

                await _app(environment);

                response.StatusCode = environment.TryGetValue("owin.ResponseStatusCode", out var status) ? (int)status : 200;
                if (environment.TryGetValue("owin.ResponseReasonPhrase", out var reason) && reason != null)
                    response.StatusDescription = (string)reason;
                foreach (var header in responseHeaders)
                {
                    if (header.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase)
                        || header.Key.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                        response.ContentType = string.Join(", ", header.Value);
                    else
                        foreach (var value in header.Value)
                            response.Headers.Add(header.Key, value);
                }
                response.ContentLength64 = body.Length;
                if (body.Length > 0 && request.HttpMethod != "HEAD")
                {
                    body.Position = 0;
                    await body.CopyToAsync(response.OutputStream);
                }
            }
            catch (Exception exception)
            {
                Console.Error.WriteLine("Request {0} failed: {1}", request.Url, exception);
                try
                {
                    response.StatusCode = 500;
                }
                catch (InvalidOperationException)
                {
                    // The headers went out already.
                }
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                    // The client went away.
                }
            }
        }

        public void Dispose()
        {
            _stopping.Cancel();
            _listener.Close();
        }
    }
}

using Google.Protobuf;
using Models.AcsMpd;
using Newtonsoft.Json;
using Sytaro.Communication.CloudServerProxy;
using Sytaro.Communication.CloudServerProxy.Models;
using Sytaro.Communication.Common;
using Sytaro.Communication.Common.Server;
using Sytaro.Communication.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sytaro.Communication.Server
{
    /// <summary>
    /// Serves the mobile programming devices that reach this server through the cloud proxy (the
    /// ProxyInstallationId, NamingConvention and Preferred proxies of the device's QR code). For each
    /// proxy, whose address is NamingConvention with the proxy number put in ({0}), it asks
    /// {proxy}installations/{InstallationId}/next for the next relayed Request (a long poll; 204 when
    /// none came), hands its message (an AcsMpdCommandPackage) to the MPD command handler, and posts
    /// the Reply (the AcsMpdResponsePackage packed by MessageHelper, as on the MPD port) to
    /// {proxy}installations/{InstallationId}/replies.
    /// </summary>
    public class MPDCloudServerProxyManager : ILoggable
    {
        private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);

        private readonly ICommandHandler<AcsMpdCommandPackage, AcsMpdResponsePackage> _handler;
        private readonly HttpClient _httpClient = new HttpClient();
        private CancellationTokenSource _cancellation;
        private List<Task> _relays = new List<Task>();

        public MPDCloudServerProxyManager(ICommandHandler<AcsMpdCommandPackage, AcsMpdResponsePackage> mpdCommandHandler)
        {
            _handler = mpdCommandHandler;
        }

        public void Start(ICloudServerProxyConfig config)
        {
            if (config == null || string.IsNullOrWhiteSpace(config.InstallationId) || string.IsNullOrWhiteSpace(config.NamingConvention))
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "The cloud proxy has no installation id or naming convention; devices cannot reach this server through it", null));
                return;
            }
            _cancellation = new CancellationTokenSource();
            var token = _cancellation.Token;
            var proxies = config.Preferred != null && config.Preferred.Any() ? config.Preferred : new[] { 0 };
            _relays = proxies.Select(n => string.Format(config.NamingConvention, n))
                .Select(proxy => Task.Run(() => RelayAsync(proxy.EndsWith("/") ? proxy : proxy + "/", config.InstallationId, token)))
                .ToList();
        }

        public void Stop()
        {
            _cancellation?.Cancel();
            Task.WaitAll(_relays.ToArray(), TimeSpan.FromSeconds(5));
        }

        private async Task RelayAsync(string proxy, string installationId, CancellationToken token)
        {
            var installation = $"{proxy}installations/{Uri.EscapeDataString(installationId)}/";
            this.Log($"Serving mobile programming devices through the cloud proxy {proxy}");
            while (!token.IsCancellationRequested)
            {
                try
                {
                    using (var next = await _httpClient.PostAsync(installation + "next", new StringContent(""), token))
                    {
                        if (next.StatusCode == HttpStatusCode.NoContent)
                            continue;
                        next.EnsureSuccessStatusCode();
                        var request = JsonConvert.DeserializeObject<Request>(await next.Content.ReadAsStringAsync());
                        var reply = new Reply { RequestId = request.RequestId, Message = Answer(request.Message) };
                        var content = new StringContent(JsonConvert.SerializeObject(reply), Encoding.UTF8, "application/json");
                        using (var posted = await _httpClient.PostAsync(installation + "replies", content, token))
                        {
                            if (!posted.IsSuccessStatusCode)
                                this.Log(new LogEntry(LoggingEventType.Warning, $"The cloud proxy took no reply for request {request.RequestId} ({posted.StatusCode})", null));
                        }
                    }
                }
                catch (Exception) when (token.IsCancellationRequested)
                {
                    return;
                }
                catch (Exception e)
                {
                    this.Log(new LogEntry(LoggingEventType.Warning, $"Cloud proxy {proxy} unavailable: {e.Message}", null));
                    try { await Task.Delay(RetryDelay, token); } catch (OperationCanceledException) { return; }
                }
            }
        }

        private byte[] Answer(byte[] message)
        {
            AcsMpdResponsePackage response;
            try
            {
                response = _handler.HandleCommand(AcsMpdCommandPackage.Parser.ParseFrom(message ?? new byte[0]));
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, "Could not handle a request relayed by the cloud proxy", e));
                response = _handler.handleInvalidCommand();
            }
            return MessageHelper.PackMessage(response.ToByteArray());
        }
    }
}

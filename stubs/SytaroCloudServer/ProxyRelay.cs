// Stand-in for the Sytaro cloud service: the MPD proxy, a relay between mobile programming devices
// and an ACS server they cannot reach directly. The server (MPDCloudServerProxyManager) asks for the
// next request for its installation and posts each reply; a device posts a request for an
// installation and waits for its reply. The messages are the devices' encrypted packages, relayed
// as they are; requests and replies are the Sytaro.Communication.CloudServerProxy DTOs.
using Sytaro.Communication.CloudServerProxy.Models;
using System;
using System.Collections.Concurrent;

namespace SytaroCloudServer
{
    public class ProxyRelay
    {
        private static readonly TimeSpan PresenceWindow = TimeSpan.FromMinutes(1);

        private readonly ConcurrentDictionary<string, BlockingCollection<Request>> _pending = new ConcurrentDictionary<string, BlockingCollection<Request>>();
        private readonly ConcurrentDictionary<string, Request> _waiting = new ConcurrentDictionary<string, Request>();
        private readonly ConcurrentDictionary<string, DateTime> _lastSeen = new ConcurrentDictionary<string, DateTime>();

        /// <summary>
        /// An installation exists while its server has asked for requests within the last minute.
        /// </summary>
        public PingReply Ping(PingRequest ping)
        {
            return new PingReply { Exists = _lastSeen.TryGetValue(ping.InstallationId ?? "", out var seen) && DateTime.UtcNow - seen < PresenceWindow };
        }

        /// <summary>
        /// The server's side: the next request for the installation, or null when none comes in time.
        /// </summary>
        public Request Next(string installationId, TimeSpan wait)
        {
            _lastSeen[installationId] = DateTime.UtcNow;
            return Queue(installationId).TryTake(out var request, wait) ? request : null;
        }

        /// <summary>
        /// The server's side: the reply to a request; false when no device waits for it any more.
        /// </summary>
        public bool SetReply(Reply reply)
        {
            if (!_waiting.TryRemove(reply.RequestId ?? "", out var request))
                return false;
            request.SetReply(reply);
            return true;
        }

        /// <summary>
        /// The device's side: hands the request to the installation's server and waits for the
        /// reply; null when the installation is unknown or does not answer in time.
        /// </summary>
        public Reply Relay(Request request, TimeSpan wait)
        {
            if (!Ping(new PingRequest { InstallationId = request.InstallationId }).Exists)
                return null;
            request.RequestId = Guid.NewGuid().ToString("N");
            var replyTask = request.GetReplyTask().Task;
            _waiting[request.RequestId] = request;
            Queue(request.InstallationId).Add(request);
            if (replyTask.Wait(wait))
                return replyTask.Result;
            _waiting.TryRemove(request.RequestId, out _);
            return null;
        }

        private BlockingCollection<Request> Queue(string installationId)
        {
            return _pending.GetOrAdd(installationId, _ => new BlockingCollection<Request>());
        }
    }
}

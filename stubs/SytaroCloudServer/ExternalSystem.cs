// Stand-in for the Sytaro cloud service: what one ACS shares with an external lock system (Switch
// Tech) through the cloud, and the order the cloud asks for: register first, then the initial
// credential sync, then access data.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SytaroCloudServer
{
    public class ExternalSystem
    {
        private readonly object _sync = new object();
        private readonly SortedDictionary<int, JObject> _credentials = new SortedDictionary<int, JObject>();
        private readonly SortedDictionary<int, JObject> _deviceMetadata = new SortedDictionary<int, JObject>();
        private readonly List<Tuple<ulong, JObject>> _events = new List<Tuple<ulong, JObject>>();
        private ulong _lastWatermark;

        public bool Registered { get; private set; }
        public bool CredentialsSynced { get; private set; }
        public JArray Doors { get; private set; }
        public JObject AccessData { get; private set; }
        public JArray Blocklist { get; private set; }

        public JObject Register()
        {
            lock (_sync)
            {
                Registered = true;
                return Result(null, null);
            }
        }

        public JObject SetDoors(JArray doors)
        {
            lock (_sync)
            {
                if (!Registered)
                    return NotRegistered();
                Doors = doors;
                return Result(null, null);
            }
        }

        public JObject SetCredentials(JArray credentials)
        {
            lock (_sync)
            {
                if (!Registered)
                    return NotRegistered();
                foreach (JObject credential in credentials)
                {
                    _credentials[(int)credential["CredentialId"]] = credential;
                }
                CredentialsSynced = true;
                return Result(null, null);
            }
        }

        public JObject SetAccessData(JObject accessData)
        {
            lock (_sync)
            {
                if (!Registered)
                    return NotRegistered();
                if (!CredentialsSynced)
                    return Result("INITIAL_SYNC_INCOMPLETE", "Send the credentials before the access data.");
                AccessData = accessData;
                return Result(null, null);
            }
        }

        public JObject SetBlocklist(JArray blocklist)
        {
            lock (_sync)
            {
                if (!Registered)
                    return NotRegistered();
                Blocklist = blocklist;
                return Result(null, null);
            }
        }

        public JArray GetCredentials()
        {
            lock (_sync) return new JArray(_credentials.Values);
        }

        public JObject GetCredential(int credentialId)
        {
            lock (_sync) return _credentials.TryGetValue(credentialId, out var credential) ? credential : null;
        }

        public void ReportDeviceMetadata(JObject metadata)
        {
            lock (_sync) _deviceMetadata[(int)metadata["DoorId"]] = metadata;
        }

        public JArray GetDeviceMetadata()
        {
            lock (_sync) return new JArray(_deviceMetadata.Values);
        }

        /// <summary>
        /// Keeps an event a lock reported. Its time is never at or before a time already handed
        /// out, so an event reported just after a read is not missed by the next one.
        /// </summary>
        public void ReportEvent(JObject reportedEvent)
        {
            lock (_sync) _events.Add(Tuple.Create(Math.Max(Now(), _lastWatermark + 1), reportedEvent));
        }

        /// <summary>
        /// The events after the given Unix time, with the time this answer reports up to.
        /// </summary>
        public JObject GetEventsSince(ulong since)
        {
            lock (_sync)
            {
                var watermark = Math.Max(Now(), _events.Select(x => x.Item1).DefaultIfEmpty(0UL).Max());
                _lastWatermark = Math.Max(_lastWatermark, watermark);
                var found = _events.Where(x => x.Item1 > since && x.Item1 <= watermark).Select(x => x.Item2).ToList();
                return new JObject
                {
                    ["ReportedResultsDateTimeHistory"] = watermark,
                    ["DeviceLogs"] = new JArray(found.Where(x => x["DeviceEventBytes"] != null)),
                    ["KeyUpdateEvents"] = new JArray(found.Where(x => x["KeyUpdateEventBytes"] != null)),
                };
            }
        }

        private static ulong Now()
        {
            return (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private static JObject NotRegistered()
        {
            return Result("NOT_REGISTERED", "Register with the external system first.");
        }

        private static JObject Result(string failureCode, string failureMessage)
        {
            return new JObject
            {
                ["Success"] = failureCode == null,
                ["FailureCode"] = failureCode,
                ["FailureMessage"] = failureMessage,
            };
        }
    }
}

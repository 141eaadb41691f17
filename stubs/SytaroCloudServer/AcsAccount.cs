// Stand-in for the Sytaro cloud service: the in-memory state of one access-control system (ACS)
// account and the rules the cloud applies to what the system pushes.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SytaroCloudServer
{
    public class AcsAccount
    {
        private readonly object _sync = new object();
        private readonly HashSet<string> _reservedCredentialIds = new HashSet<string>();
        private readonly List<JObject> _users = new List<JObject>();
        private readonly SortedDictionary<long, JObject> _lockData = new SortedDictionary<long, JObject>();
        private readonly List<string> _pendingNotifications = new List<string>();
        private readonly Dictionary<string, List<JObject>> _userNotifications = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ExternalSystem> _externalSystems = new Dictionary<string, ExternalSystem>(StringComparer.OrdinalIgnoreCase);
        private long _lastLockDataId;

        public AcsAccount(string acsId, string token)
        {
            AcsId = acsId;
            Token = token;
        }

        public string AcsId { get; }
        public string Token { get; }
        public string InstanceToken { get; set; }
        public JObject Configuration { get; set; }
        public JArray Doors { get; set; } = new JArray();

        public int ReserveCredentialIds(IEnumerable<byte[]> credentialIds)
        {
            lock (_sync)
            {
                foreach (var id in credentialIds)
                    _reservedCredentialIds.Add(Convert.ToBase64String(id));
                return _reservedCredentialIds.Count;
            }
        }

        public JObject GetCredentialReservations()
        {
            lock (_sync)
            {
                return new JObject
                {
                    ["Total"] = _reservedCredentialIds.Count,
                    ["CredentialIds"] = new JArray(_reservedCredentialIds.Select(x => (object)x)),
                };
            }
        }

        /// <summary>
        /// Replaces the whole user set, or with replaceAll false upserts by e-mail address. Returns
        /// the credentials refused; a refused credential is left out of the stored user.
        /// </summary>
        public JArray StoreUsers(IEnumerable<JObject> users, IEnumerable<string> deleteEmailAddresses, bool replaceAll)
        {
            var refused = new JArray();
            lock (_sync)
            {
                if (replaceAll)
                    _users.Clear();
                foreach (var email in deleteEmailAddresses ?? Enumerable.Empty<string>())
                    _users.RemoveAll(x => SameEmail(x, email));

                foreach (var user in users ?? Enumerable.Empty<JObject>())
                {
                    var email = (string)user["EmailAddress"];
                    var credentials = user["Credentials"] as JArray ?? new JArray();
                    _users.RemoveAll(x => SameEmail(x, email));
                    if (!IsValidEmail(email))
                    {
                        foreach (JObject credential in credentials)
                            refused.Add(Refusal(user, credential, "CREDENTIAL_EMAIL_ADDRESS_INVALID", null));
                        continue;
                    }

                    var accepted = new JArray();
                    foreach (JObject credential in credentials)
                    {
                        var credentialId = (string)credential["CredentialId"];
                        var holder = _users.FirstOrDefault(x => ((JArray)x["Credentials"]).Any(c => (string)c["CredentialId"] == credentialId));
                        if (credentialId == null || !_reservedCredentialIds.Contains(credentialId))
                            refused.Add(Refusal(user, credential, "CREDENTIAL_ID_NOT_RESERVED_BY_ACS", null));
                        else if (holder != null || accepted.Any(c => (string)c["CredentialId"] == credentialId))
                            refused.Add(Refusal(user, credential, "CREDENTIAL_ID_USED_BY_OTHER_CREDENTIAL", (string)(holder ?? user)["EmailAddress"]));
                        else
                            accepted.Add(credential);
                    }
                    var stored = (JObject)user.DeepClone();
                    stored["Credentials"] = accepted;
                    _users.Add(stored);
                }
            }
            return refused;
        }

        public JObject GetUser(string email)
        {
            lock (_sync)
            {
                return _users.FirstOrDefault(x => SameEmail(x, email));
            }
        }

        /// <summary>
        /// Stores what a phone uploaded, gives it the next id and tells the system through a
        /// PENDING_LOCK_DATA notification.
        /// </summary>
        public JObject AddLockData(JObject lockData)
        {
            lock (_sync)
            {
                var id = ++_lastLockDataId;
                var stored = (JObject)lockData.DeepClone();
                stored["Id"] = id.ToString();
                stored["AcsId"] = AcsId;
                stored["CreatedPMCADateTime"] = DateTimeOffset.UtcNow;
                _lockData.Add(id, stored);
                Notify("PENDING_LOCK_DATA");
                return stored;
            }
        }

        public int LockDataTotal
        {
            get { lock (_sync) return _lockData.Count; }
        }

        public JObject GetLockData(int count)
        {
            lock (_sync)
            {
                return new JObject
                {
                    ["LockDatas"] = new JArray(_lockData.Values.Take(count)),
                    ["Total"] = _lockData.Count,
                };
            }
        }

        public int DeleteLockDataThrough(long id)
        {
            lock (_sync)
            {
                foreach (var key in _lockData.Keys.Where(x => x <= id).ToList())
                    _lockData.Remove(key);
                return _lockData.Count;
            }
        }

        /// <summary>
        /// Keeps the message for the user's phone; false when no such user was pushed.
        /// </summary>
        public bool AddUserNotification(JObject notification)
        {
            var email = (string)notification["EmailAddress"];
            lock (_sync)
            {
                if (GetUser(email) == null)
                    return false;
                if (!_userNotifications.TryGetValue(email, out var list))
                    _userNotifications[email] = list = new List<JObject>();
                list.Add(notification);
                return true;
            }
        }

        public JArray GetUserNotifications(string email)
        {
            lock (_sync)
            {
                return _userNotifications.TryGetValue(email, out var list) ? new JArray(list) : new JArray();
            }
        }

        public void Notify(string notificationType)
        {
            lock (_sync)
            {
                _pendingNotifications.Add(notificationType);
                Monitor.PulseAll(_sync);
            }
        }

        /// <summary>
        /// Hands out the notifications not yet taken, waiting up to the given time for one.
        /// </summary>
        public JArray TakeNotifications(TimeSpan wait)
        {
            lock (_sync)
            {
                var until = DateTime.UtcNow + wait;
                while (_pendingNotifications.Count == 0 && DateTime.UtcNow < until)
                    Monitor.Wait(_sync, until - DateTime.UtcNow);
                var result = new JArray(_pendingNotifications.Select(x => new JObject { ["NotificationType"] = x }));
                _pendingNotifications.Clear();
                return result;
            }
        }

        public ExternalSystem GetExternalSystem(string systemType)
        {
            lock (_sync)
            {
                if (!_externalSystems.TryGetValue(systemType, out var system))
                    _externalSystems[systemType] = system = new ExternalSystem();
                return system;
            }
        }

        private static bool SameEmail(JObject user, string email)
        {
            return string.Equals((string)user["EmailAddress"], email, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsValidEmail(string email)
        {
            var at = email?.IndexOf('@') ?? -1;
            return at > 0 && at < email.Length - 1 && email.IndexOf(' ') < 0;
        }

        private static JObject Refusal(JObject user, JObject credential, string reason, string otherEmail)
        {
            return new JObject
            {
                ["UserName"] = user["Name"],
                ["EmailAddress"] = user["EmailAddress"],
                ["CredentialName"] = credential["Name"],
                ["CredentialId"] = credential["CredentialId"],
                ["BadCredentialIdReason"] = reason,
                ["OtherUserEmailAddress"] = otherEmail,
            };
        }
    }
}

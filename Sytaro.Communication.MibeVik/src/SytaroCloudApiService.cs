using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Sytaro.Communication.Logging;
using Sytaro.Communication.MibeVik.Models;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sytaro.Communication.MibeVik
{
    /// <summary>
    /// Talks to the Sytaro cloud at ISytaroCloudConfiguration.Host with JSON over HTTP. The system
    /// signs in with McAcsId and McToken (and its InstanceToken) and sends the access token it gets
    /// back as a bearer token; a 401 makes it sign in again and repeat the call once. Settings are
    /// read through the getter on every call.
    /// </summary>
    public class SytaroCloudApiService : ISytaroCloudApiService, ILoggable
    {
        private const string ApiRoot = "api/v1/acs";
        private const string SwitchTechRoot = ApiRoot + "/external/" + nameof(ExternalSystemType.SwitchTech);
        private const int NotificationWaitSeconds = 20;
        private static readonly TimeSpan NotificationRetryDelay = TimeSpan.FromSeconds(5);

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
        };

        private readonly ISytaroCloudConfigGetter _configGetter;
        private readonly HttpClient _client = new HttpClient();
        private readonly SemaphoreSlim _signInLock = new SemaphoreSlim(1, 1);
        private readonly IObservable<AcsNotification> _notifications;
        private string _accessToken;
        private volatile bool _allowNotificationConnect;

        public SytaroCloudApiService(ISytaroCloudConfigGetter configGetter)
        {
            _configGetter = configGetter;
            _notifications = Observable.Create<AcsNotification>(ListenForNotificationsAsync).Publish().RefCount();
        }

        private ISytaroCloudConfiguration Config => _configGetter.Configuration;

        public void SetAllowNotificationConnect(bool allow)
        {
            _allowNotificationConnect = allow;
        }

        public Task UpdateSettingsAsync(ISytaroCloudConfiguration oldConfig, ISytaroCloudConfiguration newConfig)
        {
            // A new host or account needs a new sign-in; the other settings are read per call.
            if (oldConfig == null || newConfig == null
                || oldConfig.Host != newConfig.Host
                || oldConfig.McAcsId != newConfig.McAcsId
                || oldConfig.McToken != newConfig.McToken
                || oldConfig.InstanceToken != newConfig.InstanceToken)
            {
                _accessToken = null;
            }
            return Task.CompletedTask;
        }

        public async Task<PingResponse> PingAsync()
        {
            try
            {
                return await SignInAsync(CancellationToken.None) ? PingResponse.SUCCESS : PingResponse.INVALID_CREDENTIALS;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is ArgumentException)
            {
                this.Log(new LogEntry(LoggingEventType.Warning, $"Sytaro cloud at \"{Config.Host}\" cannot be reached: {e.Message}"));
                return PingResponse.UNREACHABLE_HOST;
            }
        }

        public async Task ConfigureAsync(AcsViewModelWrite acsViewModelWrite)
        {
            using (var response = await SendAsync(HttpMethod.Put, ApiRoot, acsViewModelWrite))
            {
                await EnsureSuccessAsync(response);
            }
        }

        public Task<AcsCredentialReservationsViewModel> GetCredentialIdsAsync()
        {
            return GetAsync<AcsCredentialReservationsViewModel>(ApiRoot + "/credential-ids");
        }

        public async Task<bool> SetDoorsAsync(List<AcsDoorViewModel> doors)
        {
            using (var response = await SendAsync(HttpMethod.Put, ApiRoot + "/doors", doors))
            {
                if (!response.IsSuccessStatusCode)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"Sytaro cloud refused the doors: {await DescribeAsync(response)}"));
                }
                return response.IsSuccessStatusCode;
            }
        }

        public Task<List<BadCredentialViewModel>> SetUsersAsync(List<AcsUserViewModel> users)
        {
            return SendForAsync<List<BadCredentialViewModel>>(HttpMethod.Put, ApiRoot + "/users", users);
        }

        public Task<List<BadCredentialViewModel>> PatchUsersAsync(AcsUsersPatchViewModel usersPatch)
        {
            return SendForAsync<List<BadCredentialViewModel>>(new HttpMethod("PATCH"), ApiRoot + "/users", usersPatch);
        }

        public Task<AcsLockDataTotalViewModel> GetLockDataTotalAsync()
        {
            return GetAsync<AcsLockDataTotalViewModel>(ApiRoot + "/lock-data/total");
        }

        public Task<AcsLockDataListViewModel> GetLockDatasAsync(int count = 50)
        {
            return GetAsync<AcsLockDataListViewModel>(ApiRoot + "/lock-data?count=" + count);
        }

        public Task<AcsLockDataTotalViewModel> DeleteLockDataBeforeAndIncludingIdAsync(string lockDataId)
        {
            return SendForAsync<AcsLockDataTotalViewModel>(HttpMethod.Delete, ApiRoot + "/lock-data?throughId=" + Uri.EscapeDataString(lockDataId), null);
        }

        public async Task<bool> SendUserNotification(AcsUserNotificationViewModel acsUserNotificationViewModel)
        {
            using (var response = await SendAsync(HttpMethod.Post, ApiRoot + "/user-notifications", acsUserNotificationViewModel))
            {
                if (!response.IsSuccessStatusCode)
                {
                    this.Log(new LogEntry(LoggingEventType.Error, $"Sytaro cloud refused the user notification: {await DescribeAsync(response)}"));
                }
                return response.IsSuccessStatusCode;
            }
        }

        public IObservable<AcsNotification> GetNotificationObservable()
        {
            return _notifications;
        }

        public Task<ResultDetails> EnsureSwitchTechRegistrationAsync()
        {
            return SendForResultAsync(HttpMethod.Post, SwitchTechRoot + "/registration", null);
        }

        public Task<ResultDetails> SetExternalDoorsAsync(IEnumerable<AcsDoorViewModel> acsDoors)
        {
            return SendForResultAsync(HttpMethod.Put, SwitchTechRoot + "/doors", acsDoors);
        }

        public Task<List<AcsExternalCredentialViewModel>> GetExternalCredentials(ExternalSystemType systemType)
        {
            return GetAsync<List<AcsExternalCredentialViewModel>>(ExternalRoot(systemType) + "/credentials");
        }

        public async Task<AcsExternalCredentialViewModel> GetExternalCredential(ExternalSystemType systemType, int credentialId)
        {
            using (var response = await SendAsync(HttpMethod.Get, ExternalRoot(systemType) + "/credentials/" + credentialId, null))
            {
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return null;
                return await ReadAsync<AcsExternalCredentialViewModel>(response);
            }
        }

        public Task<ResultDetails> SetExternalCredentials(IEnumerable<AcsExternalCredentialViewModel> externalCredentials)
        {
            return SendForResultAsync(HttpMethod.Put, SwitchTechRoot + "/credentials", externalCredentials);
        }

        public Task<ResultDetails> SetExternalAccessDataAsync(AcsAccessDataViewModel accessData)
        {
            return SendForResultAsync(HttpMethod.Put, SwitchTechRoot + "/access-data", accessData);
        }

        public async Task<IEnumerable<AcsExternalDeviceMetadataViewModel>> GetActiveDeviceMetadataList(ExternalSystemType systemType)
        {
            return await GetAsync<List<AcsExternalDeviceMetadataViewModel>>(ExternalRoot(systemType) + "/device-metadata");
        }

        public Task<ExternalEventsContainer> GetLatestExternalEvents(ExternalSystemType systemType, ulong lastKnownGetDateUnix)
        {
            return GetAsync<ExternalEventsContainer>(ExternalRoot(systemType) + "/events?since=" + lastKnownGetDateUnix);
        }

        public Task<ResultDetails> SetExternalBlocklist(IEnumerable<AcsExternalBlockListViewModel> blocklist)
        {
            return SendForResultAsync(HttpMethod.Put, SwitchTechRoot + "/blocklist", blocklist);
        }

        private static string ExternalRoot(ExternalSystemType systemType)
        {
            return ApiRoot + "/external/" + systemType;
        }

        /// <summary>
        /// Long-polls the cloud for notifications while connecting is allowed and someone listens.
        /// A failed poll is logged and tried again after a pause.
        /// </summary>
        private async Task ListenForNotificationsAsync(IObserver<AcsNotification> observer, CancellationToken cancellationToken)
        {
            try
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    if (!_allowNotificationConnect)
                    {
                        await Task.Delay(NotificationRetryDelay, cancellationToken);
                        continue;
                    }
                    try
                    {
                        List<AcsNotification> notifications;
                        using (var response = await SendAsync(HttpMethod.Get, ApiRoot + "/notifications?waitSeconds=" + NotificationWaitSeconds, null, cancellationToken))
                        {
                            notifications = await ReadAsync<List<AcsNotification>>(response);
                        }
                        foreach (var notification in notifications)
                        {
                            observer.OnNext(notification);
                        }
                    }
                    catch (Exception e) when (!cancellationToken.IsCancellationRequested)
                    {
                        this.Log(new LogEntry(LoggingEventType.Warning, $"Sytaro cloud notification connection failed: {e.Message}"));
                        await Task.Delay(NotificationRetryDelay, cancellationToken);
                    }
                }
            }
            catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
            {
            }
        }

        private async Task<T> GetAsync<T>(string path)
        {
            using (var response = await SendAsync(HttpMethod.Get, path, null))
            {
                return await ReadAsync<T>(response);
            }
        }

        private async Task<T> SendForAsync<T>(HttpMethod method, string path, object body)
        {
            using (var response = await SendAsync(method, path, body))
            {
                return await ReadAsync<T>(response);
            }
        }

        /// <summary>
        /// The cloud answers these calls with a ResultDetails body, also when it refuses them.
        /// </summary>
        private async Task<ResultDetails> SendForResultAsync(HttpMethod method, string path, object body)
        {
            using (var response = await SendAsync(method, path, body))
            {
                var text = await response.Content.ReadAsStringAsync();
                var result = string.IsNullOrWhiteSpace(text) ? null : JsonConvert.DeserializeObject<ResultDetails>(text, JsonSettings);
                return result ?? new ResultDetails
                {
                    Success = response.IsSuccessStatusCode,
                    FailureCode = response.IsSuccessStatusCode ? null : ((int)response.StatusCode).ToString(),
                    FailureMessage = response.IsSuccessStatusCode ? null : response.ReasonPhrase,
                };
            }
        }

        private async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, object body, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (_accessToken == null && !await SignInAsync(cancellationToken))
                throw new UnauthorizedAccessException($"The Sytaro cloud refused the sign-in of system \"{Config.McAcsId}\".");

            var response = await SendOnceAsync(method, path, body, cancellationToken);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                // The access token has expired or was revoked: sign in again and repeat the call once.
                response.Dispose();
                if (!await SignInAsync(cancellationToken))
                    throw new UnauthorizedAccessException($"The Sytaro cloud refused the sign-in of system \"{Config.McAcsId}\".");
                response = await SendOnceAsync(method, path, body, cancellationToken);
            }
            return response;
        }

        private Task<HttpResponseMessage> SendOnceAsync(HttpMethod method, string path, object body, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(method, BuildUri(path));
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _accessToken);
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body, JsonSettings), Encoding.UTF8, "application/json");
            }
            return _client.SendAsync(request, cancellationToken);
        }

        /// <summary>
        /// Returns false when the cloud refuses the account; a host that cannot be reached throws.
        /// </summary>
        private async Task<bool> SignInAsync(CancellationToken cancellationToken)
        {
            await _signInLock.WaitAsync(cancellationToken);
            try
            {
                var config = Config;
                var signIn = new { AcsId = config.McAcsId, Token = config.McToken, InstanceToken = config.InstanceToken };
                var content = new StringContent(JsonConvert.SerializeObject(signIn, JsonSettings), Encoding.UTF8, "application/json");
                using (var response = await _client.PostAsync(BuildUri(ApiRoot + "/authenticate"), content, cancellationToken))
                {
                    if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
                    {
                        _accessToken = null;
                        return false;
                    }
                    _accessToken = (await ReadAsync<AcsAuthenticationResponse>(response)).AccessToken;
                    return true;
                }
            }
            finally
            {
                _signInLock.Release();
            }
        }

        private Uri BuildUri(string path)
        {
            var host = Config.Host ?? "";
            return new Uri(new Uri(host.EndsWith("/") ? host : host + "/"), path);
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            await EnsureSuccessAsync(response);
            return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync(), JsonSettings);
        }

        private static async Task EnsureSuccessAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"Sytaro cloud: {await DescribeAsync(response)}");
        }

        private static async Task<string> DescribeAsync(HttpResponseMessage response)
        {
            var text = response.Content == null ? "" : await response.Content.ReadAsStringAsync();
            return $"{(int)response.StatusCode} {response.ReasonPhrase} {text}".Trim();
        }
    }
}

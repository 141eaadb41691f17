/*
 * Sits in an HttpClient pipeline and adds Bearer token authentication to every request it passes
 * on. Before the first request it logs in by posting the configured credentials as camelCase JSON
 * through its own HttpClient, then stores the returned token. A 4xx reply triggers one fresh login
 * and one resend, and DoAuthenticationAsync throws when login fails.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Sytaro.Communication.VideoIntegration.Models;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Sytaro.Communication.VideoIntegration
{
    public class WisenetDelegatingHandler : System.Net.Http.DelegatingHandler
    {
        private LoginRequestModel _loginRequestModel { get; set; }
        private LoginResponseModel _loginResponseModel { get; set; }

        private bool _authenticated = false;
        public bool Authenticated { get { return _authenticated; } }

        /// <summary>
        /// Separate client for login, so the login request does not pass back through this
        /// handler's SendAsync.
        /// </summary>
        private HttpClient _httpClient { get; set; } = new HttpClient();

        private JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings()
        {
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy(),
            },
            Formatting = Formatting.Indented,
        };
        /// <summary>
        /// The inner HttpClientHandler performs the actual network send for requests passing
        /// through this handler.
        /// </summary>
        public WisenetDelegatingHandler(IVideoIntegrationConfiguration _viConfig) : base(new HttpClientHandler())
        {
            _loginRequestModel = new LoginRequestModel()
            {
                Username = _viConfig.VideoIntegrationUsername,
                Password = _viConfig.VideoIntegrationPassword,
                SetCookie = false,
            };


            // The host must parse as an absolute URI or the Uri constructor throws; the login path
            // is resolved against it.
            _httpClient.BaseAddress = new Uri(_viConfig.VideoIntegrationHost);
            _httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (!_authenticated)
            {
                await DoAuthenticationAsync();
            }

            var responseMessage = await SendWithAuthHeadersAsync(request, cancellationToken);

            var sc = (int)responseMessage.StatusCode;

            // Only 400 to 499 counts: a 401 logs in again and resends once, while a 500 is
            // returned as is.
            if (!responseMessage.IsSuccessStatusCode && (sc >= 400 && sc < 500))
            {
                //session probably timed out
                //do authentication again
                await DoAuthenticationAsync();

                //and try request again
                responseMessage = await SendWithAuthHeadersAsync(request, cancellationToken);
            }

            return responseMessage;
        }


        public async Task<bool> DoAuthenticationAsync()
        {
            //DO AUTHENTICATION
            var json = JsonConvert.SerializeObject(this._loginRequestModel, this._jsonSerializerSettings);
            var sc = new StringContent(json, Encoding.UTF8, "application/json");
            // The leading slash makes the path start at the host root, replacing any path given in
            // the base address.
            var resp = await this._httpClient.PostAsync("/rest/v2/login/sessions", sc);

            if (!resp.IsSuccessStatusCode)
            {
                // This exception propagates out of SendAsync, so the caller's request fails rather
                // than going out without a token.
                throw new Exception("Cannot authenticate. Please check username and password and that the Hanwha URL is correct.");
            }

            var loginRespMessage = await resp.Content.ReadAsStringAsync();

            this._loginResponseModel = JsonConvert.DeserializeObject<LoginResponseModel>(loginRespMessage, this._jsonSerializerSettings);
            // From now on SendAsync skips login until a 4xx reply forces a new one.
            this._authenticated = true;

            return true;
        }      

        private Task<HttpResponseMessage> SendWithAuthHeadersAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                // Overwrites any Authorization header on the request with the current token, so a
                // resend after a new login carries the new token.
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _loginResponseModel.Token);

                return base.SendAsync(request, cancellationToken);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}

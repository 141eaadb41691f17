using System;
using System.IdentityModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Reactive;
using System.Reactive.Linq;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Akavache;
using IdentityModel;
using IdentityModel.Client;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Contracts;
using Sytaro.Core.Exceptions;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using Sytaro.Security.Identity;
using Splat;

namespace Sytaro.LandeLin.Identity;

internal sealed class IdentityManager : IEnableLogger
{
    #region Private Members
    private static readonly IdentityManager _instance = new IdentityManager();
    
    // Use shared claims manager for consistent transformation across all authentication flows
    private static readonly SytaroClaimsAuthenticationManager _claimsAuthenticationManager =
        new SytaroClaimsAuthenticationManager(
            Locator.Current.GetService<IServiceFactory>().CreateClient<IOperatorService>());
    
    private readonly TokenServiceConfiguration _configuration;
    private readonly string _clientId;
    private readonly string _clientSecret;
    private TokenContainer _tokenContainer;
    private readonly IClientConfigurationProvider _clientConfigurationProvider;
    private readonly object _tokenLock = new object(); // Synchronization for _tokenContainer
    private ClaimsPrincipal _cachedPrincipal = null; // Cached principal with transformed claims
    private readonly object _principalLock = new object(); // Synchronization for _cachedPrincipal
    private const string TokenRefreshErrorJson = "{\"error\":\"invalid_grant\",\"error_description\":\"Failed to refresh token.\"}";
    private static readonly HttpClient _httpClient = new HttpClient();
    #endregion

    #region Constructor
    private IdentityManager()
    {
        _clientConfigurationProvider = Locator.Current.GetService<IClientConfigurationProvider>();

        var configuration = _clientConfigurationProvider.ActiveConfiguration;

        _configuration = new TokenServiceConfiguration(configuration.IdentityAuthorityUrl);
        _clientId = configuration.IdentityClientId;
        _clientSecret = configuration.IdentityClientSecret;

        // Attempt to load principal from persisted token during app startup
        // This ensures CurrentPrincipal is populated even if no explicit sign-in occurs
        Task.Run(() => RefreshIdentityAsync());
    }
    #endregion

    #region Properties
    public static IdentityManager Instance => _instance;

    /// <summary>
    /// Gets the current access token for API calls.
    /// </summary>
    public string AccessToken => GetAccessToken();

    /// <summary>
    /// Gets the current authenticated principal with transformed claims.
    /// Thread-safe read of cached principal populated by ClaimsAuthenticationManager.
    /// Returns Anonymous if user is not authenticated.
    /// </summary>
    public ClaimsPrincipal CurrentPrincipal
    {
        get
        {
            lock (_principalLock)
            {
                return _cachedPrincipal ?? Principal.Anonymous;
            }
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Signs in the user and retrieves an access token and refresh token.
    /// Validates that the authenticated principal is properly constructed.
    /// </summary>
    public async Task SignInAsync(string userName, string password)
    {
        this.Log().Debug($"[SignInAsync] START for user: {userName}");
        this.Log().Debug($"[SignInAsync] Current cached principal: {_cachedPrincipal?.Identity?.Name ?? "null"}");
        
        var response = await RequestTokenAsync(userName, password);

        if (response.IsError)
        {
            this.Log().Error($"[SignInAsync] ERROR: {response.Error}");
            throw new FailedLoginException($"Login failed for user: {userName}", new Exception(response.Error));
        }

        lock (_tokenLock)
        {
            _tokenContainer = new TokenContainer(response);
            this.Log().Debug($"[SignInAsync] Token container updated. Expires: {_tokenContainer.AccessTokenExpiration}");
        }

        // Reset principal to Anonymous - do NOT set _cachedPrincipal early
        // RefreshIdentityAsync will validate and only set it after successful UserInfo call
        lock (_principalLock) 
        {
            this.Log().Debug($"[SignInAsync] Clearing cached principal");
            _cachedPrincipal = Principal.Anonymous;
        }

        // Call RefreshIdentityAsync - it will properly set Principal or Anonymous based on result
        this.Log().Debug($"[SignInAsync] Calling RefreshIdentityAsync...");
        await RefreshIdentityAsync();
        this.Log().Debug($"[SignInAsync] RefreshIdentityAsync completed");
        
        // Validate that refresh succeeded and principal is authenticated
        lock (_principalLock)
        {
            var claimsCount =  _cachedPrincipal?.Claims?.Count() ?? 0;
            this.Log().Debug($"[SignInAsync] END. Principal: {_cachedPrincipal?.Identity?.Name}, Authenticated: {_cachedPrincipal?.Identity?.IsAuthenticated}, Claims: {claimsCount}");
            
            if (_cachedPrincipal == null || !_cachedPrincipal.Identity.IsAuthenticated)
            {
                throw new InvalidOperationException($"Failed to refresh identity for user: {userName}");
            }
        }
    }

    /// <summary>
    /// Signs out the user and revokes the access token and refresh token.
    /// </summary>
    public async Task SignOutAsync()
    {
        string accessToken;
        string refreshToken;
        lock (_tokenLock)
        {
            if (_tokenContainer is null)
                return;

            accessToken = _tokenContainer.AccessToken;
            refreshToken = _tokenContainer.RefreshToken;
            _tokenContainer = null;
        }

        await _httpClient.RevokeTokenAsync(new TokenRevocationRequest { Address = _configuration.TokenRevocationEndpoint, ClientId = _clientId,
            ClientSecret = _clientSecret, Token = accessToken, TokenTypeHint = OidcConstants.TokenTypes.AccessToken });
        await _httpClient.RevokeTokenAsync(new TokenRevocationRequest { Address = _configuration.TokenRevocationEndpoint, ClientId = _clientId,
            ClientSecret = _clientSecret, Token = refreshToken, TokenTypeHint = OidcConstants.TokenTypes.RefreshToken });
        
        // Clear cached principal on logout
        lock (_principalLock)
        {
            _cachedPrincipal = Principal.Anonymous;
        }
    }
    #endregion

    #region Private Methods
    private string GetAccessToken()
    {
        lock (_tokenLock)
        {
            if (_tokenContainer is null)
                return null;

            if (_tokenContainer.AccessTokenIsExpired)
            {
                this.Log().Debug($"[GetAccessToken] Access token expired, refreshing...");
                try
                {
                    var refreshTask = RefreshTokenAsync(_tokenContainer.RefreshToken);
                    var response = refreshTask.ConfigureAwait(false).GetAwaiter().GetResult();
                    
                    if (response.IsError)
                    {
                        this.Log().Error($"[GetAccessToken] Token refresh failed: {response.Error}");
                        // Token refresh failed - clear token and notify user of session expiry
                        _tokenContainer = null;
                        lock (_principalLock)
                        {
                            _cachedPrincipal = Principal.Anonymous;
                        }
                        
                        var iTokenEventManager = Locator.Current.GetService<ITokenEventManager>();
                        iTokenEventManager.TokenExpired.Execute().Subscribe();
                        this.Log().Warn($"[GetAccessToken] TokenExpired event fired due to refresh failure");
                        return null;
                    }
                    else
                    {
                        _tokenContainer = new TokenContainer(response);
                        this.Log().Debug($"[GetAccessToken] Token refreshed successfully. New expiration: {_tokenContainer.AccessTokenExpiration}");
                        
                        // Call RefreshIdentityAsync synchronously to ensure CurrentPrincipal is updated BEFORE continuing
                        this.Log().Debug($"[GetAccessToken] Refreshing identity (synchronous)...");
                        var refreshIdentityTask = RefreshIdentityAsync();
                        refreshIdentityTask.ConfigureAwait(false).GetAwaiter().GetResult();
                        this.Log().Debug($"[GetAccessToken] Identity refresh completed");
                    }
                }
                catch (Exception ex)
                {
                    this.Log().Error($"[GetAccessToken] Token refresh exception: {ex.Message}");
                    // Token refresh failed with exception - clear token and notify user
                    _tokenContainer = null;
                    lock (_principalLock)
                    {
                        _cachedPrincipal = Principal.Anonymous;
                    }
                    
                    var iTokenEventManager = Locator.Current.GetService<ITokenEventManager>();
                    iTokenEventManager.TokenExpired.Execute().Subscribe();
                    this.Log().Warn($"[GetAccessToken] TokenExpired event fired due to refresh exception");
                    return null;
                }
            }

            return _tokenContainer.AccessToken;
        }
    }

    private async Task<TokenResponse> RequestTokenAsync(string userName, string password)
    {
        // Request additional scopes expected by the IQ API (offline_access for refresh tokens).
        var tokenClient = NewTokenClient();
        var scopes = new[] { "openid", "profile", "roles", "adminservices", "offline_access" };
        try
        {
            return ThrowOnTransportError(await tokenClient.RequestPasswordTokenAsync(userName, password, string.Join(" ", scopes)));
        }
        catch (HttpRequestException e)
        {
            var settings =
                await BlobCache.Secure.GetOrCreateObject("SavedClientSettings",
                    ClientConfigurationProvider.GetNewSavedClientSettings );
            
            if (settings.IgnoreCertificateErrors)
            {
                // Added once; certificate errors are ignored only for the identity server's host.
                ServicePointManager.ServerCertificateValidationCallback -= IgnoreIdentityServerCertificateErrors;
                ServicePointManager.ServerCertificateValidationCallback += IgnoreIdentityServerCertificateErrors;

                return await tokenClient.RequestPasswordTokenAsync(userName, password,
                    string.Join(" ", scopes));
            }

            throw new InvalidCertificateException();
        }
    }

    private bool IgnoreIdentityServerCertificateErrors(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) =>
        sslPolicyErrors == SslPolicyErrors.None || (sender as HttpWebRequest)?.RequestUri.Host == new Uri(_configuration.TokenEndpoint).Host;

    private async Task<TokenResponse> RefreshTokenAsync(string refreshToken)
    {
        var tokenClient = NewTokenClient();
        try
        {
            return ThrowOnTransportError(await tokenClient.RequestRefreshTokenAsync(refreshToken).ConfigureAwait(false));
        }
        catch (HttpRequestException)
        {
            // Transport-level failure contacting the token endpoint; treat as refresh failure
            return await RefreshErrorResponseAsync().ConfigureAwait(false);
        }
        catch (System.InvalidOperationException ex) when (ex.Message?.IndexOf("Invalid JSON", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            // Token endpoint returned non-JSON (invalid grant page etc.) - treat as refresh failure
            this.Log().Warn($"[RefreshTokenAsync] Token endpoint returned non-JSON response: {ex.Message}");
            return await RefreshErrorResponseAsync().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Refreshes user identity by querying UserInfo endpoint with current access token.
    /// Extracts user claims (subject ID, name, roles) and creates a properly authenticated
    /// ClaimsPrincipal. This populates the cached principal that CurrentPrincipal returns.
    /// 
    /// Sets the Anonymous principal if UserInfo call fails (logs error but doesn't throw).
    /// </summary>
    private async Task RefreshIdentityAsync()
    {
        // Get access token
        var currentToken = this.AccessToken;
        this.Log().Debug($"[RefreshIdentityAsync] START. AccessToken available: {currentToken is not null}");
        
        ClaimsPrincipal transformedIdentity;

        // Call UserInfo endpoint if we have an access token
        if (currentToken is not null)
        {
            UserInfoResponse response;

            try
            {
                this.Log().Debug($"[RefreshIdentityAsync] Calling UserInfo endpoint...");
                response = ThrowOnTransportError(await _httpClient.GetUserInfoAsync(new UserInfoRequest { Address = _configuration.UserInfoEndpoint, Token = currentToken }).ConfigureAwait(false));
                this.Log().Debug($"[RefreshIdentityAsync] UserInfo response received. IsError: {response.IsError}");
            }
            catch (HttpRequestException ex)
            {
                this.Log().Error($"[RefreshIdentityAsync] HttpRequestException: {ex.Message}");
                // UserInfo endpoint failed; set principal to Anonymous
                transformedIdentity = Principal.Anonymous;
                lock (_principalLock)
                {
                    _cachedPrincipal = transformedIdentity;
                }
                return;
            }

            if (response.IsError)
            {
                this.Log().Error($"[RefreshIdentityAsync] UserInfo returned error");
                // UserInfo returned error response; set principal to Anonymous
                transformedIdentity = Principal.Anonymous;
            }
            else
            {
                // Parse claims from UserInfo response
                var claims = response.Claims.Select(x => new Claim(x.Type, x.Value)).ToList();
                this.Log().Debug($"[RefreshIdentityAsync] Received {claims.Count} claims from UserInfo");
                
                var subjectClaim = claims.FirstOrDefault(c => c.Type == "sub");
                var nameClaim = claims.FirstOrDefault(c => c.Type == "preferred_username" || c.Type == "name");
                var roleClaims = claims.Where(c => c.Type == "role").Select(c => c.Value).ToList();
                
                this.Log().Debug($"[RefreshIdentityAsync] User identity - Subject: {subjectClaim?.Value}, Name: {nameClaim?.Value}, Roles: {string.Join(", ", roleClaims)}");

                // Build initial principal from UserInfo
                var identity = new ClaimsIdentity(claims: claims, "AccessToken", "sub", "role");

                this.Log().Debug($"[RefreshIdentityAsync] Calling ClaimsAuthenticationManager.Authenticate for claims transformation...");
                
                // Use shared claims manager to apply transformation logic consistently
                transformedIdentity = _claimsAuthenticationManager.Authenticate("UI", new ClaimsPrincipal(identity));
                
                var finalClaimsCount = transformedIdentity.Claims.Count();
                var moduleClaims = transformedIdentity.Claims.Where(c => c.Type.Contains("/module/")).Count();
                this.Log().Debug($"[RefreshIdentityAsync] Claims transformation complete. Final identity: {transformedIdentity.Identity.Name}, Authenticated: {transformedIdentity.Identity.IsAuthenticated}, Total Claims: {finalClaimsCount}, Module Claims: {moduleClaims}");
            }
        }
        else
        {
            this.Log().Debug($"[RefreshIdentityAsync] No access token, setting to Anonymous");
            // No access token; set principal to Anonymous
            transformedIdentity = Principal.Anonymous;
        }

        // Thread-safe update of cached principal
        lock (_principalLock)
        {
            var oldPrincipal = _cachedPrincipal?.Identity?.Name ?? "null";
            var oldClaimsCount = _cachedPrincipal?.Claims?.Count() ?? 0;
            
            _cachedPrincipal = transformedIdentity;
            
            var newPrincipal = _cachedPrincipal?.Identity?.Name ?? "null";
            var newClaimsCount = _cachedPrincipal?.Claims?.Count() ?? 0;
            this.Log().Debug($"[RefreshIdentityAsync] END. Cached principal updated: {oldPrincipal} ({oldClaimsCount} claims) -> {newPrincipal} ({newClaimsCount} claims)");
        }
    }

    private TokenClient NewTokenClient() => new TokenClient(_httpClient, new TokenClientOptions
    {
        Address = _configuration.TokenEndpoint,
        ClientId = _clientId,
        ClientSecret = _clientSecret,
        ClientCredentialStyle = ClientCredentialStyle.AuthorizationHeader,
    });

    /// <summary>
    /// IdentityModel 4 reports a failed request in the response; the callers here expect the transport
    /// exception itself, as the 3.x clients threw it.
    /// </summary>
    private static T ThrowOnTransportError<T>(T response) where T : ProtocolResponse
    {
        if (response.ErrorType == ResponseErrorType.Exception && response.Exception is HttpRequestException transportError)
        {
            throw transportError;
        }

        return response;
    }

    private static Task<TokenResponse> RefreshErrorResponseAsync() =>
        ProtocolResponse.FromHttpResponseAsync<TokenResponse>(new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent(TokenRefreshErrorJson) });

    public async Task<string> RefreshAccessTokenAsync()
    {
        string refreshToken;
        lock (_tokenLock)
        {
            if (_tokenContainer is null || string.IsNullOrEmpty(_tokenContainer.RefreshToken))
            {
                throw new InvalidAccessTokenException("No valid refresh token available.");
            }
            refreshToken = _tokenContainer.RefreshToken;
        }

        var response = await RefreshTokenAsync(refreshToken);
        
        if (response.IsError)
        {
            // Clear session on refresh failure
            lock (_tokenLock) { _tokenContainer = null; }
            lock (_principalLock)
            {
                _cachedPrincipal = Principal.Anonymous;
            }
            throw new InvalidAccessTokenException($"Failed to refresh access token: {response.Error}");
        }

        lock (_tokenLock) { _tokenContainer = new TokenContainer(response); }
        RefreshIdentityAsync();
        return _tokenContainer.AccessToken;
    }
    #endregion
}

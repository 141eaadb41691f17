// Part of the stand-in for IdentityServer3 (the package is not served): the server's endpoints under its base address
// (the OWIN path base): the discovery document, the keys, the token endpoint (resource owner password, client
// credentials and refresh token grants), user info, introspection and revocation. Users are checked by the factory's
// user service, clients and scopes come from its stores.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using IdentityServer3.Core.Configuration;
using IdentityServer3.Core.Models;
using IdentityServer3.Core.Services;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;
using AppFunc = System.Func<System.Collections.Generic.IDictionary<string, object>, System.Threading.Tasks.Task>;

namespace IdentityServer3.Core.Hosting
{
    public class IdentityServerMiddleware
    {
        private readonly AppFunc _next;
        private readonly IdentityServerOptions _options;
        private readonly TokenService _tokens = new TokenService();

        public IdentityServerMiddleware(AppFunc next, IdentityServerOptions options)
        {
            _next = next;
            _options = options;
        }

        public async Task Invoke(IDictionary<string, object> environment)
        {
            var context = new OwinContext(environment);
            var path = context.Request.Path.TrimEnd('/');
            using (var scope = new DependencyScope(_options.Factory))
            {
                if (_options.Factory.CorsPolicyService != null)
                    await AllowCorsAsync(context, scope);
                if (_options.RequireSsl && !context.Request.IsSecure)
                {
                    await WriteAsync(context, 403, new JObject { ["error"] = "https_required" });
                    return;
                }
                switch (path)
                {
                    case "":
                        context.Response.ContentType = "text/html; charset=utf-8";
                        await context.Response.WriteAsync("<html><body><h1>Identity server</h1><p>Discovery document: <a href=\".well-known/openid-configuration\">.well-known/openid-configuration</a></p></body></html>");
                        return;
                    case "/.well-known/openid-configuration":
                        await WriteAsync(context, 200, await DiscoveryAsync(context, scope));
                        return;
                    case "/.well-known/jwks":
                        await WriteAsync(context, 200, _tokens.KeySet());
                        return;
                    case "/connect/token" when context.Request.Method == "POST":
                        await TokenAsync(context, scope);
                        return;
                    case "/connect/userinfo":
                        await UserInfoAsync(context, scope);
                        return;
                    case "/connect/introspect" when context.Request.Method == "POST":
                        await IntrospectAsync(context, scope);
                        return;
                    case "/connect/revocation" when context.Request.Method == "POST":
                        await RevokeAsync(context, scope);
                        return;
                }
            }
            await _next(environment);
        }

        private static string Issuer(OwinContext context)
        {
            return context.Request.BaseUri.TrimEnd('/');
        }

        private async Task<JObject> DiscoveryAsync(OwinContext context, DependencyScope scope)
        {
            var issuer = Issuer(context);
            var scopes = await scope.Resolve<IScopeStore>().GetScopesAsync(true);
            return new JObject
            {
                ["issuer"] = issuer,
                ["jwks_uri"] = issuer + "/.well-known/jwks",
                ["token_endpoint"] = issuer + "/connect/token",
                ["userinfo_endpoint"] = issuer + "/connect/userinfo",
                ["introspection_endpoint"] = issuer + "/connect/introspect",
                ["revocation_endpoint"] = issuer + "/connect/revocation",
                ["scopes_supported"] = new JArray(scopes.Select(s => s.Name)),
                ["grant_types_supported"] = new JArray("password", "client_credentials", "refresh_token"),
                ["response_types_supported"] = new JArray("token"),
                ["subject_types_supported"] = new JArray("public"),
                ["id_token_signing_alg_values_supported"] = new JArray("RS256"),
                ["token_endpoint_auth_methods_supported"] = new JArray("client_secret_post", "client_secret_basic")
            };
        }

        private async Task TokenAsync(OwinContext context, DependencyScope scope)
        {
            var form = await context.Request.ReadFormAsync();
            var credentials = Credentials(context, form);
            var client = credentials == null ? null : await scope.Resolve<IClientStore>().FindClientByIdAsync(credentials.Item1);
            if (client == null || !client.ClientSecrets.Any(secret => secret.Value == credentials.Item2.Sha256()))
            {
                await WriteAsync(context, 400, new JObject { ["error"] = "invalid_client" });
                return;
            }

            form.TryGetValue("grant_type", out var grantType);
            var userService = scope.Resolve<IUserService>();
            string subject;
            IEnumerable<string> requestedScopes;
            if (grantType == "refresh_token" && client.Flow == Flows.ResourceOwner)
            {
                var refreshToken = _tokens.TakeRefreshToken(form.TryGetValue("refresh_token", out var handle) ? handle : null, client.ClientId);
                if (refreshToken == null || !await userService.IsActiveAsync(refreshToken.Subject))
                {
                    await WriteAsync(context, 400, new JObject { ["error"] = "invalid_grant" });
                    return;
                }
                subject = refreshToken.Subject;
                requestedScopes = refreshToken.Scopes;
            }
            else if ((grantType == "password" && client.Flow == Flows.ResourceOwner) || (grantType == "client_credentials" && client.Flow == Flows.ClientCredentials))
            {
                requestedScopes = (form.TryGetValue("scope", out var scopeText) ? scopeText : string.Empty)
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
                subject = null;
                if (grantType == "password")
                {
                    form.TryGetValue("username", out var userName);
                    form.TryGetValue("password", out var password);
                    subject = await userService.AuthenticateLocalAsync(userName, password);
                    if (subject == null)
                    {
                        await WriteAsync(context, 400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "invalid_username_or_password" });
                        return;
                    }
                }
            }
            else
            {
                await WriteAsync(context, 400, new JObject { ["error"] = grantType == "password" || grantType == "client_credentials" || grantType == "refresh_token" ? "unauthorized_client" : "unsupported_grant_type" });
                return;
            }

            var scopes = (await scope.Resolve<IScopeStore>().FindScopesAsync(requestedScopes)).ToList();
            if (!requestedScopes.Any() || scopes.Count != requestedScopes.Count() || !requestedScopes.All(client.AllowedScopes.Contains)
                || (subject == null && scopes.Any(s => s.Type == ScopeType.Identity)))
            {
                await WriteAsync(context, 400, new JObject { ["error"] = "invalid_scope" });
                return;
            }

            var claims = new List<Claim> { new Claim("client_id", client.ClientId) };
            claims.AddRange(scopes.Select(s => new Claim("scope", s.Name)));
            if (subject != null)
            {
                claims.Add(new Claim("sub", subject));
                claims.Add(new Claim("auth_time", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(), ClaimValueTypes.Integer64));
                claims.Add(new Claim("idp", "idsrv"));
                claims.Add(new Claim("amr", grantType == "refresh_token" ? "refresh_token" : "password"));
                if (scopes.Any(s => s.IncludeAllClaimsForUser))
                    claims.AddRange((await userService.GetProfileDataAsync(subject)).Where(claim => claim.Type != "sub"));
            }
            claims.AddRange(client.Claims);

            var response = new JObject
            {
                ["access_token"] = _tokens.CreateAccessToken(Issuer(context), claims, client.AccessTokenLifetime),
                ["expires_in"] = client.AccessTokenLifetime,
                ["token_type"] = "Bearer"
            };
            if (subject != null && scopes.Any(s => s.Name == "offline_access"))
                response["refresh_token"] = _tokens.CreateRefreshToken(client.ClientId, subject, requestedScopes);
            await WriteAsync(context, 200, response);
        }

        private async Task UserInfoAsync(OwinContext context, DependencyScope scope)
        {
            var authorization = context.Request.GetHeader("Authorization");
            var token = authorization != null && authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)
                ? authorization.Substring("Bearer ".Length).Trim()
                : null;
            if (token == null && context.Request.Method == "POST")
                (await context.Request.ReadFormAsync()).TryGetValue("access_token", out token);
            var principal = token == null ? null : _tokens.ReadAccessToken(token);
            var subject = principal?.FindFirst("sub")?.Value;
            if (subject == null)
            {
                await WriteAsync(context, 401, new JObject { ["error"] = "invalid_token" });
                return;
            }
            if (!principal.HasClaim("scope", "openid"))
            {
                await WriteAsync(context, 403, new JObject { ["error"] = "insufficient_scope" });
                return;
            }
            var claims = new List<Claim> { new Claim("sub", subject) };
            claims.AddRange((await scope.Resolve<IUserService>().GetProfileDataAsync(subject)).Where(claim => claim.Type != "sub"));
            await WriteAsync(context, 200, ToJson(claims));
        }

        private async Task IntrospectAsync(OwinContext context, DependencyScope scope)
        {
            var form = await context.Request.ReadFormAsync();
            var credentials = Credentials(context, form);
            var resource = credentials == null ? null : (await scope.Resolve<IScopeStore>().FindScopesAsync(new[] { credentials.Item1 })).FirstOrDefault();
            if (resource == null || resource.Type != ScopeType.Resource || !resource.ScopeSecrets.Any(secret => secret.Value == credentials.Item2.Sha256()))
            {
                await WriteAsync(context, 401, new JObject { ["error"] = "invalid_client" });
                return;
            }

            var principal = form.TryGetValue("token", out var token) ? _tokens.ReadAccessToken(token) : null;
            if (principal == null || !(resource.AllowUnrestrictedIntrospection || principal.HasClaim("scope", resource.Name)))
            {
                await WriteAsync(context, 200, new JObject { ["active"] = false });
                return;
            }
            var response = ToJson(principal.Claims);
            response["active"] = true;
            await WriteAsync(context, 200, response);
        }

        private async Task RevokeAsync(OwinContext context, DependencyScope scope)
        {
            var form = await context.Request.ReadFormAsync();
            var credentials = Credentials(context, form);
            var client = credentials == null ? null : await scope.Resolve<IClientStore>().FindClientByIdAsync(credentials.Item1);
            if (client == null || !client.ClientSecrets.Any(secret => secret.Value == credentials.Item2.Sha256()))
            {
                await WriteAsync(context, 400, new JObject { ["error"] = "invalid_client" });
                return;
            }
            // Access tokens are self-contained and run out by themselves; a refresh token is dropped.
            _tokens.TakeRefreshToken(form.TryGetValue("token", out var token) ? token : null, client.ClientId);
            context.Response.StatusCode = 200;
        }

        /// <summary>The caller's id and secret, from basic authentication or the form, or null.</summary>
        private static Tuple<string, string> Credentials(OwinContext context, IDictionary<string, string> form)
        {
            var authorization = context.Request.GetHeader("Authorization");
            if (authorization != null && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    var pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring("Basic ".Length).Trim())).Split(new[] { ':' }, 2);
                    if (pair.Length == 2)
                        return Tuple.Create(Uri.UnescapeDataString(pair[0]), Uri.UnescapeDataString(pair[1]));
                }
                catch (FormatException)
                {
                    return null;
                }
            }
            return form.TryGetValue("client_id", out var id) && form.TryGetValue("client_secret", out var secret) ? Tuple.Create(id, secret) : null;
        }

        private static async Task AllowCorsAsync(OwinContext context, DependencyScope scope)
        {
            var origin = context.Request.GetHeader("Origin");
            if (origin != null && await scope.Resolve<ICorsPolicyService>().IsOriginAllowedAsync(origin))
                context.Response.Headers["Access-Control-Allow-Origin"] = new[] { origin };
        }

        /// <summary>Claims as JSON members; a type with several claims becomes an array.</summary>
        private static JObject ToJson(IEnumerable<Claim> claims)
        {
            var json = new JObject();
            foreach (var group in claims.GroupBy(claim => claim.Type))
            {
                var values = group.Select(claim => long.TryParse(claim.Value, out var number) && (claim.ValueType == ClaimValueTypes.Integer64 || claim.ValueType == ClaimValueTypes.Integer)
                    ? new JValue(number)
                    : new JValue(claim.Value)).ToList();
                json[group.Key] = values.Count == 1 && group.Key != "scope" ? values[0] : new JArray(values);
            }
            return json;
        }

        private static Task WriteAsync(OwinContext context, int status, JObject body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.Headers["Cache-Control"] = new[] { "no-store" };
            return context.Response.WriteAsync(body.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}

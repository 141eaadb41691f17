/*
 * Configures the OWIN host for the Web API and its Swagger documentation, reading settings from
 * the application config. The pipeline is built in order: CORS for any origin, then bearer-token
 * authentication if an identity authority URL is configured, then Web API itself, so both run
 * ahead of the controllers. Swagger is set up last; its failures are logged and startup continues,
 * while any other failure is logged and rethrown. The operation filter marks documented actions as
 * needing the OAuth2 scope. The request extension rebuilds the client-facing base URL from
 * forwarded headers for Swagger's root URL.
 */
using Microsoft.Owin;
using Microsoft.Owin.Cors;
using Owin;
using Swashbuckle.Application;
using Swashbuckle.Swagger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Description;
using Sytaro.Communication.Logging;
using Sytaro.QuaviVia.WebAPI.Controllers;

namespace Sytaro.QuaviVia.WebAPI
{
    public class WebAPIStartup : ILoggable
    {
        /// <summary>
        /// Called by OWIN with the app builder; each step is logged before and after, so a failed
        /// startup shows how far it got.
        /// </summary>
        public void Configuration(IAppBuilder appBuilder)
        {
            this.Log("WebAPIStartup: Configuration start...");
            
            try
            {
                // Registered first so CORS is handled before authentication or Web API see the
                // request; AllowAll accepts any origin, header and method.
                appBuilder.UseCors(CorsOptions.AllowAll);
                this.Log("Configuring Web API...");
                var config = new HttpConfiguration();
                
                this.Log("Registering API configuration...");
                // Runs before DefaultApi is mapped; Web API matches routes in the order they were
                // added, so any route Register adds takes precedence.
                QuaviViaApiConfig.Register(config);
                this.Log("API configuration registered successfully");
                
                this.Log("Configuring API routes...");
                config.Routes.MapHttpRoute(
                    name: "DefaultApi",
                    routeTemplate: "api/{controller}/{id}",
                    defaults: new { id = RouteParameter.Optional }
                    );
                this.Log("API routes configured successfully");

                var identityURL = ConfigurationManager.AppSettings["IdentityAuthorityUrl"];
                this.Log($"Identity URL: {identityURL}");
                // A missing or empty IdentityAuthorityUrl skips bearer authentication entirely,
                // and also the OAuth2 definition in Swagger below.
                if (!String.IsNullOrEmpty(identityURL))
                {
                    // A failure here is logged and rethrown, so startup fails rather than serving
                    // the API without token validation.
                    try
                    {
                        this.Log("Configuring Identity Server authentication...");
                        // Tokens must carry scope_api_full. Local mode validates JWTs against the
                        // authority's signing keys instead of calling it per request. Active mode
                        // makes the middleware authenticate every request that carries a bearer
                        // token.
                        appBuilder.UseIdentityServerBearerTokenAuthentication(new IdentityServer3.AccessTokenValidation.IdentityServerBearerTokenAuthenticationOptions
                        {
                            Authority = identityURL,
                            AuthenticationType = "Bearer",
                            RequiredScopes = new string[] { "scope_api_full" },
                            ValidationMode = IdentityServer3.AccessTokenValidation.ValidationMode.Local,
                            AuthenticationMode = Microsoft.Owin.Security.AuthenticationMode.Active
                        });
                        this.Log("Identity Server authentication configured successfully");
                    }
                    catch (Exception ex)
                    {
                        this.Log($"Identity Server authentication configuration failed: {ex.Message}");
                        this.Log($"Stack trace: {ex.StackTrace}");
                        throw;
                    }
                }
                else
                {
                    this.Log("No Identity URL configured, skipping authentication setup");
                }
                
                this.Log("Configuring Web API middleware...");
                // Added after the authentication middleware, so the user principal is already set
                // when controllers run.
                appBuilder.UseWebApi(config);
                this.Log("Web API middleware configured successfully");

                this.Log("Configuring Swagger...");
                // Swagger reads the XML documentation file from the lib folder under the
                // application base directory.
                string docPath = $@"{System.AppDomain.CurrentDomain.BaseDirectory}/lib/Sytaro.QuaviVia.WebAPI.xml";
                
                bool useHttps;
                // A missing or unparseable WebAPIUseHttps means https; only values bool.TryParse
                // accepts as false, such as "false" or "False", switch to http.
                if (!bool.TryParse(ConfigurationManager.AppSettings["WebAPIUseHttps"], out useHttps))
                {
                    useHttps = true;
                }
                
                string scheme = useHttps ? "https" : "http";
                int port = 0;
                // TryParse sets port to 0 on failure, so a missing, non-numeric or "0" WebAPIPort
                // all end up as 8015.
                int.TryParse(ConfigurationManager.AppSettings["WebAPIPort"], out port);
                if (port == 0) port = 8015;
                
                // Get the ServiceHost from configuration
                string serviceHost = ConfigurationManager.AppSettings["ServiceHost"];
                string baseAddress = $"{scheme}://{serviceHost}:{port}";
                
                // Check for override URL
                string overrideUrl = ConfigurationManager.AppSettings["WebAPISwaggerOverrideUrl"];
                if (!string.IsNullOrWhiteSpace(overrideUrl))
                {
                    // The override replaces the whole address, scheme and port included.
                    baseAddress = overrideUrl;
                }
                
                this.Log($"Web API base address: {baseAddress}");
                try
                {
                    // Any exception from Swagger setup is caught here and logged, so the API keeps
                    // serving without documentation rather than failing startup.
                    config.EnableSwagger(c =>
                    {
                        // Swagger Documentation
                        c.SingleApiVersion("v1.0", "QuaviVia® API");
                        // The root URL is computed for each request, so documented endpoints show
                        // the host, scheme and port the caller used, including behind a proxy.
                        c.RootUrl(req => req.ComputeHostAsSeenByOriginalClient());
                        
                        if (!string.IsNullOrEmpty(identityURL))
                        {
                            // "application" is the Swagger 2.0 client-credentials flow; the token
                            // endpoint is the authority URL with /connect/token appended.
                            c.OAuth2("oauth2")
                                .Description("QuaviVia Identity Server")
                                .Flow("application")
                                .TokenUrl($"{identityURL}/connect/token")
                                .Scopes(scopes =>
                                {
                                    scopes.Add("scope_api_full", "Full API Access");
                                });
                        }
                        // Applied to every operation whether or not an identity URL is set.
                        c.OperationFilter<AssignOAuth2SecurityRequirements>();
                        c.IncludeXmlComments(docPath);
                        // The false argument keeps enum names as declared instead of camel-casing
                        // them.
                        c.DescribeAllEnumsAsStrings(false);
                    })
                    .EnableSwaggerUi(x =>
                    {
                    });
                    this.Log($"Swagger UI address: {baseAddress}/swagger/ui/index");
                    this.Log("Swagger configured successfully");
                }
                catch (Exception swaggerEx)
                {
                    this.Log($"Swagger configuration failed: {swaggerEx.Message}");
                    this.Log($"Stack trace: {swaggerEx.StackTrace}");
                }
                
                this.Log("WebAPIStartup: Configuration completed successfully");
            }
            catch (Exception ex)
            {
                this.Log($"WebAPIStartup: Configuration failed with error: {ex.Message}");
                this.Log($"Stack trace: {ex.StackTrace}");
                throw; // Re-throw to ensure startup failure is visible
            }
        }
    }

    /// <summary>
    /// Swagger operation filter that attaches the oauth2 requirement with scope_api_full to each
    /// documented action. It skips actions whose filter pipeline contains an
    /// OverrideAuthorizationAttribute.
    /// </summary>
    public class AssignOAuth2SecurityRequirements : IOperationFilter, ILoggable
    {
        public void Apply(Operation operation, SchemaRegistry schemaRegistry, ApiDescription apiDescription)
        {
            var filterPipeline = apiDescription.ActionDescriptor.GetFilterPipeline();
            // Despite the variable name, the test looks for OverrideAuthorizationAttribute
            // instances among the action's filters.
            var allowAnonymous = filterPipeline.Select(f => f.Instance).OfType<OverrideAuthorizationAttribute>().Any();
            if (allowAnonymous)
                return;

            // Operations arrive with security null until something adds a requirement; the list is
            // created on demand and appended to, keeping any existing entries.
            if (operation.security == null)
                operation.security = new List<IDictionary<string, IEnumerable<string>>>();

            var oAuthRequirements = new Dictionary<string, IEnumerable<string>>
                {
                    { "oauth2", new List<string>
                        {
                            "scope_api_full",
                        }
                    }
                };

            operation.security.Add(oAuthRequirements);
        }
    }

    public static class HttpRequestMessageExtensions
    {
        public static string ComputeHostAsSeenByOriginalClient(this HttpRequestMessage req)
        {
            // default to the host of the incoming request
            var host = req.RequestUri.Host;
            var scheme = req.RequestUri.Scheme;
            var port = req.RequestUri.Port;

            // if x-forwarded-host is present, then prefer this over the Host header
            if (req.Headers.Contains("X-Forwarded-Host"))
            {
                var xForwardedHostValue = req.Headers.GetValues("X-Forwarded-Host").First();
                // a comma-separated list of hosts represents the proxies that the request went through
                var proxyHosts = xForwardedHostValue.Split(',');
                // Split keeps surrounding spaces, so a value like " hostA,hostB" yields " hostA";
                // only the first element is used.
                var clientSeenHost = proxyHosts[0];
                host = clientSeenHost;
            }

            // if x-forwarded-proto is present, then take the left-most value as the scheme
            if (req.Headers.Contains("X-Forwarded-Proto"))
            {
                var xForwardedProtoValue = req.Headers.GetValues("X-Forwarded-Proto").First();
                if (xForwardedProtoValue.IndexOf(",") != -1)
                {
                    xForwardedProtoValue = xForwardedProtoValue.Split(',')[0];
                }
                scheme = xForwardedProtoValue;
            }

            // if x-forwarded-port is present, then take it over request.requesturi.port
            if (req.Headers.Contains("X-Forwarded-Port"))
            {
                var xForwardedPortValue = req.Headers.GetValues("X-Forwarded-Port").First();
                //trim on commas in case there is multiple port numbers.
                if (xForwardedPortValue.IndexOf(",") != -1)
                {
                    xForwardedPortValue = xForwardedPortValue.Split(',')[0];
                }

                // A port that does not parse leaves port at 0, which then appears as ":0" in the
                // result.
                int.TryParse(xForwardedPortValue, out port);
            }
            else if (req.RequestUri.Port != 80 && req.RequestUri.Port != 443)
            {
                port = req.RequestUri.Port;
            }
            else
            {
                // assume port based on scheme - could be wrong
                if ("http".Equals(scheme, StringComparison.InvariantCultureIgnoreCase)) port = 80;
                // Reached when the request arrived on 80 or 443 without a forwarded port: the port
                // follows the possibly forwarded scheme, so X-Forwarded-Proto https on port 80
                // gives 443. Other schemes keep the URI's port.
                if ("https".Equals(scheme, StringComparison.InvariantCultureIgnoreCase)) port = 443;
            }

            if (("http".Equals(scheme, StringComparison.InvariantCultureIgnoreCase) && port == 80) 
                || ("https".Equals(scheme, StringComparison.InvariantCultureIgnoreCase) && port == 443))
            {
                return scheme + Uri.SchemeDelimiter + host;
            }

            return scheme + Uri.SchemeDelimiter + host + ":" + port;
        }
    }
}

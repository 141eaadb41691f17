/*
 * Starts and stops the OWIN self-hosted Web API defined by WebAPIStartup and tracks whether it
 * runs through IsAvailable. Each method reads ServiceHost, WebAPIPort and WebAPIUseHttps from the
 * app settings on its own, defaulting the port to 8015 and the scheme to HTTPS, so these defaults
 * must be changed in all four places together. Starting registers three URLs on one port and first
 * deletes any URL reservation for that scheme and port. It then starts the app and probes a health
 * endpoint whose failure is only logged. Stopping or disposing disposes the app and removes the
 * reservations again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using Sytaro.Business.Entities;
using Serilog;
using Microsoft.Owin.Hosting;
using Sytaro.Certificates;

namespace Sytaro.ServiceHost
{
    public class WebAPIManager : IDisposable
    {
        private bool _isDisposed = false;
        /// <summary>
        /// The handle returned by WebApp.Start; disposing it stops the app, and it is null while
        /// stopped.
        /// </summary>
        private IDisposable _webAPIApp;
        /// <summary>
        /// Set true once the OWIN app has started, even if the health check failed, and false on
        /// any start error or on stop.
        /// </summary>
        public bool IsAvailable { get; private set; } = false;

        public void StartWebAPI()
        {
            try
            {
                Log.Information($"Starting WebAPI...");
                var serviceHost = ConfigurationManager.AppSettings["ServiceHost"];
                var port = 0;
                // TryParse leaves 0 when the setting is missing or not a number, so a missing,
                // invalid or "0" value all become port 8015.
                int.TryParse(ConfigurationManager.AppSettings["WebAPIPort"], out port);
                if (port == 0)
                    port = 8015;

                // Check if HTTPS should be used (default to true for backward compatibility)
                bool useHttps = true;
                // bool.TryParse sets its output to false on failure, which is why the value is set
                // back to true here; only a value parsing as false, such as "False", selects HTTP.
                if (!bool.TryParse(ConfigurationManager.AppSettings["WebAPIUseHttps"], out useHttps))
                {
                    useHttps = true; // If parsing fails or setting doesn't exist, default to HTTPS
                }

                var protocol = useHttps ? "https" : "http";
                var address = $"{protocol}://{serviceHost}:{port}/";
                var baseAddress = new Uri(address);

                // Clean up any existing URL reservations
                CleanupExistingWebAPIBindings();

                StartOptions startOptions = new StartOptions();
                startOptions.Urls.Add(address);

                // Also add alternative addresses for better compatibility
                startOptions.Urls.Add($"{protocol}://localhost:{port}/");
                // When ServiceHost is already "localhost" or the machine name, the list holds the
                // same URL twice.
                startOptions.Urls.Add($"{protocol}://{Environment.MachineName}:{port}/");

                Log.Information("Registered WebAPI Addresses:");
                foreach (var url in startOptions.Urls)
                {
                    Log.Information("    -  " + url);
                    Log.Information("    -  Swagger:  " + url + "swagger/ui/index");
                }

                // An exception from starting the app propagates here to the catch and leaves
                // IsAvailable false; only a failed health check is absorbed inside.
                StartWebAPIWithRetry(startOptions);
                
                IsAvailable = true;
                Log.Information("WebAPI started successfully and is available");
            }
            catch (Exception ex)
            {
                IsAvailable = false;
                Log.Error("-------------------");
                Log.Error("Error starting WebAPI");
                Log.Error("Error: " + ex.Message);
                Log.Error("Stack Trace: " + ex.StackTrace);
                if (ex.InnerException != null)
                {
                    Log.Error("Inner Exception: " + ex.InnerException.Message);
                }
                Log.Error("-------------------");
            }
        }

        public void StopWebAPI()
        {
            try
            {
                // The app handle is disposed once and cleared, so repeated stops skip it but still
                // run the reservation cleanup.
                if (_webAPIApp != null)
                {
                    Log.Information($"Stopping WebAPI...");
                    _webAPIApp.Dispose();
                    _webAPIApp = null;
                }
                
                IsAvailable = false;
                
                // Clean up URL reservations on shutdown
                CleanupWebAPIBindings();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Caught error in StopWebAPI");
            }
        }

        /// <summary>
        /// Reads the same settings again and requests /api/health on the main address only, not on
        /// the localhost or machine-name URLs.
        /// </summary>
        private void VerifyWebAPIIsRunning()
        {
            var serviceHost = ConfigurationManager.AppSettings["ServiceHost"];
            var port = 0;
            int.TryParse(ConfigurationManager.AppSettings["WebAPIPort"], out port);
            if (port == 0)
                port = 8015;

            // Check if HTTPS should be used (default to true for backward compatibility)
            bool useHttps = true;
            if (!bool.TryParse(ConfigurationManager.AppSettings["WebAPIUseHttps"], out useHttps))
            {
                useHttps = true; // If parsing fails or setting doesn't exist, default to HTTPS
            }

            var protocol = useHttps ? "https" : "http";
            var healthCheckUrl = $"{protocol}://{serviceHost}:{port}/api/health";
            
            Log.Information($"Verifying Web API is responding at {healthCheckUrl}...");
            
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(5); // Shorter timeout
                    
                    // Blocking on Result wraps a timeout or connection failure in an
                    // AggregateException, which the catch below logs and rethrows.
                    var response = client.GetAsync(healthCheckUrl).Result;
                    
                    // Accept any response (even 404) as long as the endpoint is responding
                    if (response.IsSuccessStatusCode)
                    {
                        Log.Information("Web API health check successful");
                    }
                    else
                    {
                        // A non-success status such as 404 only logs a warning and returns
                        // normally.
                        Log.Warning($"WebAPI health check returned status {response.StatusCode} - API is running but health endpoint may have issues");
                        // Don't throw exception - partial success is better than full failure
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning($"WebAPI health check failed: {ex.Message}");
                Log.Warning("This is not critical - WebAPI may still be functional");
                throw; // This will be caught by StartWebAPIWithRetry as a failure
            }
        }

        /// <summary>
        /// Makes a single start attempt: any exception from WebApp.Start reaches StartWebAPI, while
        /// a failed health check is turned into warnings.
        /// </summary>
        private void StartWebAPIWithRetry(StartOptions startOptions)
        {
            // Clean up any existing URL reservations before starting
            CleanupExistingWebAPIBindings();
            
            Log.Information("Attempting to start Web API...");
            Log.Information($"Starting WebAPI with {startOptions.Urls.Count} URL(s):");
            foreach (var url in startOptions.Urls)
            {
                Log.Information($"  - {url}");
            }
            
            // The returned handle is stored so StopWebAPI can dispose it to stop the app.
            _webAPIApp = WebApp.Start<Sytaro.QuaviVia.WebAPI.WebAPIStartup>(startOptions);
            Log.Information("WebAPI OWIN app started successfully");
            
            // Verify the WebAPI is responding (non-critical)
            try
            {
                VerifyWebAPIIsRunning();
            }
            catch (Exception healthCheckEx)
            {
                Log.Warning($"WebAPI verification failed, but WebAPI is considered started: {healthCheckEx.Message}");
                Log.Warning("This may indicate SSL certificate binding issues - check Control Center WebAPI configuration");
            }
            
            Log.Information("Web API started successfully");
        }

        /// <summary>
        /// Runs twice on each start, once from StartWebAPI and again from StartWebAPIWithRetry. It
        /// deletes any URL reservation matching the configured scheme and port, and logs and
        /// swallows every failure so the start goes on.
        /// </summary>
        private void CleanupExistingWebAPIBindings()
        {
            try
            {
                var serviceHost = ConfigurationManager.AppSettings["ServiceHost"];
                var webAPIPort = 0;
                int.TryParse(ConfigurationManager.AppSettings["WebAPIPort"], out webAPIPort);
                if (webAPIPort == 0)
                    webAPIPort = 8015;

                // Check if HTTPS should be used (default to true for backward compatibility)
                bool useHttps = true;
                if (!bool.TryParse(ConfigurationManager.AppSettings["WebAPIUseHttps"], out useHttps))
                {
                    useHttps = true; // If parsing fails or setting doesn't exist, default to HTTPS
                }

                var protocol = useHttps ? "https" : "http";
                var webAPIUrls = new List<Uri>
                {
                    new Uri($"{protocol}://{serviceHost}:{webAPIPort}/"),
                    new Uri($"{protocol}://localhost:{webAPIPort}/"),
                    new Uri($"{protocol}://{Environment.MachineName}:{webAPIPort}/")
                };

                // AclUrl drops the host, so all three URLs map to the same reservation string, and
                // after the first delete the later lookups normally find nothing.
                foreach (var netUrl in webAPIUrls)
                {
                    try
                    {
                        var url = AclUrl(netUrl);
                        var response = Sytaro.Certificates.NetworkConfiguration.GetUrlReservation(url);
                        if (response.UrlIsReserved)
                        {
                            Log.Warning($"Found existing URL reservation for {netUrl.Authority}, removing it...");
                            Sytaro.Certificates.NetworkConfiguration.DeleteUrlReservation(url);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, from the lookup or the delete, is logged at debug level and
                        // the loop moves on.
                        Log.Debug($"No existing URL reservations found for {netUrl.Authority}: {ex.Message}");
                        // Continue if no reservation exists
                    }
                }
                
                Log.Information("Existing WebAPI URL reservations cleanup completed");
            }
            catch (Exception ex)
            {
                Log.Warning($"Error during existing WebAPI URL reservations cleanup: {ex.Message}");
                // Don't throw - let WebAPI attempt to start anyway
            }
        }

        /// <summary>
        /// Called from StopWebAPI. It builds the main URL and the two alternatives as the start
        /// path does, removes any reservation each maps to, and logs failures for each URL.
        /// </summary>
        private void CleanupWebAPIBindings()
        {
            try
            {
                var serviceHost = ConfigurationManager.AppSettings["ServiceHost"];
                var webAPIPort = 0;
                int.TryParse(ConfigurationManager.AppSettings["WebAPIPort"], out webAPIPort);
                if (webAPIPort == 0)
                    webAPIPort = 8015;

                // Check if HTTPS should be used (default to true for backward compatibility)
                bool useHttps = true;
                if (!bool.TryParse(ConfigurationManager.AppSettings["WebAPIUseHttps"], out useHttps))
                {
                    useHttps = true; // If parsing fails or setting doesn't exist, default to HTTPS
                }

                var protocol = useHttps ? "https" : "http";
                var webAPIAddress = $"{protocol}://{serviceHost}:{webAPIPort}/";

                // An invalid host in the setting makes this constructor throw, and the outer catch
                // logs it as an error.
                var baseAddress = new Uri(webAPIAddress);
                
                // Clean up WebAPI URL reservations
                Log.Information($"Cleaning up WebAPI URL reservations for {webAPIAddress}");
                try
                {
                    var url = AclUrl(baseAddress);
                    var response = Sytaro.Certificates.NetworkConfiguration.GetUrlReservation(url);
                    if (response.UrlIsReserved)
                    {
                        Log.Information("Removing WebAPI URL reservation...");
                        Sytaro.Certificates.NetworkConfiguration.DeleteUrlReservation(url);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warning($"Failed to remove WebAPI URL reservation: {ex.Message}");
                }
                
                // Clean up alternative WebAPI addresses
                var webAPIUrls = new[]
                {
                    new Uri($"{protocol}://localhost:{webAPIPort}/"),
                    new Uri($"{protocol}://{Environment.MachineName}:{webAPIPort}/")
                };
                
                // These map to the same reservation string as the main address, so once that one
                // was deleted these lookups normally find none.
                foreach (var netUrl in webAPIUrls)
                {
                    try
                    {
                        var httpUrl = AclUrl(netUrl);
                        var httpResponse = Sytaro.Certificates.NetworkConfiguration.GetUrlReservation(httpUrl);
                        if (httpResponse.UrlIsReserved)
                        {
                            Log.Information($"Removing WebAPI URL reservation for {netUrl.Authority}...");
                            Sytaro.Certificates.NetworkConfiguration.DeleteUrlReservation(httpUrl);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Warning($"Failed to clean up URL reservations for {netUrl.Authority}: {ex.Message}");
                    }
                }
                
                Log.Information("WebAPI URL reservations cleanup completed");
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error during WebAPI URL reservations cleanup");
            }
        }

        private static string AclUrl(Uri address)
        {
            return $"{address.Scheme}://+:{address.Port}/";
        }

        /// <summary>
        /// Only the first call stops the Web API; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                StopWebAPI();
                _isDisposed = true;
            }
        }
    }
}

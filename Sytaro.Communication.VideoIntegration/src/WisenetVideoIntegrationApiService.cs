/*
 * Wraps a video system's HTTP API behind IVideoIntegrationApiService: listing cameras, creating
 * events, fetching camera thumbnails and checking reachability and login. The constructor can add
 * a process-wide certificate check, and it builds one HttpClient over a WisenetDelegatingHandler
 * only when the configuration is valid. The camera, event, thumbnail and login calls use that
 * handler, and they block on .Result. Errors are caught and logged with their inner-exception
 * messages, then turned into null, false or a placeholder image instead of being thrown.
 */
using Newtonsoft.Json;
using Sytaro.Communication.Common;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using Flurl;
using Sytaro.Communication.Logging;
using Sytaro.Communication.VideoIntegration.Models;
using System.Linq;
using Sytaro.Core.Enums;
using Sytaro.Business.Entities;

namespace Sytaro.Communication.VideoIntegration
{
    public class WisenetVideoIntegrationApiService : IVideoIntegrationApiService, ILoggable
    {
        /// <summary>
        /// Read on every call, so IsEnabled and HasValidConfig report the live configuration
        /// values.
        /// </summary>
        private IVideoIntegrationConfiguration _viConfig;
        /// <summary>
        /// Created only for a valid configuration; CanAuthenticate reads its Authenticated flag and
        /// asks it to log in.
        /// </summary>
        private WisenetDelegatingHandler _wisenetDelegatingHandler;
        private HttpClient _client;

        public WisenetVideoIntegrationApiService(IVideoIntegrationConfiguration viConfig = null)
        {
            _viConfig = viConfig;

            // ServicePointManager's callback is static, so this hook sees HTTPS requests from the
            // whole process, not just this client.
            if (_viConfig.VideoIntegrationForceSslTrust)
            {
                ServicePointManager.ServerCertificateValidationCallback +=
                (sender, cert, chain, sslPolicyErrors) =>
                {
                    //trust the device certificate, but only for the configured host
                    if (cert.Issuer.Contains("Hanwha") && IsConfiguredHost(sender as HttpWebRequest))
                    {
                        return true;
                    }

                    // Any other certificate must pass standard validation with no errors.
                    if (sslPolicyErrors == System.Net.Security.SslPolicyErrors.None)
                        return true;
                    return false; //sslPolicyErrors is something else
                };
            }

            // With an invalid configuration, _client and the handler stay null.
            if (_viConfig.IsValid())
            {
                _wisenetDelegatingHandler = new WisenetDelegatingHandler(_viConfig);
                _client = new HttpClient(_wisenetDelegatingHandler);
                // Relative paths such as "ec2/getCamerasEx" resolve against this base address.
                _client.BaseAddress = new Uri(viConfig.VideoIntegrationHost);
            }
        }

        public bool IsEnabled()
        {
            return _viConfig.VideoIntegrationEnabled;
        }

        public IEnumerable<Models.ViCamera> GetCameras()
        {
            IEnumerable<Models.ViCamera> cameras;
            try
            {
                var response = _client.GetAsync("ec2/getCamerasEx").Result;

                var resbody = response.Content.ReadAsStringAsync().Result;

                var cams = JsonConvert.DeserializeObject<IEnumerable<WisenetCamera>>(resbody);

                // Select is lazy, so the mapping runs when the caller enumerates; only Id and Name
                // are kept.
                cameras = cams.Select(x=>new Models.ViCamera()
                {
                    ViCameraId = x.Id,
                    Name = x.Name
                });

                return cameras;
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Could not get cameras from wisenet api" + this.GetErrorDetails(e), e));
            }

            // Callers get null on any failure and must check for it.
            return null;
        }


        public bool PostGenericEvent(
            DateTime eventTimeUtc,
            string source, 
            EventCodeType eventCodeType,
            string eventCodeName,
            bool isOnline,
            IEnumerable<string> cameraIds = null,
            string userSlug = ""
        )
        {
            try
            {
                // Serializes as {"cameraIds":[...]}; a null list becomes an empty array, so the
                // query value is always present.
                var cams = new
                {
                    cameraIds = cameraIds == null ? new List<string>() : cameraIds,
                };
                // For example, code name "Door" with the default empty userSlug gives "<type> -
                // Door - ", which ends in a separator.
                var vieventName = $"{eventCodeType.ToString()} - {eventCodeName} - {userSlug}";
                // The event time is moved 3 seconds earlier, turned into milliseconds since the
                // epoch, then multiplied by 1000 for microseconds: 10,000 ms becomes 7,000 ms,
                // sent as 7,000,000.
                var url = "api/createEvent"
                    .SetQueryParams(new
                    {
                        timestampUsec = DateHelper.GetMillisFromEpochUlong(eventTimeUtc.Subtract(TimeSpan.FromSeconds(3))) * 1000,
                        source = source,
                        caption = vieventName,
                        description = vieventName,
                        cameras = Newtonsoft.Json.JsonConvert.SerializeObject(cams),
                    },
                        Flurl.NullValueHandling.Ignore
                    );
                var result = _client.GetAsync(url).Result;

                // Only an exact 200 counts as success; other 2xx codes return false.
                return result.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Could not post generic event to wisenet api" + this.GetErrorDetails(e), e));
            }

            return false;
        }

        /// <summary>
        /// The "0" format rounds to a whole number, so 1234.6 is sent as "1235" and the default -1
        /// as "-1".
        /// </summary>
        public Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0)
        {
            var retThumbnail = new Media();
            try
            {
                var url = $"rest/v2/devices/{cameraId}/image"
                    .SetQueryParams(new
                    {
                        timestampUsec = microseconds.ToString("0"),
                    },
                        Flurl.NullValueHandling.Ignore
                    );
                using (var req = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    req.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("*/*"));
                    var result = _client.SendAsync(req).Result;
                    if (result.IsSuccessStatusCode)
                    {
                        // JPG is the default, so an unlisted image type such as image/bmp is still
                        // labeled JPG.
                        retThumbnail.FileType = FileType.JPG;
                        var resultTypeString = result.Content.Headers.ContentType?.MediaType;
                        // A successful response without a Content-Type header skips this block and
                        // falls through to the placeholder.
                        if (resultTypeString != null)
                        {
                            switch (resultTypeString)
                            {
                                case "image/jpeg":
                                case "image/jpg":
                                    retThumbnail.FileType = FileType.JPG;
                                    break;
                                case "image/png":
                                    retThumbnail.FileType = FileType.PNG;
                                    break;
                                case "image/gif":
                                    retThumbnail.FileType = FileType.GIF;
                                    break;
                            }

                            var thumbBytes = result.Content.ReadAsByteArrayAsync().Result;
                            retThumbnail.Content = thumbBytes;
                            retThumbnail.MediaType = MediaType.IMAGE;
                            return retThumbnail;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Could not get thumbnail from wisenet api" + this.GetErrorDetails(e), e));
            }

            //if erorr or not successful status code, then return dummy gif
            retThumbnail.FileType = FileType.GIF;
            retThumbnail.MediaType = MediaType.IMAGE;
            // Also reached on success with no Content-Type; the fixed embedded base64 payload is
            // decoded anew on every call.
            retThumbnail.Content = Convert.FromBase64String("R0lGODlhAQABAAAAACH5BAEKAAEALAAAAAABAAEAAAICTAEAOw==");

            return retThumbnail;
        }

        public bool HasValidConfig()
        {
            if (this._viConfig.IsValid())
                return true;
            return false;
        }

        public bool CanPing()
        {
            try
            {
                // A separate client with no delegating handler, so no login is done; any HTTP
                // response, even an error status, counts as reachable, and only exceptions such as
                // connection or URI failures return false.
                using (var cli = new HttpClient())
                {
                    cli.BaseAddress = new Uri(this._viConfig.VideoIntegrationHost);
                    var result = cli.GetAsync("").Result;
                    return true;
                }
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Could not ping wisenet api" + this.GetErrorDetails(e), e));
            }

            return false;
        }

        public bool CanAuthenticate()
        {
            // A cached successful login avoids another round trip; the null-conditional covers a
            // missing handler here only.
            if (this._wisenetDelegatingHandler?.Authenticated == true)
                return true;
            try
            {
                // When the handler was never created, the resulting exception is caught below and
                // the method returns false.
                return _wisenetDelegatingHandler.DoAuthenticationAsync().Result;
            }
            catch (Exception e)
            {
                this.Log(new LogEntry(LoggingEventType.Error, "Could not authenticate with wisenet api" + this.GetErrorDetails(e), e));
            }

            return false;
        }


        /// <summary>
        /// An outer message "A" with inner "B" yields "\r\nA\r\nB\r\n"; a null exception yields
        /// just "\r\n".
        /// </summary>
        private string GetErrorDetails(Exception e)
        {
            var strBuild = "\r\n";
            if (e != null)
            {
                strBuild += e.Message + "\r\n";

                while (e.InnerException != null)
                {
                    strBuild += e.InnerException.Message + "\r\n";

                    // Reassigning e walks one level deeper on each pass until the innermost
                    // exception.
                    e = e.InnerException;
                }
            }

            return strBuild;
        }

        private bool IsConfiguredHost(HttpWebRequest request)
        {
            Uri hostUri;
            if (request == null || request.RequestUri == null)
                return false;
            if (!Uri.TryCreate(_viConfig.VideoIntegrationHost, UriKind.Absolute, out hostUri))
                return false;
            return string.Equals(request.RequestUri.Host, hostUri.Host, StringComparison.OrdinalIgnoreCase);
        }
    }
}

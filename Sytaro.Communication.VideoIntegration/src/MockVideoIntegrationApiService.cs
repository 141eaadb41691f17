/*
 * Fakes the video integration so the rest of the program can run without a real video system.
 * Status checks return fixed answers or read the IVideoIntegrationConfiguration, every method
 * writes a debug log entry, and PostGenericEvent only logs. GetCameraThumbnail is the one method
 * with outside effects: it downloads a placeholder image over HTTP, chosen from the camera id and
 * time, and falls back to a built-in GIF when that fails. The configuration comes either from MEF
 * import or from the constructor, as VideoIntegrationApiServiceFactory does, and IsEnabled and
 * HasValidConfig need it set.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Common;
using Sytaro.Communication.Logging;
using Sytaro.Communication.VideoIntegration.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.Http;

namespace Sytaro.Communication.VideoIntegration
{
    /// <summary>
    /// Sends nothing
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MockVideoIntegrationApiService : IVideoIntegrationApiService, ILoggable
    {
        /// <summary>
        /// Filled by MEF when the part is composed; the constructor that takes a configuration sets
        /// it directly instead.
        /// </summary>
        [Import]
        private IVideoIntegrationConfiguration _viConfig;

        public MockVideoIntegrationApiService() { }

        public MockVideoIntegrationApiService(
            IVideoIntegrationConfiguration viConfig = null
        )
        {
            // Keeps any value already present when no configuration is passed.
            _viConfig = viConfig ?? _viConfig;
        }

        public bool IsEnabled()
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"IsEnabled: {_viConfig.VideoIntegrationEnabled}"));
            return _viConfig.VideoIntegrationEnabled;
        }

        public IEnumerable<Models.ViCamera> GetCameras()
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"GetCameras"));
            // Builds a fresh list of five fixed cameras on each call, so a caller may change it
            // without affecting later calls.
            List<Models.ViCamera> cameras = new List<Models.ViCamera>()
            {
                new Models.ViCamera(){ Name = "Mock Camera 1", ViCameraId = "00000000-0000-0000-0000-000000000001" },
                new Models.ViCamera(){ Name = "Mock Camera 2", ViCameraId = "00000000-0000-0000-0000-000000000002" },
                new Models.ViCamera(){ Name = "Mock Camera 3", ViCameraId = "00000000-0000-0000-0000-000000000003" },
                new Models.ViCamera(){ Name = "Mock Camera 4", ViCameraId = "00000000-0000-0000-0000-000000000004" },
                new Models.ViCamera(){ Name = "Mock Camera 5", ViCameraId = "00000000-0000-0000-0000-000000000005" },
            };
            return cameras;
        }


        public bool HasValidConfig()
        {
            // Validity is decided entirely by the configuration's own IsValid.
            if (this._viConfig.IsValid())
            {
                this.Log(new LogEntry(LoggingEventType.Debug, $"HasValidConfig: true"));
                return true;
            }

            this.Log(new LogEntry(LoggingEventType.Debug, $"HasValidConfig: false"));
            return false;
        }

        public bool PostGenericEvent(
            DateTime eventTimeUtc,
            string source, 
            Core.Enums.EventCodeType eventCodeType,
            string eventCodeName,
            bool isOnline,
            IEnumerable<string> cameraIds = null,
            string userSlug = ""
        )
        {
            this.Log(
                new LogEntry(
                    LoggingEventType.Debug,
                    $"Mock posting video integration generic event for source: \"{source}\" at event time: \"{eventTimeUtc}\" with event code name: \"{eventCodeName}\" and userSlug: \"{userSlug}\""
                )
            );
            // Nothing is sent; true tells callers the post succeeded.
            return true;
        }

        public bool CanPing()
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"Can Ping"));
            // Returns true, so the factory's startup log shows ping and authentication as working
            // for the mock.
            return true;
        }

        public bool CanAuthenticate()
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"CanAuthenticate"));
            return true;
        }

        public Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0)
        {
            this.Log(new LogEntry(LoggingEventType.Debug, $"Load camera thumbnail for camera id: " + cameraId));
            var retThumbnail = new Media();
            try
            {
                // Builds a seed from the id without dashes plus the time rounded to a whole
                // number: id "ab-cd" with microseconds 1500.4 gives "abcd1500", and the default -1
                // gives "abcd-1".
                var cleanCamGuid = cameraId.Replace("-", "") + microseconds.ToString("0");
                using (var cli = new HttpClient())
                {
                    // Image height comes from width alone: width 400 gives Math.Round(266.4) =
                    // 266, so the height argument has no effect on the URL.
                    var url = $"https://picsum.photos/seed/{cleanCamGuid}/{width}/{Math.Round(width * 0.666)}";
                    using (var req = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        req.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("*/*"));
                        // Blocks on the async send, since this method is synchronous.
                        var result = cli.SendAsync(req).Result;
                        if (result.IsSuccessStatusCode)
                        {
                            // JPG remains the type when a content type is present but is none of
                            // the image types listed below.
                            retThumbnail.FileType = Core.Enums.FileType.JPG;
                            var resultTypeString = result.Content.Headers.ContentType?.MediaType;
                            // A success response without a Content-Type header skips this block
                            // and ends in the fallback below.
                            if (resultTypeString != null)
                            {
                                switch (resultTypeString)
                                {
                                    case "image/jpeg":
                                    case "image/jpg":
                                        retThumbnail.FileType = Core.Enums.FileType.JPG;
                                        break;
                                    case "image/png":
                                        retThumbnail.FileType = Core.Enums.FileType.PNG;
                                        break;
                                    case "image/gif":
                                        retThumbnail.FileType = Core.Enums.FileType.GIF;
                                        break;
                                }

                                var thumbBytes = result.Content.ReadAsByteArrayAsync().Result;
                                retThumbnail.Content = thumbBytes;
                                retThumbnail.MediaType = Core.Enums.MediaType.IMAGE;
                                return retThumbnail;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception in the request, including one from a null camera id, is logged and
                // the fallback image is returned instead of throwing.
                this.Log(new LogEntry(LoggingEventType.Error, "Could not get thumbnail from wisenet api", e));
            }

            //if erorr or not successful status code, then return dummy gif
            retThumbnail.FileType = Core.Enums.FileType.GIF;
            retThumbnail.MediaType = Core.Enums.MediaType.IMAGE;
            // Fixed embedded bytes, so the fallback needs no network.
            retThumbnail.Content = Convert.FromBase64String("R0lGODlhAQABAAAAACH5BAEKAAEALAAAAAABAAEAAAICTAEAOw==");

            return retThumbnail;
        }
    }
}

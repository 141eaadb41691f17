/*
 * Stands in for the video integration when it is switched off: every check reports false,
 * GetCameras gives an empty list, PostGenericEvent reports false without sending anything, and
 * GetCameraThumbnail returns null. VideoIntegrationApiServiceFactory hands it out when
 * VideoIntegrationEnabled is false.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.VideoIntegration.Models;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace Sytaro.Communication.VideoIntegration
{
    /// <summary>
    /// Sends nothing
    /// </summary>
    public class DisabledVideoIntegrationApiService : IVideoIntegrationApiService
    {
        public bool IsEnabled()
        {
            return false;
        }

        public IEnumerable<Models.ViCamera> GetCameras()
        {
            // A new empty list on each call, so callers can enumerate the result without a null
            // check.
            return new List<Models.ViCamera>();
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
            return false;
        }

        public bool HasValidConfig()
        {
            return false;
        }

        public bool CanPing()
        {
            return false;
        }

        public bool CanAuthenticate()
        {
            return false;
        }

        public Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0)
        {
            // Callers must handle null here, since no fallback image is built as the mock does.
            return null;
        }
    }
}

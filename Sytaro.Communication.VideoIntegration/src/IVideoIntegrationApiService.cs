/*
 * Contract for talking to a video system: status checks, camera listing, posting an event and
 * fetching a thumbnail, with disabled, mock and WisenetVideoIntegrationApiService versions chosen
 * by the factory.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;

namespace Sytaro.Communication.VideoIntegration
{
    public interface IVideoIntegrationApiService
    {
        bool IsEnabled();
        IEnumerable<Models.ViCamera> GetCameras();
        bool HasValidConfig();
        bool CanPing();
        bool CanAuthenticate();

        bool PostGenericEvent(
            DateTime eventTimeUtc,
            string source, 
            EventCodeType eventCodeType,
            string eventCodeName,
            bool isOnline,
            IEnumerable<string> cameraIds = null,
            string userSlug = ""
        );

        Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0);
    }
}

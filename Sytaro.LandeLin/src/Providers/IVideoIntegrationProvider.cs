/*
 * Declares an asynchronous video integration contract. It covers checking whether the integration
 * is enabled, listing cameras and door-to-camera links, fetching camera thumbnails as Media, and
 * adding or removing a camera on a door by door id and camera string id.
 */
using Sytaro.Client.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IVideoIntegrationProvider
    {
        Task<bool> IsVideoIntegrationEnabledAsync();
        Task<IEnumerable<ViCamera>> GetViCamerasListAsync();
        Task<IEnumerable<DoorViCameras>> GetDoorViCamerasListAsync();
        Task<DoorViCameras> GetDoorViCamerasAsync(int doorId);
        Task<DateTime> GetDoorIdsWithHasCamerasCacheLastUpdatedAsync();
        /// <summary>
        /// Unless the caller overrides them, the defaults are width 400, height 0 and microseconds
        /// -1.
        /// </summary>
        Task<Media> GetCameraThumbnailAsync(string cameraId, double microseconds = -1, int width = 400, int height = 0);
        Task AddCameraToDoorAsync(int doorId, string cameraId);
        Task RemoveCameraFromDoorAsync(int doorId, string cameraId);
    }
}

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using Sytaro.Security.Identity;

namespace Sytaro.Client.Proxies
{   
    /// <summary>
    /// Proxy for the video integration service. Doors are identified by int ids and cameras by
    /// string ids.
    /// </summary>
    public class VideoIntegrationClient : OperatorUserClientBase<IVideoIntegrationService>, IVideoIntegrationService
    {
        public VideoIntegrationClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        /// <summary>
        /// Checks if the Video System integration is enabled or not
        /// Client needs to informed if the integration is not enabled
        /// </summary>
        /// <returns></returns>
        public bool IsVideoIntegrationEnabled()
        {
            return Channel.IsVideoIntegrationEnabled();
        }

        public IEnumerable<ViCamera> GetViCamerasList()
        {
            // The camera list is returned as received, with no change.
            return Channel.GetViCamerasList();
        }

        /// <summary>
        /// Retrieves list of all cameras assigned to locks
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DoorViCameras> GetDoorViCamerasList()
        {
            return Channel.GetDoorViCamerasList();
        }

        /// <summary>
        /// Retrieves the cameras associated with a door ID
        /// </summary>
        /// <returns></returns>
        public DoorViCameras GetDoorViCameras(int doorId)
        {
            return Channel.GetDoorViCameras(doorId);
        }

        /// <summary>
        /// Returns when the DoorIdsWithHasCamerasCache was last updated.
        /// </summary>
        /// <returns>DateTime</returns>
        public DateTime GetDoorIdsWithHasCamerasCacheLastUpdated()
        {
            return Channel.GetDoorIdsWithHasCamerasCacheLastUpdated();
        }

        /// <summary>
        /// Return a image for the snapshot of a Camera
        /// </summary>
        /// <param name="cameraId">pass the target cameraId</param>
        /// <param name="microseconds">The time before the current time (in microseconds). Pass a negative value to use the current time. </param>
        /// <param name="width">maximum width in pixels (default 400). Set to 0 if you want the media to use the original image's width. </param>
        /// <param name="height">maximum height in pixels (default 0 which means use aspect ratio for height)</param>
        /// <returns>Media object it it is a valid image and null otherwise</returns>
        public Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0)
        {
            return Channel.GetCameraThumbnail(cameraId, microseconds, width, height);
        }

        /// <summary>
        /// Attach camera to a lock
        /// </summary>
        /// <param name="doorId">lock ID</param>
        /// <param name="cameraId">camera ID</param>
        public void AddCameraToDoor(int doorId, string cameraId)
        {
            Channel.AddCameraToDoor(doorId, cameraId);
        }

        /// <summary>
        /// Remove camera association with a lock
        /// </summary>
        /// <param name="doorId">lock ID</param>
        /// <param name="cameraId">camera ID</param>
        public void RemoveCameraFromDoor(int doorId, string cameraId)
        {
            Channel.RemoveCameraFromDoor(doorId, cameraId);
        }
    }
}

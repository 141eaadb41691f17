using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;
using Splat;

namespace Sytaro.LandeLin.Providers {

    /// <seealso cref="Sytaro.LandeLin.Providers.BaseProvider"/>
    /// <seealso cref="IVideoIntegrationProvider"/>
    internal class VideoIntegrationProvider : BaseProvider, IVideoIntegrationProvider {
        private readonly IServiceFactory _serviceFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoIntegrationProvider"/> class.
        /// </summary>
        /// <param name="serviceFactory">The service factory.</param>
        public VideoIntegrationProvider(IServiceFactory serviceFactory = null) : base(null) {
            // When no factory is passed, the one registered with the Splat locator is used.
            _serviceFactory = serviceFactory ?? Splat.Locator.Current.GetService<IServiceFactory>();
        }

        /// <summary>
        /// Determines whether [is video integration enabled].
        /// </summary>
        public bool IsVideoIntegrationEnabled() {
            // Stays false unless the service call assigns a result.
            bool isEnabled = false;
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                     isEnabled = client.IsVideoIntegrationEnabled();
                 });
            return isEnabled;
        }

        /// <summary>
        /// Determines whether [is video integration enabled asynchronous].
        /// </summary>
        public Task<bool> IsVideoIntegrationEnabledAsync() {
             return Task.Run(()=> {
                 return IsVideoIntegrationEnabled();
             });
        }

        /// <summary>
        /// Gets the vi cameras.
        /// </summary>
        private IEnumerable<ViCamera> GetViCamerasList() {
            // Returns null unless the service call assigns a result. The same holds for the door
            // list below.
            IEnumerable<ViCamera> list = null;
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                    list = client.GetViCamerasList();
                 });
            return list;
        }

        /// <summary>
        /// Gets all vi cameras asynchronous.
        /// </summary>
        public Task<IEnumerable<ViCamera>> GetViCamerasListAsync() {
            // Cameras, door links and thumbnails are reached only through these Task.Run wrappers.
            // Their synchronous versions are private.
            return Task.Run(() => {
                return GetViCamerasList();
            });
        }

        /// <summary>
        /// Gets the door vi cameras list.
        /// </summary>
        private IEnumerable<DoorViCameras> GetDoorViCamerasList() {
            IEnumerable<DoorViCameras> list = null;
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                    list = client.GetDoorViCamerasList();
                 });
            return list;
        }

        /// <summary>
        /// Gets the door vi cameras list asynchronous.
        /// </summary>
        public Task<IEnumerable<DoorViCameras>> GetDoorViCamerasListAsync() {
            return Task.Run(() => {
                return GetDoorViCamerasList();
            });
        }

        private DoorViCameras GetDoorViCameras(int doorId) {
            DoorViCameras doorCams = null;
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                     // A null reply is replaced with an empty DoorViCameras carrying the requested
                     // doorId, so a completed call always yields an object for that door.
                     doorCams = client.GetDoorViCameras(doorId) ?? new DoorViCameras() { DoorId = doorId };
                 });
            return doorCams;
        }

        public Task<DoorViCameras> GetDoorViCamerasAsync(int doorId) {
            return Task.Run(() => {
                return GetDoorViCameras(doorId);
            });
        }

        public System.DateTime GetDoorIdsWithHasCamerasCacheLastUpdated() {
            // MinValue comes back when the service call does not assign a value.
            var dt = System.DateTime.MinValue;
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                     dt = client.GetDoorIdsWithHasCamerasCacheLastUpdated();
                 });
            return dt;
        }

        public Task<System.DateTime> GetDoorIdsWithHasCamerasCacheLastUpdatedAsync() {
            return Task.Run(() => {
                return GetDoorIdsWithHasCamerasCacheLastUpdated();
            });
        }

        /// <summary>
        /// Returns a static picture thumbnail image for a camera
        /// </summary>
        /// <param name="cameraId">The camera identifier.</param>
        /// <param name="microseconds">The microseconds.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        private Media GetCameraThumbnail(string cameraId, double microseconds = -1, int width = 400, int height = 0) {
            Media media = null;
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                     // Arguments are passed to the service unchanged, with no checks on cameraId,
                     // width or height here.
                     media = client.GetCameraThumbnail(cameraId, microseconds, width, height);
                 });
            return media;
        }

        /// <summary>
        /// Returns a static picture thumbnail image for a camera
        /// </summary>
        /// <param name="cameraId">The camera identifier.</param>
        /// <param name="microseconds">The microseconds.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public Task<Media> GetCameraThumbnailAsync(string cameraId, double microseconds = -1, int width = 400, int height = 0) {
            // These defaults repeat those of GetCameraThumbnail. Only these ones reach callers,
            // since the wrapper always passes all four values on, so the two sets must be changed
            // together.
            return Task.Run<Media>(() => {
                return GetCameraThumbnail(cameraId, microseconds, width, height);
            });
        }

        /// <summary>
        /// Adds the camera to door.
        /// </summary>
        /// <param name="doorId">The door identifier.</param>
        /// <param name="cameraId">The camera identifier.</param>
        private void AddCameraToDoor(int doorId, string cameraId) {
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                     client.AddCameraToDoor(doorId, cameraId);
                 });
        }

        /// <summary>
        /// Adds the camera to door asynchronous.
        /// </summary>
        /// <param name="doorId">The door identifier.</param>
        /// <param name="cameraId">The camera identifier.</param>
        public Task AddCameraToDoorAsync(int doorId, string cameraId) {
            return Task.Run(() => {
                AddCameraToDoor(doorId, cameraId);
            });
        }

        /// <summary>
        /// Removes the camera from door.
        /// </summary>
        /// <param name="doorId">The door identifier.</param>
        /// <param name="cameraId">The camera identifier.</param>
        private void RemoveCameraFromDoor(int doorId, string cameraId) {
            WithClient(_serviceFactory.CreateClient<IVideoIntegrationService>(),
                 client => {
                     client.RemoveCameraFromDoor(doorId, cameraId);
                 });
        }

        /// <summary>
        /// Removes the camera from door asynchronous.
        /// </summary>
        /// <param name="doorId">The door identifier.</param>
        /// <param name="cameraId">The camera identifier.</param>
        public Task RemoveCameraFromDoorAsync(int doorId, string cameraId) {
            return Task.Run(() => {
                RemoveCameraFromDoor(doorId, cameraId);
            });
        }
    }
}

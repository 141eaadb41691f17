/*
 * Serves in-memory video integration data: a static list of five cameras, and one door mapping
 * that links door 1 to the first two cameras. The async getters run on the thread pool with a
 * blocking 500 ms delay before returning the static lists. The add and remove methods find a
 * door's mapping through GetDoorViCamerasAsync and edit its camera list in place. Because the
 * lists are static, those edits are seen by every instance for the life of the process.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Client.Proxies;
using Sytaro.Core.Contracts;
using Splat;

namespace Sytaro.LandeLin.Providers.mock
{
    class MockVideoIntegrationProvider : IVideoIntegrationProvider
    {
        private readonly IServiceFactory _serviceFactory;

        public MockVideoIntegrationProvider(IServiceFactory serviceFactory = null)
        {
            // When null is passed, the factory is resolved from Splat's Locator.Current.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
        }

        public bool IsVideoIntegrationEnabled()
        {
            return true;
        }

        public Task<bool> IsVideoIntegrationEnabledAsync()
        {
            // Task.Run moves the blocking Wait off the caller's thread, so only a pool thread sits
            // out the delay.
            return Task.Run(() =>
            {
                // make feterching 500 milliseconds slower to simulate a real call with a delay
                Task.Delay(500).Wait();
                return IsVideoIntegrationEnabled();
            });
        }

        public Task<IEnumerable<ViCamera>> GetViCamerasListAsync()
        {
            return Task.Run(() =>
            {
                // make feterching 500 milliseconds slower to simulate a real call with a delay
                Task.Delay(500).Wait();
                // AsEnumerable hands back the static list itself typed as IEnumerable, so callers
                // see later add and remove changes.
                return _viCameras.AsEnumerable();
            });
        }

        public Task<IEnumerable<DoorViCameras>> GetDoorViCamerasListAsync()
        {
            return Task.Run(() =>
            {
                // make feterching 500 milliseconds slower to simulate a real call with a delay
                Task.Delay(500).Wait();
                return _doorViCameras.AsEnumerable();
            });
        }


        public async Task<DoorViCameras> GetDoorViCamerasAsync(int doorId)
        {
            // Only door 1 has a seeded entry; for any other id a new DoorViCameras is built below.
            DoorViCameras doorCameras = (await GetDoorViCamerasListAsync()).FirstOrDefault(x => x.DoorId == doorId);
            // The new object is not added to _doorViCameras, so each call for an unmapped door
            // builds a fresh one.
            if (doorCameras == null)
            {
                doorCameras = new DoorViCameras();
                doorCameras.DoorId = doorId;
            }

            return doorCameras;
        }

        public async Task AddCameraToDoorAsync(int doorId, string cameraId)
        {
            DoorViCameras doorCameras = await GetDoorViCamerasAsync(doorId);

            // Only the five mock ids match; an unknown cameraId leaves the door unchanged.
            ViCamera cam = _viCameras.FirstOrDefault(x => x.ViCameraId == cameraId);
            // DynamicData's ReplaceOrAdd with the camera as both old and new item adds it only
            // when absent. Adding camera 1 to door 1 keeps [1, 2], while adding camera 3 gives [1,
            // 2, 3].
            if (cam != null)
            {
                (doorCameras.ViCameras as List<ViCamera>).ReplaceOrAdd(cam, cam);
            }
        }

        public async Task RemoveCameraFromDoorAsync(int doorId, string cameraId)
        {
            DoorViCameras doorCameras = await GetDoorViCamerasAsync(doorId);

            ViCamera cam = _viCameras.FirstOrDefault(x => x.ViCameraId == cameraId);
            // List.Remove drops the first matching entry and does nothing if the camera is not on
            // that door.
            if (cam != null)
            {
                (doorCameras.ViCameras as List<ViCamera>).Remove(cam);
            }
        }

        /// <summary>
        /// Returns a completed task with no media, whatever the arguments.
        /// </summary>
        public Task<Media> GetCameraThumbnailAsync(string cameraId, double microseconds = -1, int width = 400, int height = 0)
        {
            return Task.FromResult<Media>(null);
        }

        /// <summary>
        /// DateTime.MinValue is returned as the last-updated time.
        /// </summary>
        public Task< System.DateTime> GetDoorIdsWithHasCamerasCacheLastUpdatedAsync()
        {
            return Task.FromResult<System.DateTime>(System.DateTime.MinValue);
        }

        private static List<ViCamera> _viCameras = new List<ViCamera>
        {
            new ViCamera
            {
                Name = "Mock Camera 1",
                ViCameraId = "00000000-0000-0000-0000-000000000001"
            },
            new ViCamera
            {
                Name = "Mock Camera 2",
                ViCameraId = "00000000-0000-0000-0000-000000000002"
            },
            new ViCamera
            {
                Name = "Mock Camera 3",
                ViCameraId = "00000000-0000-0000-0000-000000000003"
            },
            new ViCamera
            {
                Name = "Mock Camera 4",
                ViCameraId = "00000000-0000-0000-0000-000000000004"
            },
            new ViCamera
            {
                Name = "Mock Camera 5",
                ViCameraId = "00000000-0000-0000-0000-000000000005"
            }
        };

        /// <summary>
        /// Static initializers run in textual order, so _viCameras is already filled when First()
        /// and Skip(1).First() pick cameras 1 and 2 here.
        /// </summary>
        private static List<DoorViCameras> _doorViCameras = new List<DoorViCameras>
        {
            new DoorViCameras
            {
                DoorId = 1,
                ViCameras = new List<ViCamera>
                {
                    _viCameras.First(),
                    _viCameras.Skip(1).First()
                }
            }
        };
    }
}

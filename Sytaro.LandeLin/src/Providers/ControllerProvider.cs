/*
 * Keeps two reactive DynamicData caches of controllers and runs controller operations against an
 * `IControllerService` client, always through the inherited `WithClient` helper. Fetched or saved
 * controllers go into a cache keyed by `ControllerId`, and pending controllers go into a second
 * cache keyed by `ControllerGuid`. Views see both caches through read-only observable caches.
 * Refreshing pulls the full controller list and the connected GUIDs, and writes a "Connected" or
 * "Disconnected" status into each controller. Most `Async` members only wrap a synchronous method
 * or a service call in `Task.Run`, and `PauseUpdates` stops pending-list refreshes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.Providers
{
    public class ControllerProvider : BaseProvider, IControllerProvider
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it guards the single-item `AddOrUpdate`
        /// and key removals in the get, save and delete methods, while the `Edit` batches in the
        /// refresh methods run outside it.
        /// </summary>
        private static readonly object _locker = new object();
        private readonly IServiceFactory _serviceFactory;
        /// <summary>
        /// Setting it raises a property-change notification; while it is true,
        /// `RefreshPendingControllerListAsync` returns at once without calling the service.
        /// </summary>
        public bool PauseUpdates
        {
            get => _pauseUpdates;
            set => this.RaiseAndSetIfChanged(ref _pauseUpdates, value);
        }

        /// <summary>
        /// If no factory is passed, one is resolved from the Splat service locator, so a registered
        /// `IServiceFactory` must exist before construction.
        /// </summary>
        public ControllerProvider(IServiceFactory serviceFactory = null)
        {
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            _pauseUpdates = false;
        }


        /// <summary>
        /// Holds known controllers keyed by `ControllerId`, so a second `AddOrUpdate` with the same
        /// id replaces the entry instead of adding another.
        /// </summary>
        private readonly ISourceCache<Controller, int> _sourceCache =
            new SourceCache<Controller, int>(d => d.ControllerId);

        /// <summary>
        /// Pending controllers are keyed by their nullable GUID rather than an id, because the
        /// refresh and hide methods match them by GUID.
        /// </summary>
        private readonly ISourceCache<Controller, Guid?> _pendingControllerCache =
            new SourceCache<Controller, Guid?>(d => d.ControllerGuid);

        private bool _pauseUpdates = false;

        /// <summary>
        /// Subscribers get a read-only view and cannot edit the backing cache directly.
        /// </summary>
        public IObservableCache<Controller, int> AllObjects => _sourceCache.AsObservableCache();

        public IObservableCache<Controller, Guid?> PendingControllers => _pendingControllerCache.AsObservableCache();

        /// <summary>
        /// Only merges connection status into the cache; it does not clear entries the way
        /// `ReloadControllerListAsync` does.
        /// </summary>
        public async Task<Unit> RefreshAsync()
        {
            return await RefreshControllerListAsync();
        }

        public Controller GetController(int controllerId)
        {
            // Placeholder that the service result replaces inside the callback.
            var controller = new Controller();

            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                controller = client.GetController(controllerId);
                controller.IsNew = false;
            });

            if (controller != null)
            {
                // Fetching a single controller also refreshes its entry in `AllObjects`, so
                // callers of this method update the shared cache as a side effect.
                lock (_locker)
                {
                    _sourceCache.AddOrUpdate(controller);
                }
            }

            return controller;
        }

        public Controller GetControllerByGuid(Guid controllerGuid)
        {
            var controller = new Controller();

            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                // Same flow as `GetController`, but looked up by GUID; the cache entry is still
                // keyed by the returned controller's `ControllerId`.
                controller = client.GetControllerByControllerGuid(controllerGuid);

                controller.IsNew = false;
            });

            if (controller != null)
            {
                lock (_locker)
                {
                    _sourceCache.AddOrUpdate(controller);
                }
            }

            return controller;
        }

        public Task<Controller> GetControllerAsync(int controllerId)
        {
            // Runs the synchronous fetch on the thread pool, including its cache write.
            return Task.Run(() => GetController(controllerId));
        }

        public ControllerConnectionInfo GetControllerConnectionInfo(int controllerId)
        {
            var controllerConnectionInfo = new ControllerConnectionInfo();

            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                controllerConnectionInfo = client.GetControllerConnectionInfo(controllerId);
            });

            return controllerConnectionInfo;
        }

        public Task<ControllerConnectionInfo> GetControllerConnectionInfoAsync(int controllerId)
        {
            return Task.Run(() => GetControllerConnectionInfo(controllerId));
        }

        /// <summary>
        /// The service delete runs first and the local key is removed afterwards, so subscribers
        /// only see the removal after the service call has returned.
        /// </summary>
        public void DeleteController(int controllerId)
        {
            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                client.DeleteController(controllerId);
            });

            lock (_locker)
            {
                _sourceCache.RemoveKey(controllerId);
            }
        }

        public void DeleteControllers(IEnumerable<int> controllerIds)
        {
            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                client.DeleteControllers(controllerIds);
            });

            lock (_locker)
            {
                // `RemoveKeys` removes the same ids that were sent to the service.
                _sourceCache.RemoveKeys(controllerIds);
            }
        }

        /// <summary>
        /// The full list and the connected GUIDs come from two separate service calls, so a
        /// controller that connects between them can be reported with a stale status.
        /// </summary>
        public Task<Unit> RefreshControllerListAsync()
        {
            return Task.Run(async () =>
            {
                // Get the controller and connected controller lists
                var controllerList = await GetControllerListAsync();
                var connectedControllerList = await GetConnectedControllerGuidsAsync();


                _sourceCache.Edit(sc =>
                {
                    // Update the status of each controller
                    if (controllerList != null)
                    {
                        foreach (var updatedController in controllerList)
                        {
                            // When the connected list is null, no controller counts as found and
                            // every controller is marked "Disconnected".
                            var found = connectedControllerList != null &&
                                        connectedControllerList.Any(x => x == updatedController.ControllerGuid);
                            updatedController.Status = found ? "Connected" : "Disconnected";

                            // Matches on `ControllerGuid` rather than on the cache key
                            // `ControllerId`.
                            var existingItemInCache =
                                sc.Items.FirstOrDefault(x => x.ControllerGuid == updatedController.ControllerGuid);

                            // For example, a cached controller marked "Connected" whose GUID is
                            // missing from the connected list becomes "Disconnected" and is
                            // written; one whose status is unchanged is skipped, which avoids a
                            // needless change notification. Controllers the service no longer
                            // returns stay in the cache.
                            if (existingItemInCache == null || (existingItemInCache != null &&
                                                                existingItemInCache.Status !=
                                                                updatedController.Status))
                            {
                                // Update the status if it has changed (No need to update if it is the same).
                                sc.AddOrUpdate(updatedController);
                            }
                        }
                    }
                });

                return Unit.Default;
            });
        }

        public void HidePendingController(Guid controllerGuid)
        {
            // Only hides the entry locally; the next pending refresh adds it back if the service
            // still returns that GUID.
            _pendingControllerCache.Edit(sc => { sc.RemoveKey(controllerGuid); });
        }

        public Task<Unit> RefreshPendingControllerListAsync()
        {
            return Task.Run(async () =>
            {
                if (PauseUpdates) return Unit.Default;

                var controllerList = await GetPendingControllersAsync();

                // The stale-entry sweep only runs when the cache already holds items.
                if (PendingControllers != null && PendingControllers.Count > 0)
                {
                    // Lazy query: it is evaluated again by `Count()` and by `Select`. It picks
                    // cached entries whose GUID is absent from the fetched list, so a cache of
                    // {g1, g2} with a fetch of {g2, g3} removes g1 and then ends as {g2, g3}.
                    var itemsToRemove =
                        _pendingControllerCache.Items.Where(x => controllerList.Any(x2 => x2.ControllerGuid == x.ControllerGuid) == false);

                    if (itemsToRemove != null && itemsToRemove.Count() > 0)
                        _pendingControllerCache.RemoveKeys(itemsToRemove.Select(x => x.ControllerGuid));
                }

                _pendingControllerCache.Edit(sc =>
                {
                    if (controllerList != null)
                    {
                        // Adds new pending controllers and overwrites existing ones with the
                        // fetched data.
                        sc.AddOrUpdate(controllerList);
                    }
                });

                return Unit.Default;
            });
        }

        public Task<Unit> ReloadControllerListAsync()
        {
            return Task.Run(async () =>
            {
                var controllerList = await GetControllerListAsync();

                _sourceCache.Edit(sc =>
                {
                    // Clearing and refilling happen inside one `Edit`, so subscribers get a single
                    // change set and never see an empty cache on its own.
                    sc.Clear();

                    if (controllerList != null) sc.AddOrUpdate(controllerList);
                });

                return Unit.Default;
            });
        }

        public Task<IEnumerable<Controller>> GetControllerListAsync()
        {
            return Task.Run(() =>
            {
                // Starts as an empty sequence, so the result stays empty unless the callback
                // assigns the service result.
                var controllerList = new List<Controller>().AsEnumerable();

                WithClient(_serviceFactory.CreateClient<IControllerService>(),
                    client => { controllerList = client.GetAllControllers(); });

                return controllerList;
            });
        }

        public Task<IEnumerable<Controller>> GetPendingControllersAsync()
        {
            return Task.Run(() =>
            {
                var controllerList = new List<Controller>().AsEnumerable();

                WithClient(_serviceFactory.CreateClient<IControllerService>(),
                    client => { controllerList = client.GetPendingControllers(); });

                return controllerList;
            });
        }

        /// <summary>
        /// Saves the controller
        /// </summary>
        public Task<GenericSaveEventArgs> SaveControllerAsync(Controller controller)
        {
            return Task.Run(() =>
            {
                // Captured before the service call, since the call replaces `controller` with the
                // returned instance; an id of 0 is treated as a new controller.
                var isNew = controller.ControllerId == 0;
                GenericSaveEventArgs args = null;

                WithClient(_serviceFactory.CreateClient<IControllerService>(),
                    client => { controller = client.UpdateController(controller); });

                if (controller != null)
                {
                    args = new GenericSaveEventArgs(controller, isNew);
                    lock (_locker)
                    {
                        _sourceCache.AddOrUpdate(controller);
                    }
                }

                if (args == null)
                {
                    // When no controller came back, the result still holds arguments, with a null
                    // controller and `isNew` false.
                    args = new GenericSaveEventArgs(null, false);
                }

                return args;
            });
        }

        /// <summary>
        /// Update the controller and saves the assigned doors
        /// </summary>
        public Task<GenericSaveEventArgs> SaveControllerAsync(Controller controller, IEnumerable<int> assignedDoorIds, DoorType doorType)
        {
            return Task.Run(() =>
            {
                var isNew = controller.ControllerId == 0;
                GenericSaveEventArgs args = null;

                WithClient(_serviceFactory.CreateClient<IControllerService>(),
                  client => {
                      controller = client.UpdateController(controller);
                      // Uses the id from the returned controller, so doors are assigned against
                      // the id that the save just gave a new controller.
                      client.AssignDoorsToController(assignedDoorIds, controller.ControllerId, doorType);
                  });

                if (controller != null)
                {
                    args = new GenericSaveEventArgs(controller, isNew);
                    lock (_locker)
                    {
                        _sourceCache.AddOrUpdate(controller);
                    }
                }

                if (args == null)
                {
                    args = new GenericSaveEventArgs(null, false);
                }

                // The door provider is resolved at call time. Its cache is updated with the
                // assigned door ids only when the save returned a controller.
                if (controller != null)
                {
                    var doorProvider = Locator.Current.GetService<IDoorProvider>();
                    doorProvider.UpdateCacheWithAssignedControllers(assignedDoorIds, controller.ControllerId);
                }

                return args;
            });
        }

        /// <summary>
        /// Convenience overload that fixes the door type to `DoorType.Online`.
        /// </summary>
        public Task<IEnumerable<Door>> GetAssignedOnlineDoorsAsync(int controllerId)
        {
            return GetAssignedDoorsAsync(controllerId, DoorType.Online);
        }

        public Task<IEnumerable<Door>> GetAssignedDoorsAsync(int controllerId, DoorType doorType)
        {
            return Task.Run(() => GetAssignedDoors(controllerId, doorType));
        }

        public IEnumerable<Door> GetAssignedDoors(int controllerId, DoorType doorType)
        {
            // Stays null unless the callback assigns the service result.
            IEnumerable<Door> doors = null;

            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                doors = client.GetAssignedDoors(controllerId, doorType);
            });

            return doors;
        }

        public Task RemoveOnlineDoorFromControllerAsync(int doorId, int controllerId)
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
                {
                    client.RemoveOnlineDoorFromController(doorId, controllerId);
                });
            });
        }



        /// <summary>
        /// Result is null unless the service call assigns it; `RefreshControllerListAsync` treats a
        /// null list as "none connected".
        /// </summary>
        public Task<IEnumerable<Guid>> GetConnectedControllerGuidsAsync()
        {
            return Task.Run(() =>
            {
                IEnumerable<Guid> statuses = null;

                WithClient(_serviceFactory.CreateClient<IControllerService>(),
                    client => { statuses = client.GetConnectedControllerGuids(); });

                return statuses;
            });
        }

        public Task<bool> IsControllerConnectedAsync(Guid controllerGuid)
        {
            return Task.Run(() =>
            {
                var connected = false;

                WithClient(_serviceFactory.CreateClient<IControllerService>(),
                    client => { connected = client.IsControllerConnected(controllerGuid); });

                return connected;
            });
        }

        public bool UpdateFirmware(Guid controllerGuid, int controllerFirmwareId)
        {
            // Stays false unless the service reports success.
            var success = false;
            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                success = client.UpdateFirmware(controllerGuid, controllerFirmwareId);
            });

            return success;
        }

        public Task<bool> UpdateFirmwareAsync(Guid controllerGuid, int controllerFirmwareId)
        {
            return Task.Run(() =>
            {
                return UpdateFirmware(controllerGuid, controllerFirmwareId);
            });
        }

        public Task<IEnumerable<ControllerLogFile>> GetLogFilesAsync(int controllerId)
        {
            return Task.Run(() =>
            {
                return GetLogFiles(controllerId);
            });
        }

        /// <summary>
        /// Synchronous counterpart that `GetLogFilesAsync` wraps; the result is null unless the
        /// callback assigns it.
        /// </summary>
        public IEnumerable<ControllerLogFile> GetLogFiles(int controllerId)
        {
            IEnumerable<ControllerLogFile> logs = null;

            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
           {
               logs = client.GetLogFiles(controllerId);
           });

            return logs;
        }

        public Task<string> GetControllerPasswordAsync(Guid controllerGuid)
        {
            return Task.Run(() =>
            {
                return GetControllerPassword(controllerGuid);
            });
        }

        /// <summary>
        /// Private: callers reach it only through `GetControllerPasswordAsync`.
        /// </summary>
        private string GetControllerPassword(Guid controllerGuid)
        {
            var controllerPassword = "";

            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                controllerPassword = client.GetControllerPassword(controllerGuid);
            });

            return controllerPassword;
        }

        /// <summary>
        /// Forwards both GUIDs to the service; the local caches are not touched, so a refresh or
        /// reload is needed to see the effect.
        /// </summary>
        public Task<bool> ReassignControllerAsync(Guid newControllerGuid, Guid existingControllerGuid)
        {
            return Task.Run(() =>
            {
                var result = false;

                WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
                {
                    result = client.ReassignController(newControllerGuid, existingControllerGuid);
                });

                return result;
            });
        }

        /// <summary>
        /// Returns false unless the service reports that the output was triggered.
        /// </summary>
        public Task<bool> TriggerAuxOutputCommand(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming)
        {
            return Task.Run(() =>
            {
                var result = false;

                WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
                {
                    result = client.TriggerAuxOutput(controllerGuid, outputNumber, actionAuxOutputTiming);
                });

                return result;
            });
        }

        /// <summary>
        /// `osRestart` is forwarded unchanged to the service; the result is false unless the
        /// service returns true.
        /// </summary>
        public bool RestartController(Guid controllerGuid, bool osRestart)
        {
            var result = false;
            WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
            {
                result = client.RestartController(controllerGuid, osRestart);
            });

            return result;
        }

        public Task<bool> RestartControllerAsync(Guid controllerGuid, bool osRestart)
        {
            return Task.Run(() =>
            {
                return RestartController(controllerGuid, osRestart);
            });
        }

        public Task<bool> RefreshBleScanListAsync(Guid controllerGuid)
        {
            return Task.Run(() =>
            {
                var result = false;

                WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
                {
                    result = client.RefreshBleScanList(controllerGuid);
                });

                return result;
            });
        }

        /// <summary>
        /// Service-side only; neither cache is changed.
        /// </summary>
        public Task ClearRssiSamplesForControllerAsync(int controllerId)
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
                {
                    client.ClearRssiSamplesForController(controllerId);
                });
            });
        }

        /// <summary>
        /// Returns `Unit` so it fits reactive command pipelines; the new password is not returned
        /// and must be read back with `GetControllerPasswordAsync`.
        /// </summary>
        public Task<Unit> GenerateNewPasswordAsync(Guid controllerGuid)
        {
            return Task.Run(() =>
            {
                WithClient(_serviceFactory.CreateClient<IControllerService>(), client =>
                {
                    client.GenerateNewPassword(controllerGuid);
                });

                return Unit.Default;
            });
        }
    }
}

/*
 * Declares controller access through two observable caches: stored controllers keyed by int id,
 * and pending controllers keyed by a nullable Guid. Alongside them sit refresh, lookup, save,
 * delete, door assignment, log file and device command calls. Calls on stored records take an int
 * controllerId, while commands aimed at a live device take its Guid; these include firmware
 * update, reassignment, restart, password, auxiliary output and BLE scan refresh.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DynamicData;
using Sytaro.Core.UI;
using System.Reactive;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Provides low-level access to Controller objects.
    /// </summary>
    public interface IControllerProvider
    {
        IObservableCache<Controller, int> AllObjects { get; }
        /// <summary>
        /// Pending entries are keyed by Guid?, so a key in this cache may be null, unlike the int
        /// keys of AllObjects.
        /// </summary>
        IObservableCache<Controller, Guid?> PendingControllers { get; }

        Task<Unit> RefreshAsync();
        Controller GetController(int controllerId);
        Task<Controller> GetControllerAsync(int controllerId);
        Task<ControllerConnectionInfo> GetControllerConnectionInfoAsync(int controllerId);
        Task<IEnumerable<Controller>> GetControllerListAsync();
        Task<Unit> RefreshControllerListAsync();
        Task<Unit> RefreshPendingControllerListAsync();
        Task<Unit> ReloadControllerListAsync();
        void DeleteController(int controllerId);
        void DeleteControllers(IEnumerable<int> controllerIds);
        /// <summary>
        /// This overload also carries the online door ids to assign and their DoorType; both
        /// overloads return a GenericSaveEventArgs for the save.
        /// </summary>
        Task<GenericSaveEventArgs> SaveControllerAsync(Controller controller, IEnumerable<int> onlineDoorIds, DoorType doorType);
        Task<GenericSaveEventArgs> SaveControllerAsync(Controller controller);

        /// <summary>
        /// Gets the assigned <see cref="DoorType.Online"/> <see cref="Door"/> list for
        /// the specified Controller.
        /// </summary>
        /// <param name="controllerId"></param>
        /// <returns></returns>
        Task<IEnumerable<Door>> GetAssignedOnlineDoorsAsync(int controllerId);

        Task<IEnumerable<Door>> GetAssignedDoorsAsync(int controllerId, DoorType doorType);
        IEnumerable<Door> GetAssignedDoors(int controllerId, DoorType doorType);
        Task RemoveOnlineDoorFromControllerAsync(int doorId, int controllerId);
        Task<IEnumerable<Guid>> GetConnectedControllerGuidsAsync();
        Task<bool> IsControllerConnectedAsync(Guid controllerGuid);
        Task<bool> UpdateFirmwareAsync(Guid controllerGuid, int controllerFirmwareId);
        Task<bool> ReassignControllerAsync(Guid newControllerGuid, Guid existingControllerGuid);
        Task<IEnumerable<ControllerLogFile>> GetLogFilesAsync(int controllerId);
        IEnumerable<ControllerLogFile> GetLogFiles(int controllerId);
        Task<string> GetControllerPasswordAsync(Guid controllerGuid);
        /// <summary>
        /// Takes the same Guid that keys PendingControllers, so a pending entry is addressed by
        /// device identity rather than by an int id.
        /// </summary>
        void HidePendingController(Guid controllerGuid);
        Task<bool> TriggerAuxOutputCommand(Guid controllerGuid, int outputNumber, ActionAuxOutputTiming actionAuxOutputTiming);
        /// <summary>
        /// Synchronous lookup from a device Guid back to the stored Controller, which carries the
        /// int id used by the record-level calls.
        /// </summary>
        Controller GetControllerByGuid(Guid controllerGuid);
        bool PauseUpdates { get; set; }
        Task<bool> RestartControllerAsync(Guid controllerGuid, bool osRestart);
        Task<bool> RefreshBleScanListAsync(Guid controllerGuid);
        /// <summary>
        /// Takes an int controllerId, the same id that
        /// IDoorProvider.GetOfflineDoorRssiForControllerAsync reads RSSI data by.
        /// </summary>
        Task ClearRssiSamplesForControllerAsync(int controllerId);

        Task<Unit> GenerateNewPasswordAsync(Guid controllerGuid);
    }
}

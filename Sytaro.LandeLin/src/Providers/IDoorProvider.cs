/*
 * Declares door access over a change-tracked cache of SimpleDoor summaries, with the full Door,
 * its extended properties and bundle version info loaded by separate calls. It also repeats the
 * door group calls, keeps saved advanced filters and filter results, and lists online door ids and
 * BLE scan data. It supports import and export, and sends remote commands to a door, most of which
 * take a caller-supplied message Guid and return a bool.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sytaro.Core.UI;
using DynamicData;
using System.Reactive;
using Google.Protobuf;
using System;
using Sytaro.Security;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.LandeLin.Providers
{
    public interface IDoorProvider :
        IDynamicDataProvider<SimpleDoor>,
        IDisposable
    {
        /// <summary>
        /// An <see cref="IObservable{T}"/> monitor for <see cref="Door"/> updates.
        /// </summary>
        IObservable<Door> DoorUpdated { get; }

        /// <summary>
        /// A second SimpleDoor cache, keyed by the int door id.
        /// </summary>
        IObservableCache<SimpleDoor, int> AllSimpleDoorsWithState { get; }

        /// <summary>
        /// GetDoor accepts either a SimpleDoor from the cache or a bare door id, so a list row can
        /// be expanded to the full Door directly.
        /// </summary>
        Door GetDoor(SimpleDoor simpleDoor);

        Task<Door> GetDoorAsync(SimpleDoor simpleDoor);

        Door GetDoor(int doorId);

        IEnumerable<SimpleKeyValueWithOrganization> GetDoorAsKeyValuePair();

        Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorAsKeyValuePairAsync();

        IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValuePair(DoorType doorType);

        Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorsByDoorTypeAsKeyValuePairAsync(DoorType doorType);

        Task<IEnumerable<SimpleDoor>> GetSimpleDoorListAsync();

        void RemoveDoor(int doorId);

        void RemoveDoors(IEnumerable<int> doorIds);

        Task<GenericSaveEventArgs> SaveDoorAsync(Door door);

        /// <summary>
        /// resetForNewHardware picks between two reset variants; the call returns the Door as it
        /// stands after the reset.
        /// </summary>
        Task<Door> ResetDoorAsync(int doorId, bool resetForNewHardware);
        /// <summary>
        /// Bundle keys and BLE keys are rolled per door by separate calls, each completing with
        /// Unit.
        /// </summary>
        Task<Unit> RollBundleKeyAsync(int doorId);
        Task<Unit> RollBLEKeyAsync(int doorId);
        DoorExtendedProperties GetDoorExtendedProperties(int doorId);

        Task<DoorExtendedProperties> GetDoorExtendedPropertiesAsync(int doorId);

        Task<DoorBundleVersionInfo> GetDoorBundleVersionInfoAsync(int doorId);

        #region DoorGroup

        /// <summary>
        /// The calls from here through RemoveDoorGroup match IDoorGroupProvider signature for
        /// signature; that interface also has a per-door group id lookup, import and export.
        /// </summary>
        Task<GenericSaveEventArgs> SaveDoorGroupAsync(DoorGroup doorGroup);

        Task<IEnumerable<DoorGroup>> GetDoorGroupsAsync();

        Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorGroupsAsKeyValuePairAsync();

        DoorGroup GetDoorGroup(int doorGroupId);

        void AddDoorGroupToDoor(int doorGroupId, int doorId);
        Task<Unit> AddDoorGroupToDoorAsync(int doorGroupId, int doorId);

        void AddDoorToNewDoorGroup(int doorId, string newDoorGroupName);
        Task<Unit> AddDoorToNewDoorGroupAsync(int doorId, string newDoorGroupName);

        IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId);

        Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(int doorId);

        Task<IEnumerable<SimpleKeyValueWithOrganization>> GetAssignedDoorsAsKeyValueAsync(int doorGroupId);

        void RemoveDoorGroupFromDoor(int doorGroupId, int doorId);

        Task<Unit> RemoveDoorGroupFromDoorAsync(int doorGroupId, int doorId);

        void RemoveDoorGroup(int doorGroupId);
        /// <summary>
        /// Synchronous read of one SimpleDoor by id from the cache.
        /// </summary>
        SimpleDoor GetSimpleDoorFromCache(int doorId);
        /// <summary>
        /// Door filters use DoorSearchableProperties in the same AdvancedFilterGroup shape that the
        /// audit log and credential providers use.
        /// </summary>
        Task<IEnumerable<SimpleDoor>> GetDoorsUsingFiltersAsync(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup);
        IEnumerable<SimpleDoor> GetDoorsUsingFilters(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup);
        Task<IEnumerable<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>>> SaveAdvancedDoorFilterAsync(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup);
        Task RemoveSavedAdvancedUserFilter(AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string> filterGroup);
        IObservable<List<AdvancedFilterGroup<DoorSearchableProperties, UsingRule, string>>> GetSavedAdvancedDoorFiltersAsync();

        #endregion
        /// <summary>
        /// Both calls return only int door ids; resolve them through GetSimpleDoorFromCache or
        /// GetDoor when door data is needed.
        /// </summary>
        Task<IEnumerable<int>> GetAllOnlineDoorIdsAsync();
        Task<IEnumerable<int>> GetConnectableOnlineDoorIdsAsync();
        /// <summary>
        /// Looks up by a BLE address string; the next call goes the other way, from a controller id
        /// to offline door RSSI readings.
        /// </summary>
        Task<IEnumerable<ControllerBleScanInfo>> GetNearbyControllersByBleAddressAsync(string bleAddress);
        Task<IEnumerable<OfflineDoorRssiInfo>> GetOfflineDoorRssiForControllerAsync(int controllerId);
        Task<IEnumerable<int>> GetAvailableControllersForOnlineDoorAsync();
        /// <summary>
        /// Synchronous and void: applies one controller id to a set of door ids in the cache.
        /// </summary>
        void UpdateCacheWithAssignedControllers(IEnumerable<int> doorIds, int controllerId);
        Task<ImportResults<ImportDoorDTO>> ImportDoorAsync(ImportDoorDTO door);
        Task<IEnumerable<ExportDoorDTO>> GetDoorsForExportAsync();
        /// <summary>
        /// Each message call takes a messageUuid from the caller and returns a bool; the firmware
        /// call adds a firmwareId and the pull-logs call adds a flag for clearing logs.
        /// </summary>
        Task<bool> SendUnlockDoorMessageAsync(int doorId, Guid messageUuid);
        Task<bool> SendToggleDoorMessageAsync(int doorId, Guid messageUuid);
        Task<bool> SendLockdownDoorMessageAsync(int doorId, Guid messageUuid);
        Task<bool> SendCancelLockdownDoorMessageAsync(int doorId, Guid messageUuid);
        Task<bool> SendRequestLockInfoUpdateMessageAsync(int doorId, Guid messageUuid);
        Task<bool> SendRemoteUpdateDoorMessageAsync(int doorId, Guid messageUuid);
        Task<bool> SendRemoteUpdateFirmwareMessageAsync(int doorId, Guid messageUuid, int firmwareId);
        Task<bool> SendRemotePullLogsMessageAsync(int doorId, Guid messageUuid, bool includeClearLogs);
        /// <summary>
        /// Unlike the Send calls above, this one takes no messageUuid but a list of reader ids to
        /// reset.
        /// </summary>
        Task<bool> SendResetReaderCommsAsync(int doorId, List<int> readerIds);
        /// <summary>
        /// The same SetFilterResults and ClearFilterResults pair appears on the audit log and
        /// credential providers.
        /// </summary>
        void SetFilterResults(IEnumerable<int> ids);
        void ClearFilterResults();
    }
}

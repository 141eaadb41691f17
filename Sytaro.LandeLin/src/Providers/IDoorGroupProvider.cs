/*
 * Declares door group access over change-tracked DoorGroup data. It covers saving, listing,
 * linking groups and doors in both directions, removal, and import and export through dedicated
 * DTOs. Each call that links or unlinks a group and a door comes as a synchronous method and as a
 * Task<Unit> version.
 */
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface IDoorGroupProvider :
        IDynamicDataProvider<DoorGroup>,
        IDisposable
    {
        Task<GenericSaveEventArgs> SaveDoorGroupAsync(DoorGroup doorGroup);

        Task<IEnumerable<DoorGroup>> GetDoorGroupsAsync();

        Task<IEnumerable<SimpleKeyValueWithOrganization>> GetDoorGroupsAsKeyValuePairAsync();

        DoorGroup GetDoorGroup(int doorGroupId);

        void AddDoorGroupToDoor(int doorGroupId, int doorId);
        Task<Unit> AddDoorGroupToDoorAsync(int doorGroupId, int doorId);

        /// <summary>
        /// The only link call here that takes a group name instead of a doorGroupId.
        /// </summary>
        void AddDoorToNewDoorGroup(int doorId, string newDoorGroupName);
        Task<Unit> AddDoorToNewDoorGroupAsync(int doorId, string newDoorGroupName);

        IEnumerable<DoorGroup> GetAssignedDoorGroups(int doorId);

        Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(int doorId);

        Task<IEnumerable<SimpleKeyValueWithOrganization>> GetAssignedDoorsAsKeyValueAsync(int doorGroupId);

        void RemoveDoorGroupFromDoor(int doorGroupId, int doorId);

        Task<Unit> RemoveDoorGroupFromDoorAsync(int doorGroupId, int doorId);

        void RemoveDoorGroup(int doorGroupId);
        /// <summary>
        /// useCache defaults to true; pass false when the ids must not come from a cache.
        /// </summary>
        Task<List<int>> GetDoorsDoorGroupIdsAsync(int doorId, bool useCache = true);
        /// <summary>
        /// Imports one ImportDoorGroupDTO per call and reports the outcome as ImportResults typed
        /// to that DTO.
        /// </summary>
        Task<ImportResults<ImportDoorGroupDTO>> ImportDoorGroupAsync(ImportDoorGroupDTO doorGroup);
        Task<IEnumerable<ExportDoorGroupDTO>> GetDoorGroupsForExportAsync();
    }
}

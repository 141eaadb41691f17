/*
 * Declares DoorGroup operations on top of IRemovableDataRepository<DoorGroup>. They cover loading
 * a group with its doors, listing groups by organization, reading assigned doors as ids or
 * entities, and adding or removing one door at a time. Many have a twin taking a caller-supplied
 * CommonModelContext.
 */
using System;
using System.Collections.Generic;
using Sytaro.Data.Contexts;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// Interface for Access Door Group Repository operations
    /// </summary>
    public interface IDoorGroupRepository : IRemovableDataRepository<DoorGroup>
    {
        DoorGroup GetDoorGroupIncludingDoors(int doorGroupId);
        /// <summary>
        /// includeAssignedDoors defaults to true, so callers that want only the group must pass
        /// false.
        /// </summary>
        DoorGroup GetDoorGroupByExternalId(string externalId, bool includeAssignedDoors = true);
        IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair();
        /// <summary>
        /// includeLocks defaults to false in both overloads.
        /// </summary>
        IEnumerable<DoorGroup> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter, bool includeLocks = false);
        IEnumerable<DoorGroup> GetEntitiesFiltered(Guid[] organizationGuidFilter, bool includeLocks = false);
        IEnumerable<int> GetAssignedDoorIds(int doorGroupId);
        IEnumerable<int> GetAssignedDoorIds(CommonModelContext entityContext, int doorGroupId);
        IEnumerable<Door> GetAssignedDoors(int doorGroupId);
        IEnumerable<Door> GetAssignedDoors(CommonModelContext entityContext, int doorGroupId);
        /// <summary>
        /// Adding and removing each take one door id per call and return a DoorGroup rather than
        /// void.
        /// </summary>
        DoorGroup AddDoorToDoorGroup(int doorGroupId, int doorId);
        DoorGroup AddDoorToDoorGroup(CommonModelContext entityContext, int doorGroupId, int doorId);
        DoorGroup RemoveDoorFromDoorGroup(int doorGroupId, int doorId);
        DoorGroup RemoveDoorFromDoorGroup(CommonModelContext entityContext, int doorGroupId, int doorId);
    }
}

/*
 * Reads door records through Entity Framework over a CommonModelContext and, in one method, saves
 * a door and raises an update event. Most queries leave out doors whose DeleteFlag is set. Most
 * public queries come in pairs: one overload opens its own context in a using block and forwards
 * to an overload that takes the caller's context, so several queries can share one context or run
 * alone. The protected overrides supply the door-specific add, list, get and update steps to the
 * base repository class. Key-value queries project doors into SimpleKeyValueWithOrganization rows
 * ordered by name, and the organization filters run in memory after loading.
 */
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Core.Events;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    /// <summary>
    /// Exported to MEF as IDoorRepository with a shared creation policy, so all importers in a
    /// container get one instance; this class declares no fields, and each call works on its own or
    /// the caller's context.
    /// </summary>
    [Export(typeof(IDoorRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DoorRepository : RemovableDataRepositoryEventBase<Door, CommonModelContext>, IDoorRepository
    {
        /// <summary>
        /// Only adds the door to the Doors set; nothing is written until the context is saved.
        /// </summary>
        protected override Door AddEntity(CommonModelContext entityContext, Door entity)
        {
            return entityContext.Doors.Add(entity);
        }

        /// <summary>
        /// Returns a deferred query that runs only when enumerated, so the caller must enumerate it
        /// before the context is disposed.
        /// </summary>
        protected override IEnumerable<Door> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.Doors.Where(e => e.DeleteFlag == false);
        }

        /// <summary>
        /// The complement of GetEntities: only soft-deleted doors.
        /// </summary>
        protected override IEnumerable<Door> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.Doors.Where(e => e.DeleteFlag == true);

        }

        protected override async Task<IEnumerable<Door>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // Only doors without DeleteFlag set are returned, matching GetEntities.
            return await entityContext.Doors.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        /// <summary>
        /// Looks up by DoorId without checking DeleteFlag, so a soft-deleted door is still
        /// returned; yields null when no row matches.
        /// </summary>
        protected override Door GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.Doors.Where(e => e.DoorId == id).FirstOrDefault();
        }

        public Door GetDoorWithDoorGroups(int id)
        {
            // FirstOrDefault runs the query inside the using block, so the door and its included
            // groups are loaded before the context is disposed.
            using (CommonModelContext entityContext = new CommonModelContext())
                return GetDoorWithDoorGroups(entityContext, id);
        }

        public Door GetDoorWithDoorGroups(CommonModelContext entityContext, int id)
        {
            // Include eager-loads AssignedDoorGroups in the same query, so the collection can be
            // read after the context is gone.
            return entityContext.Doors
                .Include(x => x.AssignedDoorGroups)
                .Where(e => e.DoorId == id)
                .FirstOrDefault();
        }

        public IEnumerable<DoorGroup> GetAssignedDoorGroups(int id)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
                return GetAssignedDoorGroups(entityContext, id);
        }

        public IEnumerable<DoorGroup> GetAssignedDoorGroups(CommonModelContext entityContext, int id)
        {
            // Projects the matching door to its group collection; DoorId is the lookup key, so
            // FirstOrDefault takes the single door's groups.
            var doorGroups = entityContext.Doors
                .Include(x => x.AssignedDoorGroups)
                .Where(e => e.DoorId == id)
                .Select(e => e.AssignedDoorGroups)
                .FirstOrDefault();

            // ToList copies the groups into a new list that does not depend on the context.
            return doorGroups.ToList();
        }

        public async Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(int id)
        {
            // The await stays inside the using block so the context remains open until the async
            // query finishes.
            using (CommonModelContext entityContext = new CommonModelContext())
                return await GetAssignedDoorGroupsAsync(entityContext, id);
        }

        public async Task<IEnumerable<DoorGroup>> GetAssignedDoorGroupsAsync(CommonModelContext entityContext, int id)
        {
            var doorGroups = await entityContext.Doors
                .Include(x => x.AssignedDoorGroups)
                .Where(e => e.DoorId == id)
                .Select(e => e.AssignedDoorGroups)
                .FirstOrDefaultAsync();

            return doorGroups.ToList();
        }

        /// <summary>
        /// Finds the stored door with the same DoorId and returns that instance, or null if none;
        /// the passed entity is used only for its key.
        /// </summary>
        protected override Door UpdateEntity(CommonModelContext entityContext, Door entity)
        {
            IQueryable<Door> entityQuery = entityContext.Doors.Where(e => e.DoorId == entity.DoorId);
            return entityQuery.FirstOrDefault();
        }

        /// <summary>
        /// No DeleteFlag filter here, so soft-deleted doors on the controller are included.
        /// </summary>
        public IEnumerable<Door> GetDoorsWithController(CommonModelContext entityContext, int controllerId)
        {
            IQueryable<Door> entityQuery = entityContext.Doors.Where(e => e.ControllerId == controllerId);
            return entityQuery.ToList();
        }

        public IEnumerable<Door> GetDoorsWithController(int controllerId)
        {
            using (var entityContext = new CommonModelContext())
                return GetDoorsWithController(entityContext, controllerId);
        }
        /// <summary>
        /// Both enums are cast to int so they compare by numeric value; for example a door whose
        /// DoorType is 2 matches a doorType argument of 2.
        /// </summary>
        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(CommonModelContext entityContext, Core.Enums.DoorType doorType)
        {
            return GetAsKeyValuePair(entityContext, d => d.DeleteFlag == false
                                                            && (int) d.DoorType == (int) doorType);
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorTypeAsKeyValue(Core.Enums.DoorType doorType)
        {
            using (var entityContext = new CommonModelContext())
                return GetDoorsByDoorTypeAsKeyValue(entityContext, doorType);
        }

        /// <summary>
        /// No DeleteFlag filter; Location and extended properties are eager-loaded, and ToList runs
        /// the query before the context is disposed.
        /// </summary>
        public IEnumerable<Door> GetDoorsByLocation(int locationId)
        {
            using (var entityContext = new CommonModelContext())
            {
                var doors = entityContext.Set<Door>()
                            .Where(d => d.LocationId == locationId)
                            .Include(d => d.Location)
                            .Include(d => d.DoorExtendedProperties);

                return doors.ToList();
            }
        }

        /// <summary>
        /// No DeleteFlag filter; only extended properties are eager-loaded with each door.
        /// </summary>
        public IEnumerable<Door> GetDoorsByOrganization(int organizationId)
        {
            using (var entityContext = new CommonModelContext())
            {
                var doors = entityContext.Set<Door>()
                            .Where(d => d.OrganizationId == organizationId)
                            .Include(d => d.DoorExtendedProperties);
                            

                return doors.ToList();
            }
        }

        public async Task<IEnumerable<Door>> GetAllAsync()
        {
            using (var entityContext = new CommonModelContext())
                return await GetAllAsync(entityContext);
        }

        /// <summary>
        /// Only non-deleted doors, loaded asynchronously into a list.
        /// </summary>
        public async Task<IEnumerable<Door>> GetAllAsync(CommonModelContext entityContext)
        {
            var q = entityContext.Set<Door>();
            return await q.Where(x => x.DeleteFlag == false).ToListAsync();
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetAsKeyValuePair()
        {
            using (var entityContext = new CommonModelContext())
                return GetAsKeyValuePair(entityContext);
        }

        /// <summary>
        /// Key-value rows for every non-deleted door.
        /// </summary>
        public IEnumerable<SimpleKeyValueWithOrganization> GetAsKeyValuePair(CommonModelContext entityContext)
        {
            var q = entityContext.Set<Door>();
            return GetAsKeyValuePair(entityContext, x => x.DeleteFlag == false);
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetAsKeyValuePair(Expression<Func<Door, bool>> Filter)
        {
            using (var entityContext = new CommonModelContext())
                return GetAsKeyValuePair(entityContext, Filter);
        }

        /// <summary>
        /// Filter is an expression tree, so Entity Framework translates it into the query; the
        /// projection loads only the four mapped values, ordered by Name. For example doors "B" (id
        /// 7) and "A" (id 3) yield {3, "A"} then {7, "B"}.
        /// </summary>
        public IEnumerable<SimpleKeyValueWithOrganization> GetAsKeyValuePair(CommonModelContext entityContext, Expression<Func<Door, bool>> Filter)
        {
            IQueryable<Door> q = entityContext.Set<Door>();
            return q.Where(Filter).OrderBy(d => d.Name).Select(d => new SimpleKeyValueWithOrganization()
            {
                Key = d.DoorId,
                Value = d.Name,
                AssignedOrganizationGuid = d.OrganizationGuid,
                ShareWithChildrenOrgs = d.ShareWithChildrenOrgs
            }).ToList();
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(int doorGroupId)
        {
            using (var entityContext = new CommonModelContext())
                return GetDoorsByDoorGroupAsKeyValue(entityContext, doorGroupId);
        }

        public IEnumerable<SimpleKeyValueWithOrganization> GetDoorsByDoorGroupAsKeyValue(CommonModelContext entityContext, int doorGroupId)
        {
            // SelectMany with a result selector flattens the group's non-deleted doors into
            // key-value rows, which are then ordered by door name.
            var policies = entityContext.Set<DoorGroup>()
                            .Include(dg => dg.AssignedDoors)
                            .Include(dg => dg.OrganizationName)
                            .Where(dg => dg.DoorGroupId == doorGroupId)
                            .SelectMany(dg => dg.AssignedDoors.Where(y => y.DeleteFlag == false), (dg, d) => new SimpleKeyValueWithOrganization()
                            {
                                Key = d.DoorId,
                                Value = d.Name,
                                AssignedOrganizationGuid = d.OrganizationGuid,
                                ShareWithChildrenOrgs = d.ShareWithChildrenOrgs
                            }).OrderBy(x => x.Value);
            return policies.ToList();
        }

        public IEnumerable<Door> GetDoorsByDoorGroup(int doorGroupId)
        {
            using (var entityContext = new CommonModelContext())
                return GetDoorsByDoorGroup(entityContext, doorGroupId);
        }

        public IEnumerable<Door> GetDoorsByDoorGroup(CommonModelContext entityContext, int doorGroupId)
        {
            // Returns the group's non-deleted doors as full entities; an unknown group id yields
            // an empty list.
            var policies = entityContext.Set<DoorGroup>()
                            .Include(dg => dg.AssignedDoors)
                            .Where(dg => dg.DoorGroupId == doorGroupId)
                            .SelectMany(dg => dg.AssignedDoors.Where(y => y.DeleteFlag == false), (dg, d) => d);
            return policies.ToList();
        }

        public IEnumerable<int> GetDoorIdsThatBelongToDoorGroups(IEnumerable<int> doorGroupIds)
        {
            using (var entityContext = new CommonModelContext())
                return GetDoorIdsThatBelongToDoorGroups(entityContext, doorGroupIds);
        }

        public IEnumerable<int> GetDoorIdsThatBelongToDoorGroups(CommonModelContext entityContext, IEnumerable<int> doorGroupIds)
        {
            // Contains on the id list becomes a set test in the query, and Distinct drops doors
            // that sit in several of the groups. For example groups 1 {5, 6} and 2 {6, 8} yield 5,
            // 6 and 8. DeleteFlag is not checked, so soft-deleted doors' ids are included.
            var policies = entityContext.Set<DoorGroup>()
                            .Include(dg => dg.AssignedDoors)
                            .Where(dg => doorGroupIds.Contains(dg.DoorGroupId))
                            .SelectMany(dg => dg.AssignedDoors, (dg, d) => d.DoorId).Distinct();
            return policies.ToList();
        }

        /// <summary>
        /// Returns the unfiltered, unexecuted set, including deleted doors; the caller composes it
        /// and must run it before the context is disposed.
        /// </summary>
        public IQueryable<Door> GetIQueryable(CommonModelContext entityContext)
        {
            return entityContext.Set<Door>();
        }

        public IEnumerable<Door> GetWithLocation(Guid[] organizationGuidFilter = null)
        {
            using (var c = new CommonModelContext())
                return GetWithLocation(c, organizationGuidFilter);
        }
        /// <summary>
        /// Loads all non-deleted doors with location and extended properties, then filters in
        /// memory.
        /// </summary>
        public IEnumerable<Door> GetWithLocation(CommonModelContext entityContext, Guid[] organizationGuidFilter = null)
        {
            var q = entityContext.Doors.Where(d => d.DeleteFlag == false)
                .Include(d => d.Location)
                .Include(d => d.DoorExtendedProperties)
                .Select(e => e);

            var enumQ = q.ToList();
            // A null filter keeps every door. Otherwise a door stays if it is shared with child
            // organizations or its OrganizationGuid is in the array; an empty array keeps only
            // shared doors. For example with filter {A}, a door in B that is not shared is
            // dropped.
            if (organizationGuidFilter != null)
                enumQ = enumQ.Where(d => d.ShareWithChildrenOrgs || organizationGuidFilter.Contains(d.OrganizationGuid)).ToList();

            return enumQ;
        }

        public IEnumerable<Door> GetAllDoorsWithKeys()
        {
            using (var c = new CommonModelContext())
                return GetAllDoorsWithKeys(c);
        }
        public IEnumerable<Door> GetAllDoorsWithKeys(CommonModelContext entityContext)
        {
            // Non-deleted doors with their keys and extended properties, materialized by ToList.
            var doors = entityContext.Doors.Where(d => d.DeleteFlag == false)
                .Include(d => d.DoorKeys)
                .Include(d => d.DoorExtendedProperties)
                .Select(d => d).ToList();

            var doorsCache = entityContext.DoorUpdateInfoCaches.Select(x => x);

            return doors.ToList();
        }

        public Door GetDoorWithKeys(int doorId)
        {
            using (var c = new CommonModelContext())
                return GetDoorWithKeys(c, doorId);
        }
        /// <summary>
        /// Looks up by DoorId without checking DeleteFlag and eager-loads keys and extended
        /// properties; yields null when no door matches.
        /// </summary>
        public Door GetDoorWithKeys(CommonModelContext entityContext, int doorId)
        {
            var door = entityContext.Doors.Where(d => d.DoorId == doorId)
                .Include(d => d.DoorKeys)
                .Include(d => d.DoorExtendedProperties)
                .Select(e => e);

            var doorCache = entityContext.DoorUpdateInfoCaches.Where(x => x.DoorUpdateInfoCacheId == doorId).FirstOrDefault();

            Door doorFinal = door.FirstOrDefault();

            return door.FirstOrDefault();
        }

        public Door GetDoorByExternalId(string externalId)
        {
            using (var c = new CommonModelContext())
            {
                // Several rows may share an ExternalId, deleted ones included; ordering by
                // ModifiedDateTime descending makes the most recently modified one win.
                return c.Doors.
                    Where(d => d.ExternalId == externalId)
                    .Include(d => d.DoorExtendedProperties).OrderByDescending(d => d.ModifiedDateTime).FirstOrDefault();
            }
        }

        public IEnumerable<Door> GetAllDoorsWithExtended()
        {
            using (var c = new CommonModelContext())
            {
                // Non-deleted doors with keys and extended properties, loaded before the context
                // is disposed.
                var doors = c.Doors.Where(d => d.DeleteFlag == false)
                    .Include(d => d.DoorKeys)
                    .Include(d => d.DoorExtendedProperties);

                return doors.ToList();
            }
        }

        public void TouchDoor(int doorId)
        {
            using (var c = new CommonModelContext())
            {

                var door = c.Doors.Where(x => x.DoorId == doorId).FirstOrDefault();

                // Marking the entry Modified makes SaveChanges write the door even though no
                // property was changed.
                c.Entry(door).State = EntityState.Modified;

                c.SaveChanges();

                // The event is raised only after the save, and only when the base class supplies
                // an event manager; the same door is passed as both the old and the new value.
                var eventManager = base.GetRemovableDataEventManager();
                if (eventManager != null)
                {
                    eventManager.EntityUpdatedAsync(door, door, "");
                }
            }
        }

        public IEnumerable<Door> GetEntitiesFiltered(Guid[] organizationGuidFilter = null)
        {
            using (var c = new CommonModelContext())
                return GetEntitiesFiltered(c, organizationGuidFilter);
        }
        public IEnumerable<Door> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter = null)
        {
            var items = new List<Door>();

            // Same selection as GetWithLocation without loading Location: non-deleted doors with
            // extended properties.
            var q = entityContext.Doors
                .Where(d => d.DeleteFlag == false)
                .Include(x => x.DoorExtendedProperties)
                .Select(e => e);

            items = q.ToList();

            // The same in-memory organization rule as GetWithLocation: null keeps all, otherwise
            // shared doors or doors whose OrganizationGuid is listed.
            if (organizationGuidFilter != null)
                items = items.Where(d => d.ShareWithChildrenOrgs || organizationGuidFilter.Contains(d.OrganizationGuid)).ToList();
            
            return items;
        }

    }
}

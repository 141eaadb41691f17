/*
 * Reads and changes door groups through Entity Framework and is exported by MEF as
 * IDoorGroupRepository. Many public methods come in pairs: one opens its own CommonModelContext,
 * delegates to an overload that takes a caller's context, and disposes the context afterwards, so
 * callers can chain several operations on one context. Listing queries skip rows whose DeleteFlag
 * is set, while lookups by id or external id do not. The protected overrides supply the per-set
 * queries the base repository calls, and the Remove methods unlink a group's doors before handing
 * removal to the base class.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Linq.Expressions;

namespace Sytaro.Repositories
{
    /// <summary>
    /// With CreationPolicy.Shared, every importer from one MEF container gets the same instance, so
    /// each method works only on a context it opens or is given and keeps nothing between calls.
    /// </summary>
    [Export(typeof(IDoorGroupRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DoorGroupRepository : RemovableDataRepositoryEventBase<DoorGroup, CommonModelContext>, IDoorGroupRepository
    {

        #region IRemovableDataRepository<DoorGroup> Members

        /// <summary>
        /// Declared new rather than override, so only calls made on a DoorGroupRepository-typed
        /// reference run this unlinking; a call through a base-class reference goes straight to the
        /// base Remove.
        /// </summary>
        public new void Remove(DoorGroup entity)
        {
            // The unlinking is saved in its own context before base.Remove runs, so it stays
            // committed even if the base call then fails.
            using (var context = new CommonModelContext())
            {
                //before we update, we have to clear our AssignedDoors
                var existingEntity = context.DoorGroups.Include(l => l.AssignedDoors).Where(dg => dg.DoorGroupId == entity.DoorGroupId).FirstOrDefault();
                // Clearing the loaded collection makes SaveChanges drop the links between this
                // group and its doors, not the Door rows themselves.
                existingEntity.AssignedDoors.Clear();
                context.SaveChanges();
            }

            base.Remove(entity);
        }

        /// <summary>
        /// Same unlinking as the entity overload, needing only the id to find the group.
        /// </summary>
        public new void Remove(int entityId)
        {
            using (var context = new CommonModelContext())
            {
                //before we update, we have to clear our AssignedDoors
                var existingEntity = context.DoorGroups.Include(l => l.AssignedDoors).Where(dg => dg.DoorGroupId == entityId).FirstOrDefault();
                existingEntity.AssignedDoors.Clear();
                context.SaveChanges();
            }
            base.Remove(entityId);
        }

        #endregion

        #region  Abstract Methods

        /// <summary>
        /// DbSet.Add marks the entity as Added and returns it; nothing is written until the context
        /// is saved.
        /// </summary>
        protected override DoorGroup AddEntity(CommonModelContext entityContext, DoorGroup entity)
        {
            return entityContext.DoorGroups.Add(entity);
        }

        /// <summary>
        /// Returns an unexecuted query, so it must be enumerated before the context is disposed.
        /// </summary>
        protected override IEnumerable<DoorGroup> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.DoorGroups.Where(e => e.DeleteFlag == false);
        }

        protected override IEnumerable<DoorGroup> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.DoorGroups.Where(e => e.DeleteFlag == true);
        }

        /// <summary>
        /// ToListAsync runs the query, so the result no longer depends on the context.
        /// </summary>
        protected override async Task<IEnumerable<DoorGroup>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await (from e in entityContext.DoorGroups
                where e.DeleteFlag == false
                select e).ToListAsync();
        }

        /// <summary>
        /// No DeleteFlag filter, so a deleted group can be returned; null when the id has no row.
        /// </summary>
        protected override DoorGroup GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.DoorGroups.Where(e => e.DoorGroupId == id).FirstOrDefault();
        }

        #endregion

        #region Custom Methods

        public IEnumerable<DoorGroup> GetEntitiesFiltered(Guid[] organizationGuidFilter = null, bool includeLocks = false)
        {
            // The overload returns a list that is already built, so it stays usable after this
            // using block disposes the context.
            using (var entityContext = new CommonModelContext())
            {
                return GetEntitiesFiltered(entityContext, organizationGuidFilter, includeLocks);
            }
        }

        public IEnumerable<DoorGroup> GetEntitiesFiltered(CommonModelContext entityContext, Guid[] organizationGuidFilter = null, bool includeLocks = false)
        {
            // get the initial query to fetch door groups
            List<DoorGroup> entities = null;

            // includeLocks only decides whether AssignedDoors is eagerly loaded with each group.
            if (includeLocks) // INCLUDE ASSIGNED DOORS
            {
    	        var q = entityContext.DoorGroups.Include(x => x.AssignedDoors).Where(d => d.DeleteFlag == false)
                    .Select(e => e);
    	        entities = q.ToList ();
            }
            else // DON'T INCLUDE ASSIGNED DOORS
            {
            	var q = entityContext.DoorGroups.Where(d => d.DeleteFlag == false).Select(e => e);
            	entities = q.ToList ();
            }
            // Runs in memory after all non-deleted groups are loaded. With filter {A}: a group of
            // org A is kept, a group of org B is kept only if ShareWithChildrenOrgs is true. A
            // null filter keeps every group; an empty array keeps only shared ones.
            if (organizationGuidFilter != null)
                entities = entities.Where<DoorGroup>(d => d.ShareWithChildrenOrgs == true || organizationGuidFilter.Contains < System.Guid > (d.OrganizationGuid)).ToList();


            // return an enumerable result
            return entities;
        }

		public DoorGroup GetDoorGroupIncludingDoors(int doorGroupId)
		{
		    using (var entityContext = new CommonModelContext ())
		    {
		        // AsNoTracking returns a detached graph, so edits to it are not saved through this
		        // context; deleted groups are not excluded.
		        return entityContext.DoorGroups.Include(l => l.AssignedDoors).Where(e => e.DoorGroupId == doorGroupId).AsNoTracking().FirstOrDefault();
		    }
		}

        public DoorGroup GetDoorGroupByExternalId(string externalId, bool includeAssignedDoors = true)
        {
            using (var entityContext = new CommonModelContext())
            {
                // When several groups share one external id, the most recently modified wins;
                // deleted groups are included and null means no match.
                if (includeAssignedDoors)
                {
                    return entityContext.DoorGroups.Include(l => l.AssignedDoors).Where(e => e.ExternalId == externalId)
                        .OrderByDescending(e => e.ModifiedDateTime).FirstOrDefault();
                }
                return entityContext.DoorGroups.Where(e => e.ExternalId == externalId)
                    .OrderByDescending(e => e.ModifiedDateTime).FirstOrDefault();
            }
        }

        #endregion

        #region Override Methods
        protected override DoorGroup UpdateEntity(CommonModelContext entityContext, DoorGroup entity)
        {
            // Returns the row already stored for the entity's id, tracked by this context; no
            // values from entity are copied onto it here, and null comes back if nothing matches.
            var query = entityContext.DoorGroups.Where(e => e.DoorGroupId == entity.DoorGroupId);
            return query.FirstOrDefault();
        }
        #endregion

        #region Custom Methods

        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair()
        {
            using (var entityContext = new CommonModelContext())
            {
                return GetAsKeyValuePair(entityContext);
            }
        }

        /// <summary>
        /// Applies the default filter DeleteFlag == false, so key-value lists leave out deleted
        /// groups.
        /// </summary>
        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair(CommonModelContext entityContext)
        {
            var entities = entityContext.Set<DoorGroup>();
            return GetAsKeyValuePair(entityContext,
                Filter: e => e.DeleteFlag == false);
        }

        /// <summary>
        /// Taking an Expression rather than a Func lets Entity Framework translate the filter into
        /// the database query instead of filtering in memory.
        /// </summary>
        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair(System.Linq.Expressions.Expression<Func<DoorGroup, bool>> Filter)
        {
            using (var entityContext = new CommonModelContext())
            {
                return GetAsKeyValuePair(entityContext, Filter: Filter);
            }
        }

        public IEnumerable<SimpleKeyValuePair> GetAsKeyValuePair(CommonModelContext entityContext, System.Linq.Expressions.Expression<Func<DoorGroup, bool>> Filter)
        {
            var entities = entityContext.Set<DoorGroup>();
            // Sorted by name, with Key set to the group id and Value to its name; ToList runs the
            // query before any wrapping context is disposed.
            return (from d in entities.Where(Filter).OrderBy(d => d.DoorGroupName)
                    select new SimpleKeyValuePair() {Key = d.DoorGroupId, Value = d.DoorGroupName}).ToList();
        }

        #endregion

		/// <summary>
		/// GetAssignedDoorIds
		/// </summary>
		/// <returns>IEnumerable<int></returns>
		/// <param name="doorGroupId">Door Group Id.</param>

		public IEnumerable<int> GetAssignedDoorIds(int doorGroupId)
		{
			using (var entityContext = new CommonModelContext())
			{
				return GetAssignedDoorIds(entityContext, doorGroupId);
			}
		}

		/// <summary>
		/// GetAssignedDoorIds
		/// </summary>
		/// <returns>IEnumerable<int></returns>
		/// <param name="entityContext">Entity Context.</param>
		/// <param name="doorGroupId">Door Group Id.</param>
		public IEnumerable<int> GetAssignedDoorIds(CommonModelContext entityContext, int doorGroupId)
		{
			// Projecting to the AssignedDoors collection yields null when no group has this id,
			// which the check below turns into an empty list; the group's DeleteFlag is not
			// checked.
			var assignedDoors = entityContext.DoorGroups.Include(l => l.AssignedDoors).Where(e => e.DoorGroupId == doorGroupId).Select(e => e.AssignedDoors).AsNoTracking().FirstOrDefault();
			if (assignedDoors != null)
			{
				// Copies the ids into a list so the result does not depend on the context.
				return assignedDoors.Select(x => x.DoorId).ToList();
			}
			else
			{
				return new List<int>();
			}

		}

		/// <summary>
		/// GetAssignedDoors
		/// </summary>
		/// <returns>IEnumerable<Door></returns>
		/// <param name="doorGroupId">Door Group Id.</param>
		public IEnumerable<Door> GetAssignedDoors(int doorGroupId)
		{
			using (var entityContext = new CommonModelContext())
			{
				return GetAssignedDoors(entityContext, doorGroupId);
			}
		}

		/// <summary>
		/// GetAssignedDoors
		/// </summary>
		/// <returns>IEnumerable<Door></returns>
		/// <param name="entityContext">Entity Context.</param>
		/// <param name="doorGroupId">Door Group Id.</param>
		public IEnumerable<Door> GetAssignedDoors(CommonModelContext entityContext, int doorGroupId)
		{
			// Same lookup as GetAssignedDoorIds but returns the Door objects, untracked because of
			// AsNoTracking.
			var assignedDoors = entityContext.DoorGroups.Include(l => l.AssignedDoors).Where(e => e.DoorGroupId == doorGroupId).Select(e => e.AssignedDoors).AsNoTracking().FirstOrDefault();
			if (assignedDoors != null)
			{
				return assignedDoors.ToList();
			}
			else
			{
				return new List<Door>();
			}

		}

		/// <summary>
		/// AddDoorToDoorGroup
		/// </summary>
		/// <returns>The updated door group, or null if the door was not found.</returns>
		/// <param name="doorGroupId">Door Group Id.</param>	
		/// <param name="doorId">Door Id.</param>	
		public DoorGroup AddDoorToDoorGroup(int doorGroupId, int doorId)
		{
			using (var entityContext = new CommonModelContext())
			{
				return AddDoorToDoorGroup(entityContext, doorGroupId, doorId);
			}
		}

		/// <summary>
		/// AddDoorToDoorGroup
		/// </summary>
		/// <returns>The updated door group, or null if the door was not found.</returns>
		/// <param name="entityContext">Entity Context.</param>
		/// <param name="doorGroupId">Door Group Id.</param>	
		/// <param name="doorId">Door Id.</param>	
		public DoorGroup AddDoorToDoorGroup(CommonModelContext entityContext, int doorGroupId, int doorId)
		{
			// The door is looked up first; a missing door returns null and nothing is saved.
			var door = entityContext.Doors.Where(d => d.DoorId == doorId).FirstOrDefault();
			if (door != null)
			{
				// A group with this id is required, as its AssignedDoors is used without a null
				// check.
				var existingEntity = entityContext.DoorGroups.Include(l => l.AssignedDoors).Where(dg => dg.DoorGroupId == doorGroupId).FirstOrDefault();
				existingEntity.AssignedDoors.Add(door);
				// Saves at once, so the new link is written even when the caller passed its own
				// context.
				entityContext.SaveChanges();
				return existingEntity;
			}

			return null;
		}

		/// <summary>
		/// RemoveDoorFromDoorGroup
		/// </summary>
		/// <returns>The updated door group, or null if the door was not found.</returns>
		/// <param name="doorGroupId">Door Group Id.</param>	
		/// <param name="doorId">Door Id.</param>	
		public DoorGroup RemoveDoorFromDoorGroup(int doorGroupId, int doorId)
		{
			using (var entityContext = new CommonModelContext())
			{
				return RemoveDoorFromDoorGroup(entityContext, doorGroupId, doorId);
			}
		}

		/// <summary>
		/// RemoveDoorFromDoorGroup
		/// </summary>
		/// <returns>The updated door group, or null if the door was not found.</returns>
		/// <param name="entityContext">Entity Context.</param>
		/// <param name="doorGroupId">Door Group Id.</param>	
		/// <param name="doorId">Door Id.</param>	
		public DoorGroup RemoveDoorFromDoorGroup(CommonModelContext entityContext, int doorGroupId, int doorId)
		{
			var door = entityContext.Doors.Where(d => d.DoorId == doorId).FirstOrDefault();
			if (door != null)
			{
				// Door and group come from the same context, so Entity Framework resolves the door
				// to the same object held in AssignedDoors and the reference-based Remove below
				// can find it.
				var existingEntity = entityContext.DoorGroups.Include(l => l.AssignedDoors).Where(dg => dg.DoorGroupId == doorGroupId).FirstOrDefault();
				// If the door is not in the group, Remove returns false, SaveChanges has nothing
				// to write, and the unchanged group is still returned.
				existingEntity.AssignedDoors.Remove(door);
				entityContext.SaveChanges();
				return existingEntity;
			}

			return null;
		}

    }
}

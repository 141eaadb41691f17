/*
 * Manages the per-door update cache rows that hold lock update info, a version, a hash and the
 * force-update and increment flags. Through the removable base repository, rows whose door carries
 * DeleteFlag count as removed, and the ordinary reads exclude them. Bulk routines load the
 * targeted rows, change flags or versions in memory and persist everything with one SaveChanges.
 * Each method without a context parameter opens and disposes its own CommonModelContext, and any
 * data it returns is materialized with ToList or FirstOrDefault before disposal.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
namespace Sytaro.Repositories
{
    /// <summary>
    /// Repository for handling all database actions for door update info cache.
    /// </summary>
    [Export(typeof(IDoorUpdateInfoCacheRepository))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class DoorUpdateInfoCacheRepository : RemovableDataRepositoryEventBase<DoorUpdateInfoCache, CommonModelContext>, IDoorUpdateInfoCacheRepository
    {
        /// <summary>
        /// Exposes the raw set with no DeleteFlag filter, leaving filtering and execution to the
        /// caller, who must enumerate before the context is disposed.
        /// </summary>
        public IQueryable<DoorUpdateInfoCache> GetIQueryable(CommonModelContext entityContext)
        {
            return entityContext.Set<DoorUpdateInfoCache>();
        }

        protected override DoorUpdateInfoCache AddEntity(CommonModelContext entityContext, DoorUpdateInfoCache entity)
        {
            return entityContext.DoorUpdateInfoCaches.Add(entity);
        }

        protected override IEnumerable<DoorUpdateInfoCache> GetEntities(CommonModelContext entityContext)
        {
            // Eager-loads Door here, unlike GetEntitiesAsync, which filters on the door but does
            // not load it into the results.
            return entityContext.DoorUpdateInfoCaches.Include(duic => duic.Door).Where(e => e.Door.DeleteFlag == false);
        }

        protected override async System.Threading.Tasks.Task<IEnumerable<DoorUpdateInfoCache>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.DoorUpdateInfoCaches.Where(e => e.Door.DeleteFlag == false).ToListAsync();
        }

        protected override DoorUpdateInfoCache GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.DoorUpdateInfoCaches.Where(e => e.DoorUpdateInfoCacheId == id).Where(e => e.Door.DeleteFlag == false).FirstOrDefault();
        }

        protected override IEnumerable<DoorUpdateInfoCache> GetRemovedEntities(CommonModelContext entityContext)
        {
            // Defines the removed set for the base class: caches whose door is flagged deleted,
            // the complement of GetEntities.
            return entityContext.DoorUpdateInfoCaches.Where(e => e.Door.DeleteFlag == true);
        }

        protected override DoorUpdateInfoCache UpdateEntity(CommonModelContext entityContext, DoorUpdateInfoCache entity)
        {
            var query = entityContext.DoorUpdateInfoCaches.Where(e => e.DoorUpdateInfoCacheId == entity.DoorUpdateInfoCacheId);
            return query.FirstOrDefault();
        }

        public void SetForceUpdateAllDoors()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                SetForceUpdateAllDoors(entityContext);
            }
        }

        /// <summary>
        /// Sets ForceUpdate on every cache row, deleted doors included, after loading the whole
        /// table into memory.
        /// </summary>
        public void SetForceUpdateAllDoors(CommonModelContext entityContext)
        {
            var data = entityContext.DoorUpdateInfoCaches.Select(e => e).ToList();
            data.ForEach(x => x.ForceUpdate = true);
            entityContext.SaveChanges();
        }

        public void SetForceUpdateAllOnlineDoors()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                SetForceUpdateAllOnlineDoors(entityContext);
            }
        }

        /// <summary>
        /// Restricted to online doors regardless of DeleteFlag. Besides setting ForceUpdate, it
        /// zeroes LockUpdateInfoVersion, which also feeds the LockBundleVersion comparison in
        /// GetFullDoorUpdateInfoCache.
        /// </summary>
        public void SetForceUpdateAllOnlineDoors(CommonModelContext entityContext)
        {
            var data = entityContext.DoorUpdateInfoCaches.Where(e => e.Door.DoorType == Sytaro.Core.Enums.DoorType.Online).ToList();
            data.ForEach(x => x.ForceUpdate = true);
            data.ForEach(x => x.LockUpdateInfoVersion = 0);

            entityContext.SaveChanges();
        }

        public void ForceReset(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                ForceReset(entityContext, doorId);
            }
        }

        /// <summary>
        /// The doorId is matched against DoorUpdateInfoCacheId. A found row loses its stored info,
        /// hash and version and is flagged ForceUpdate; when none matches, SaveChanges still runs
        /// but has nothing to write.
        /// </summary>
        private void ForceReset(CommonModelContext entityContext, int doorId)
        {
            DoorUpdateInfoCache entity = entityContext.DoorUpdateInfoCaches.Where(e => e.DoorUpdateInfoCacheId == doorId).FirstOrDefault();

            if (entity != null)
            {
                entity.LockUpdateInfoVersion = 0;
                entity.LockUpdateInfoHash = "";
                entity.ForceUpdate = true;
                entity.LockUpdateInfo = null;
            }

            entityContext.SaveChanges();
        }

        public System.Collections.Generic.IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCaches()
        {
            IEnumerable<DoorUpdateInfoCache> result = null;

            using (CommonModelContext entityContext = new CommonModelContext())
            {
                result = GetOfflineDoorCaches(entityContext);
            }

            return result;
        }
        /// <summary>
        /// Loads the caches of offline, non-deleted doors together with Door and
        /// DoorExtendedProperties. ToList runs the query while the context is open, so the public
        /// overload can return the results after disposing it.
        /// </summary>
        public System.Collections.Generic.IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCaches(CommonModelContext entityContext)
        {
            var result = entityContext.DoorUpdateInfoCaches
                .Include(d => d.Door)
                .Include(d => d.Door.DoorExtendedProperties)
                .Where(d => d.Door.DoorType == Sytaro.Core.Enums.DoorType.Offline && d.Door.DeleteFlag == false);
            return result.ToList();
        }

        public System.Collections.Generic.IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCachesWithUpdates()
        {
            IEnumerable<DoorUpdateInfoCache> result = null;

            using (CommonModelContext entityContext = new CommonModelContext())
            {
                result = GetOfflineDoorCachesWithUpdates(entityContext);
            }

            return result;
        }

        /// <summary>
        /// Narrows the GetOfflineDoorCaches set to rows whose door has no extended properties or
        /// whose LockBundleVersion does not exceed the cached LockUpdateInfoVersion. For example,
        /// bundle 3 with cached version 5 is kept, while bundle 6 with version 5 is dropped.
        /// </summary>
        public System.Collections.Generic.IEnumerable<DoorUpdateInfoCache> GetOfflineDoorCachesWithUpdates(CommonModelContext entityContext)
        {
            var result = entityContext.DoorUpdateInfoCaches
                .Include(d => d.Door)
                .Include(d => d.Door.DoorExtendedProperties)
                .Where(d => d.Door.DoorType == Sytaro.Core.Enums.DoorType.Offline
                    && d.Door.DeleteFlag == false
                    && (d.Door.DoorExtendedProperties == null || d.Door.DoorExtendedProperties.LockBundleVersion <= d.LockUpdateInfoVersion));

            return result.ToList();
        }

        /// <summary>
        /// Applies the same version condition by cache id, without the DoorType or DeleteFlag
        /// filters. It returns null both for an unknown id and when the bundle version exceeds the
        /// cached one.
        /// </summary>
        public DoorUpdateInfoCache GetFullDoorUpdateInfoCache(int doorId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                var result = entityContext.DoorUpdateInfoCaches
                            .Include(d => d.Door)
                            .Include(d => d.Door.DoorExtendedProperties)
                            .Where(d => d.DoorUpdateInfoCacheId == doorId && (d.Door.DoorExtendedProperties == null || d.Door.DoorExtendedProperties.LockBundleVersion <= d.LockUpdateInfoVersion));

                return result.FirstOrDefault();
            }
        }

        public void SetIncrementVersionNextCache()
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                SetIncrementVersionNextCache(entityContext);
            }
        }

        /// <summary>
        /// Loads only rows whose flag is still false, so rows already set are neither fetched nor
        /// rewritten.
        /// </summary>
        public void SetIncrementVersionNextCache(CommonModelContext entityContext)
        {
            var data = entityContext.DoorUpdateInfoCaches.Where(x => x.IncrementVersionNextCache == false).ToList();
            data.ForEach(c => c.IncrementVersionNextCache = true);

            entityContext.SaveChanges();
        }

        public bool CheckIfChangesSince(System.DateTime changesSinceTime)
        {
            var changed = false;

            using (CommonModelContext entityContext = new CommonModelContext())
            {
                changed = CheckIfChangesSince(entityContext, changesSinceTime);
            }

            return changed;
        }

        /// <summary>
        /// Counts rows cached strictly after the given time; a row cached exactly at that time does
        /// not count, and the count is done by the query without loading rows.
        /// </summary>
        public bool CheckIfChangesSince(CommonModelContext entityContext, System.DateTime changesSinceTime)
        {
            var data = entityContext.DoorUpdateInfoCaches.Where(x => x.CachedDateTime.CompareTo(changesSinceTime) == 1);
            int cnt = data.Count();

            return (cnt > 0);
        }

        public void SetIncrementVersionNextCacheForDoors(IEnumerable<int> doorIds)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                List<int> doorIdList = doorIds.ToList();
                // The id sequence is materialized once, so it is enumerated a single time; an
                // empty list skips both the query and SaveChanges.
                if (doorIdList.Any())
                {
                    // Ids are matched against DoorUpdateInfoCacheId, and only rows not yet flagged
                    // are loaded, so duplicate or unknown ids change nothing extra.
                    var data = entityContext.DoorUpdateInfoCaches.Where(x => doorIdList.Contains(x.DoorUpdateInfoCacheId) && x.IncrementVersionNextCache == false).ToList();
                    data.ForEach(c => c.IncrementVersionNextCache = true);

                    entityContext.SaveChanges();
                }
            }
        }
    }
}

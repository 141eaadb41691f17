/*
 * Keeps door keys as numbered versions per door and key type: adding a key gives it the next
 * version, updates are refused, and older versions are deleted by version number. Every lookup
 * filters on door id and key type, either on a context the caller passes in or on a fresh one that
 * the public overload creates and disposes.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    [Export(typeof(IDoorKeyRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DoorKeyRepository : Core.Data.DataRepositoryEventBase<DoorKey, CommonModelContext>, IDoorKeyRepository
    {
        protected override DoorKey AddEntity(CommonModelContext entityContext, DoorKey entity)
        {
            DoorKey lastKey = GetLastKey(entityContext, entity.DoorId, entity.DoorKeyType);
            // With no earlier key the version becomes -1 + 1 = 0; with existing versions 0, 1 and
            // 2 the new key gets 3.
            int version = lastKey != null ? lastKey.Version : -1;
            entity.Version = version + 1;
            return entityContext.DoorKeys.Add(entity);
        }

        /// <summary>
        /// Returns the key with the highest Version among those matching the door and type, or null
        /// when none match.
        /// </summary>
        public DoorKey GetLastKey(CommonModelContext entityContext, int doorId,DoorKeyType type)
        {
            IEnumerable<DoorKey> keys = GetIQueryableByDoorIdAndType(entityContext, doorId,type).AsEnumerable();
            DoorKey lastKey = keys.FirstOrDefault();
            // A single match is already the result from FirstOrDefault; otherwise the fold keeps
            // the larger Version of each pair, so versions 0, 2, 1 yield the 2, and on a tie the
            // later key wins.
            if (keys.Count() > 1)
            {
                lastKey = keys.Aggregate((k1, k2) => k1.Version > k2.Version ? k1 : k2);
            }
            return lastKey;
        }

        public DoorKey GetLastKey(int doorId, DoorKeyType type)
        {
            using (var entityContext = new CommonModelContext())
            {
                return GetLastKey(entityContext, doorId,type);
            }
        }

        protected IEnumerable<DoorKey> GetEntities(CommonModelContext entityContext, int doorId, DoorKeyType type)
        {
            // ToList runs the query at once, so the public overload can hand back results after
            // disposing its context.
            return GetIQueryableByDoorIdAndType(entityContext, doorId,type).ToList();
        }

        public IEnumerable<DoorKey> GetEntities(int doorId, DoorKeyType type)
        {
            using (var entityContext = new CommonModelContext())
            {
                return GetEntities(entityContext, doorId, type);
            }
        }

        public void DeleteDoorKeysBeforeVersion(int doorId, DoorKeyType doorKeyType,int version)
        {
            using (var entityContext = new CommonModelContext())
            {
                // Keys at or above the given version survive; passing 3 removes versions 0, 1 and
                // 2 for this door and type.
                List<DoorKey> keysToDelete = GetIQueryableByDoorIdAndType(entityContext, doorId, doorKeyType).Where(k => k.Version < version).ToList();
                foreach (DoorKey k in keysToDelete)
                {
                    Delete(k);
                }
            }
        }

        public IQueryable<DoorKey> GetIQueryable(CommonModelContext entityContext)
        {
            return entityContext.Set<DoorKey>();
        }
 
        public IQueryable<DoorKey> GetIQueryableByDoorIdAndType(CommonModelContext entityContext,int doorId,DoorKeyType type)
        {
            return GetIQueryable(entityContext).Where(k => k.DoorId == doorId && k.DoorKeyType == type);
        }

        protected override DoorKey UpdateEntity(CommonModelContext entityContext, DoorKey entity)
        {
            // A change is made by adding a new key instead, which AddEntity numbers with the next
            // version.
            throw new NotImplementedException("Keys can not be changed, just replaced by a new iteration.");
        }

        protected override IEnumerable<DoorKey> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.DoorKeys.ToList();
        }

        protected override Task<IEnumerable<DoorKey>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return Task.Run(() => GetEntities(entityContext));
        }

        protected override DoorKey GetEntity(CommonModelContext entityContext, int id)
        {
            // Matches on DoorKeyId rather than DoorId, returning null when no key has that id.
            return entityContext.DoorKeys.Where(dk => dk.DoorKeyId == id).FirstOrDefault();
        }
    }
}

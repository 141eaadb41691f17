/*
 * Reads and writes the camera record attached to a door, using DoorId as the lookup key: both
 * GetDoorViCameras and the overridden GetEntity return the first record for a door, or null if it
 * has none.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Sytaro.Repositories
{
    [Export(typeof(IDoorViCamerasRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DoorViCamerasRepository : Core.Data.DataRepositoryEventBase<DoorViCameras, CommonModelContext>, IDoorViCamerasRepository
    {
        public DoorViCameras GetDoorViCameras(int doorId)
        {
            using (var modelContext = new CommonModelContext())
            {
                return modelContext.DoorViCameras.Where(e => e.DoorId == doorId).FirstOrDefault();
            }
        }

        protected override DoorViCameras AddEntity(CommonModelContext entityContext, DoorViCameras entity)
        {
            return entityContext.DoorViCameras.Add(entity);
        }

        protected override IEnumerable<DoorViCameras> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.DoorViCameras.ToList();
        }

        protected override Task<IEnumerable<DoorViCameras>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // Runs the synchronous query on a thread-pool thread with the caller's context, so
            // that context must stay undisposed until the task finishes.
            return Task.Run(() => GetEntities(entityContext));
        }

        protected override DoorViCameras GetEntity(CommonModelContext entityContext, int id)
        {
            // The id passed here is treated as a door id, not as the record's own key.
            return entityContext.DoorViCameras.Where(dvc => dvc.DoorId == id).FirstOrDefault();
        }

        protected override DoorViCameras UpdateEntity(CommonModelContext entityContext, DoorViCameras entity)
        {
            // Returns the stored record for the same door as entity, or null when that door has no
            // record.
            IQueryable<DoorViCameras> query = entityContext.DoorViCameras.Where(e => e.DoorId == entity.DoorId);
            return query.FirstOrDefault();
        }
    }
}

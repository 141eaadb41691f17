/*
 * Gives controller records read and write access through Entity Framework, with the base
 * repository calling the overridden AddEntity, GetEntities, GetEntity and UpdateEntity hooks
 * against a context it supplies. The lookups by ComCode and ControllerGuid and the door-unassign
 * routine each open their own CommonModelContext, do their work inside it and dispose it before
 * returning. Overloads that take a context let a caller share one unit of work.
 */
using System;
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
    /// Repository for handling all database actions for controllers.
    /// </summary>
    [Export(typeof(IControllerRepository))]
    [PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class ControllerRepository : DataRepositoryBase<Controller, CommonModelContext>, IControllerRepository
    {
        protected override Controller AddEntity(CommonModelContext entityContext, Controller entity)
        {
            return entityContext.Controllers.Add(entity);
        }

        /// <summary>
        /// Returns the query unexecuted; it runs only when enumerated, so that must happen before
        /// the supplying context is disposed.
        /// </summary>
        protected override IEnumerable<Controller> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.Controllers.Select(e => e);
        }

        protected override async System.Threading.Tasks.Task<IEnumerable<Controller>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            // ToListAsync runs the query at once, so the result no longer depends on the context
            // staying open.
            return await entityContext.Controllers.Select(e => e).ToListAsync();
        }

        protected override Controller GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.Controllers.Where(e => e.ControllerId == id).FirstOrDefault();
        }

        /// <summary>
        /// Ignores the incoming values and returns the tracked stored row with the same
        /// ControllerId, or null when none exists.
        /// </summary>
        protected override Controller UpdateEntity(CommonModelContext entityContext, Controller entity)
        {
            var query = entityContext.Controllers.Where(e => e.ControllerId == entity.ControllerId);
            return query.FirstOrDefault();
        }

        protected Controller GetEntityByComCode(CommonModelContext entityContext, string comCode)
        {
            var query = entityContext.Controllers.Where(e => e.ComCode == comCode);
            return query.FirstOrDefault();
        }

        /// <summary>
        /// FirstOrDefault runs inside the using block, so the controller is loaded before the
        /// context is disposed; the result is null when no row matches.
        /// </summary>
        public Controller GetByComCode(string comCode)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetEntityByComCode(entityContext, comCode);
            }
        }

        protected Controller GetEntityByControllerGuid(CommonModelContext entityContext, Guid controllerGuid)
        {
            var query = entityContext.Controllers.Where(x => x.ControllerGuid == controllerGuid);
            return query.FirstOrDefault();
        }

        public Controller GetByControllerGuid(Guid controllerGuid)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                return GetEntityByControllerGuid(entityContext, controllerGuid);
            }
        }

        public void ClearAllAssignedDoors(int controllerId)
        {
            using (CommonModelContext entityContext = new CommonModelContext())
            {
                ClearAllAssignedDoors(entityContext, controllerId);
            }
        }

        /// <summary>
        /// Nulls ControllerId on every tracked door pointing at this controller, then persists them
        /// all in one SaveChanges; with no matching doors nothing is written.
        /// </summary>
        public void ClearAllAssignedDoors(CommonModelContext entityContext, int controllerId)
        {
            var query = entityContext.Doors.Where(e => e.ControllerId == controllerId);

            foreach (Door door in query)
            {
                door.ControllerId = null;
            }

            entityContext.SaveChanges();
        }
    }
}

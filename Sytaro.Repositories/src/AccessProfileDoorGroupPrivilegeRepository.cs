/*
 * Provides the Entity Framework reads and insert for AccessProfileDoorGroupPrivilege rows as
 * overrides that DataRepositoryEventBase calls with a CommonModelContext. Each override works only
 * on the AccessProfileDoorGroupPrivileges set of the context it is handed and neither creates nor
 * disposes that context.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Repositories.Interfaces;
using Sytaro.Data.Contexts;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.Data.Entity;
using System.Linq;
using System.ComponentModel.Composition;

namespace Sytaro.Repositories
{
    /// <summary>
    /// MEF shares one instance per container, and the class holds no fields, so concurrent callers
    /// share no state here.
    /// </summary>
    [Export(typeof(IAccessProfileDoorGroupPrivilegeRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AccessProfileDoorGroupPrivilegeRepository : DataRepositoryEventBase<AccessProfileDoorGroupPrivilege, CommonModelContext>, IAccessProfileDoorGroupPrivilegeRepository
    {
        #region protected Methods
        protected override AccessProfileDoorGroupPrivilege AddEntity(
            CommonModelContext entityContext, AccessProfileDoorGroupPrivilege entity)
        {
            return entityContext.AccessProfileDoorGroupPrivileges.Add(entity);

        }

        protected override IEnumerable<AccessProfileDoorGroupPrivilege> GetEntities(
            CommonModelContext entityContext)
        {
            // The identity projection returns a deferred query, so it runs only when enumerated
            // and the context must still be open at that point.
            return entityContext.AccessProfileDoorGroupPrivileges.Select(e => e);
        }

        protected async override Task<IEnumerable<AccessProfileDoorGroupPrivilege>> GetEntitiesAsync(
            CommonModelContext entityContext)
        {
            // Unlike GetEntities, the list is built before returning, so the rows are read while
            // the context is in use.
            return await entityContext.AccessProfileDoorGroupPrivileges
                .Select(e => e)
                .ToListAsync();
        }

        protected override AccessProfileDoorGroupPrivilege GetEntity(
            CommonModelContext entityContext, int id)
        {
            // Eager-loads DoorGroup and TimeSchedule onto the returned privilege, and returns null
            // when no row has this id.
            return entityContext.AccessProfileDoorGroupPrivileges
                .Include(x => x.DoorGroup)
                .Include(x => x.TimeSchedule)
                .Where(e => e.AccessProfileDoorGroupPrivilegeId == id)
                .FirstOrDefault();
        }

        protected override AccessProfileDoorGroupPrivilege UpdateEntity(
            CommonModelContext entityContext, AccessProfileDoorGroupPrivilege entity)
        {
            // Finds the stored row whose key equals the incoming entity's EntityId and returns it,
            // or null; the incoming values are not applied here.
            var entities = entityContext.AccessProfileDoorGroupPrivileges.Where(
                e => e.AccessProfileDoorGroupPrivilegeId == entity.EntityId);

            return entities.FirstOrDefault<AccessProfileDoorGroupPrivilege>();
        }

        #endregion protected Methods
    }
}

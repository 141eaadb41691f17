/*
 * Stores and reads access-profile door privileges for the shared repository base, which supplies a
 * CommonModelContext to each of these overrides. A fetch by id also loads the linked Door and
 * TimeSchedule, but list reads do not. The explicit interface members at the end only forward to
 * the inherited operations.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Repositories
{
    [Export(typeof(IAccessProfileDoorPrivilegeRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AccessProfileDoorPrivilegeRepository : DataRepositoryEventBase<AccessProfileDoorPrivilege, CommonModelContext>, IAccessProfileDoorPrivilegeRepository
    {
        protected override AccessProfileDoorPrivilege AddEntity(CommonModelContext entityContext, AccessProfileDoorPrivilege entity)
        {
            return entityContext.AccessProfileDoorPrivileges.Add(entity);
        }

        /// <summary>
        /// Returns an unexecuted query. It runs only when enumerated, which has to happen while
        /// entityContext is still open.
        /// </summary>
        protected override IEnumerable<AccessProfileDoorPrivilege> GetEntities(CommonModelContext entityContext)
        {
            return from e in entityContext.AccessProfileDoorPrivileges
                   select e;
        }
        protected override async Task<IEnumerable<AccessProfileDoorPrivilege>> GetEntitiesAsync(
            CommonModelContext entityContext)
        {
            return await (from e in entityContext.AccessProfileDoorPrivileges
                          select e).ToListAsync();
        }


        /// <summary>
        /// The two Include calls load Door and TimeSchedule in the same query, so both are filled
        /// in on the returned row. With no matching id the result is null.
        /// </summary>
        protected override AccessProfileDoorPrivilege GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.AccessProfileDoorPrivileges
                .Include(x => x.Door)
                .Include(x => x.TimeSchedule)
                .Where(e => e.AccessProfileDoorPrivilegeId == id).FirstOrDefault();
        }

        /// <summary>
        /// Finds the stored row whose key matches entity and returns it, or null if there is none.
        /// No values from entity are copied here.
        /// </summary>
        protected override AccessProfileDoorPrivilege UpdateEntity(CommonModelContext entityContext, AccessProfileDoorPrivilege entity)
        {
            return entityContext.AccessProfileDoorPrivileges.Where(e => e.AccessProfileDoorPrivilegeId == entity.AccessProfileDoorPrivilegeId)
                                                                  .FirstOrDefault();
        }


        #region IDataRepository<Entities.AccessProfileDoorPrivilege> Members

        /// <summary>
        /// The base prefix calls the inherited method, so these explicit members cannot recurse
        /// into themselves.
        /// </summary>
        AccessProfileDoorPrivilege IDataRepository<AccessProfileDoorPrivilege>.Add(AccessProfileDoorPrivilege entity)
            => base.Add(entity);

        void IDataRepository<AccessProfileDoorPrivilege>.Delete(AccessProfileDoorPrivilege entity)
            => base.Delete(entity);

        void IDataRepository<AccessProfileDoorPrivilege>.Delete(int id)
             => base.Delete(id);

        AccessProfileDoorPrivilege IDataRepository<AccessProfileDoorPrivilege>.Update(AccessProfileDoorPrivilege entity)
            => base.Update(entity);


        #endregion
    }
}

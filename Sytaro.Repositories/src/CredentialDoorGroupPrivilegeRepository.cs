/*
 * Stores and reads credential door group privileges in the CredentialDoorGroupPrivileges set for
 * the shared repository base, which supplies a CommonModelContext to each override. Rows are
 * matched by CredentialDoorGroupPrivilegeId, and no Include calls are made. Calls made through
 * ICredentialDoorGroupPrivilegeRepository reach the inherited Add, Delete and Update through the
 * forwarding members at the end.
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
    /// <summary>
    /// MEF creates one shared instance per container. The class has no fields, so that instance
    /// carries nothing from one call to the next.
    /// </summary>
    [Export(typeof(ICredentialDoorGroupPrivilegeRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CredentialDoorGroupPrivilegeRepository : DataRepositoryEventBase<CredentialDoorGroupPrivilege, CommonModelContext>, ICredentialDoorGroupPrivilegeRepository
    {
        protected override CredentialDoorGroupPrivilege AddEntity(CommonModelContext entityContext, CredentialDoorGroupPrivilege entity)
        {
            return entityContext.CredentialDoorGroupPrivileges.Add(entity);
        }

        protected override IEnumerable<CredentialDoorGroupPrivilege> GetEntities(CommonModelContext entityContext)
        {
            return from e in entityContext.CredentialDoorGroupPrivileges
                   select e;
        }
        /// <summary>
        /// ToListAsync runs the query before returning, so the list can outlive the context, unlike
        /// the deferred query from GetEntities.
        /// </summary>
        protected override async Task<IEnumerable<CredentialDoorGroupPrivilege>> GetEntitiesAsync(
            CommonModelContext entityContext)
        {
            return await (from e in entityContext.CredentialDoorGroupPrivileges
                          select e).ToListAsync();
        }


        /// <summary>
        /// FirstOrDefault gives null when no row has this id.
        /// </summary>
        protected override CredentialDoorGroupPrivilege GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.CredentialDoorGroupPrivileges.Where(e => e.CredentialDoorGroupPrivilegeId == id).FirstOrDefault(); ;
        }

        /// <summary>
        /// Reads the row currently stored under entity's key rather than attaching entity itself.
        /// </summary>
        protected override CredentialDoorGroupPrivilege UpdateEntity(CommonModelContext entityContext, CredentialDoorGroupPrivilege entity)
        {
            return entityContext.CredentialDoorGroupPrivileges.Where(e => e.CredentialDoorGroupPrivilegeId == entity.CredentialDoorGroupPrivilegeId)
                                                              .FirstOrDefault();
        }


        #region IDataRepository<Entities.CredentialDoorGroupPrivilege> Members

        CredentialDoorGroupPrivilege IDataRepository<CredentialDoorGroupPrivilege>.Add(CredentialDoorGroupPrivilege entity)
            => base.Add(entity);

        void IDataRepository<CredentialDoorGroupPrivilege>.Delete(CredentialDoorGroupPrivilege entity)
            => base.Delete(entity);

        void IDataRepository<CredentialDoorGroupPrivilege>.Delete(int id)
             => base.Delete(id);

        CredentialDoorGroupPrivilege IDataRepository<CredentialDoorGroupPrivilege>.Update(CredentialDoorGroupPrivilege entity)
            => base.Update(entity);


        #endregion
    }
}

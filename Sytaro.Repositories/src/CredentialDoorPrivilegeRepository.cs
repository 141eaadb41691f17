/*
 * Gives the shared repository base its CredentialDoorPrivileges-specific steps: adding to the set,
 * listing it, and finding one row by CredentialDoorPrivilegeId. It has the same shape as the other
 * privilege repositories, with no eager loading on single reads. Interface calls for Add, Delete
 * and Update go straight to the base class.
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
    [Export(typeof(ICredentialDoorPrivilegeRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CredentialDoorPrivilegeRepository : DataRepositoryEventBase<CredentialDoorPrivilege, CommonModelContext>, ICredentialDoorPrivilegeRepository
    {
        /// <summary>
        /// Add only registers the entity with the context. Writing it to the database is left to
        /// whoever saves the context.
        /// </summary>
        protected override CredentialDoorPrivilege AddEntity(CommonModelContext entityContext, CredentialDoorPrivilege entity)
        {
            return entityContext.CredentialDoorPrivileges.Add(entity);
        }

        /// <summary>
        /// The query is deferred and tied to entityContext, so it must be enumerated before that
        /// context is disposed.
        /// </summary>
        protected override IEnumerable<CredentialDoorPrivilege> GetEntities(CommonModelContext entityContext)
        {
            return from e in entityContext.CredentialDoorPrivileges
                   select e;
        }
        protected override async Task<IEnumerable<CredentialDoorPrivilege>> GetEntitiesAsync(
            CommonModelContext entityContext)
        {
            return await (from e in entityContext.CredentialDoorPrivileges
                          select e).ToListAsync();
        }


        protected override CredentialDoorPrivilege GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.CredentialDoorPrivileges.Where(e => e.CredentialDoorPrivilegeId == id).FirstOrDefault(); ;
        }

        /// <summary>
        /// Returns the row already stored under the same CredentialDoorPrivilegeId, or null when
        /// there is none.
        /// </summary>
        protected override CredentialDoorPrivilege UpdateEntity(CommonModelContext entityContext, CredentialDoorPrivilege entity)
        {
            return entityContext.CredentialDoorPrivileges.Where(e => e.CredentialDoorPrivilegeId == entity.CredentialDoorPrivilegeId)
                                                         .FirstOrDefault();
        }


        #region IDataRepository<Entities.CredentialDoorPrivilege> Members

        CredentialDoorPrivilege IDataRepository<CredentialDoorPrivilege>.Add(CredentialDoorPrivilege entity)
            => base.Add(entity);

        void IDataRepository<CredentialDoorPrivilege>.Delete(CredentialDoorPrivilege entity)
            => base.Delete(entity);

        /// <summary>
        /// Delete by id forwards to the base overload that takes an int key.
        /// </summary>
        void IDataRepository<CredentialDoorPrivilege>.Delete(int id)
             => base.Delete(id);

        CredentialDoorPrivilege IDataRepository<CredentialDoorPrivilege>.Update(CredentialDoorPrivilege entity)
            => base.Update(entity);


        #endregion
    }
}

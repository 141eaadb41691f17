/*
 * Reads the mobile credential status table and lets the base repository update it, but not add to
 * it. Both the update lookup and GetMobileCredentialStatus take the first row in the table, so the
 * code works with a single status row. Each public read opens and disposes its own context.
 */
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Communication.Logging;
using Sytaro.Core.Data;
using Sytaro.Core.Contracts;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System;

namespace Sytaro.Repositories
{
    [Export(typeof(IMobileCredentialStatusRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MobileCredentialStatusRepository : DataRepositoryBase<MobileCredentialStatus, CommonModelContext>,
        IMobileCredentialStatusRepository
    {
        protected override MobileCredentialStatus AddEntity(CommonModelContext entityContext, MobileCredentialStatus entity)
        {
            // Status rows cannot be created through this repository, so every add call fails with
            // this exception.
            throw new NotImplementedException("Cannot add Mobile Credential Status, only update");
        }

        protected override MobileCredentialStatus UpdateEntity(CommonModelContext entityContext, MobileCredentialStatus entity)
        {
            // The first stored row is returned, whatever key the passed entity carries.
            var entityQuery = from e in entityContext.MobileCredentialStatus select e;

            return entityQuery.FirstOrDefault();
        }

        protected override IEnumerable<MobileCredentialStatus> GetEntities(CommonModelContext entityContext)
        {
            return from e in entityContext.MobileCredentialStatus select e;
        }

        protected override async Task<IEnumerable<MobileCredentialStatus>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await (from e in entityContext.MobileCredentialStatus select e).ToListAsync();
        }

        protected override MobileCredentialStatus GetEntity(CommonModelContext entityContext, int id)
        {
            // Unlike the update lookup, this one matches a row by its EntityId.
            return (from e in entityContext.MobileCredentialStatus where e.EntityId == id select e).FirstOrDefault();
        }

        // returns the first entity in datasource
        public MobileCredentialStatus GetMobileCredentialStatus()
        {
            using (var ec = new CommonModelContext())
            {
                var entityQuery = from e in ec.MobileCredentialStatus select e;

                // An empty table yields null.
                return entityQuery.FirstOrDefault();
            }
        }
    }
}

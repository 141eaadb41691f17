/*
 * Provides data access for License rows through the generic repository base, which hands each hook
 * a CommonModelContext. The hooks supply the query for all licenses, a single license by
 * LicenseId, and the add and update steps.
 */
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Sytaro.Repositories.Repositories
{
    using System.Threading.Tasks;
    [Export(typeof(ILicenseRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class LicenseRepository : DataRepositoryBase<License, CommonModelContext>, ILicenseRepository
    {
        protected override License AddEntity(CommonModelContext entityContext, License entity)
        {
            // Only attaches the license to the context's set; nothing is written to the database
            // here.
            return entityContext.Licenses.Add(entity);
        }
        protected override IEnumerable<License> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.Licenses.Select(e => e);
        }

        protected override async Task<IEnumerable<License>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.Licenses.Select(e => e).ToListAsync();
        }

        protected override License GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.Licenses.Where(e => e.LicenseId == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns the tracked stored license with the same LicenseId, or null when none exists;
        /// values from the passed entity are not copied onto it here.
        /// </summary>
        protected override License UpdateEntity(CommonModelContext entityContext, License entity)
        {
            var query = entityContext.Licenses.Where(e => e.LicenseId == entity.LicenseId);
            var result = query.FirstOrDefault();

            return result;
        }


    }
}

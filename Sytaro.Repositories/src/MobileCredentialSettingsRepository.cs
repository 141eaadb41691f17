/*
 * Treats the MobileCredentialSettings table as one settings record that can be read and updated
 * but not added. Updates and GetMobileCredentialSettings both take the first row without looking
 * at any key, while GetEntity still selects by EntityId.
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
    [Export(typeof(IMobileCredentialSettingsRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MobileCredentialSettingsRepository : Core.Data.DataRepositoryBase<MobileCredentialSettings, CommonModelContext>, IMobileCredentialSettingsRepository

    {
        /// <summary>
        /// Adding always throws, so a settings row has to exist already for updates and reads to
        /// find anything.
        /// </summary>
        protected override MobileCredentialSettings AddEntity(CommonModelContext entityContext, MobileCredentialSettings entity)
        {
            throw new System.NotImplementedException("Cannot add Mobile Credential Settings, only update");
        }

        /// <summary>
        /// Ignores entity's key and returns the first stored row, or null when the table is empty.
        /// </summary>
        protected override MobileCredentialSettings UpdateEntity(CommonModelContext entityContext, MobileCredentialSettings entity)
        {

            var query = from e in entityContext.MobileCredentialSettings select e;
            return query.FirstOrDefault();

        }

        protected override IEnumerable<MobileCredentialSettings> GetEntities(CommonModelContext entityContext)
        {
            return from e in entityContext.MobileCredentialSettings
                   select e;
        }

        protected override async Task<IEnumerable<MobileCredentialSettings>> GetEntitiesAsync(
            CommonModelContext entityContext)
        {
            return await (from e in entityContext.MobileCredentialSettings
                          select e).ToListAsync();
        }

        protected override MobileCredentialSettings GetEntity(CommonModelContext entityContext, int id)
        {
            // Unlike UpdateEntity, this read selects by key, matching EntityId against id.
            return entityContext.MobileCredentialSettings.Where(e => e.EntityId == id).FirstOrDefault(); ;
        }


        /// <summary>
        /// Opens and disposes its own context. With no rows it returns null, so callers need a null
        /// check.
        /// </summary>
        public MobileCredentialSettings GetMobileCredentialSettings()
        {
            using (var entityContext = new CommonModelContext())
            {
                var query = from e in entityContext.MobileCredentialSettings
                            select e;

                return query.FirstOrDefault();
            }
        }
    }
}

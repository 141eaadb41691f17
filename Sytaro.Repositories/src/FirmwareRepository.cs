/*
 * Stores and reads firmware files through the repository base, keyed by ControllerFirmwareId, and
 * adds a lookup by raw version string. Unlike the privilege repositories it derives from
 * DataRepositoryBase and has no explicit interface members. GetByRawVersion opens its own context,
 * so it runs without the base class supplying one.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Repositories
{
    [Export(typeof(IFirmwareRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FirmwareRepository : DataRepositoryBase<FirmwareFile, CommonModelContext>, IFirmwareRepository
    {
        protected override FirmwareFile AddEntity(CommonModelContext entityContext, FirmwareFile entity)
        {
            
            return entityContext.FirmwareFiles.Add(entity);
        }

        protected override IEnumerable<FirmwareFile> GetEntities(CommonModelContext entityContext)
        {
            return from e in entityContext.FirmwareFiles
                   select e;
        }
        protected override async Task<IEnumerable<FirmwareFile>> GetEntitiesAsync(
            CommonModelContext entityContext)
        {
            return await (from e in entityContext.FirmwareFiles
                          select e).ToListAsync();
        }


        protected override FirmwareFile GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.FirmwareFiles.Where(e => e.ControllerFirmwareId == id).FirstOrDefault(); ;
        }

        protected override FirmwareFile UpdateEntity(CommonModelContext entityContext, FirmwareFile entity)
        {
            return entityContext.FirmwareFiles
                              .Where(e => e.ControllerFirmwareId == entity.ControllerFirmwareId).FirstOrDefault();
        }
        /// <summary>
        /// Compares the whole string against RawVersion. If several files share a raw version,
        /// FirstOrDefault returns whichever row the database yields first, and it returns null when
        /// none match.
        /// </summary>
        protected FirmwareFile GetEntityByRawVersion(CommonModelContext entityContext, string rawVersion)
        {
            return entityContext.FirmwareFiles
                             .Where(e => e.RawVersion == rawVersion).FirstOrDefault();
        }

        /// <summary>
        /// The argument is matched against RawVersion. The context is disposed on return, so the
        /// returned file is no longer tracked by it.
        /// </summary>
        public FirmwareFile GetByRawVersion(string comCode)
        {
            using (var entityContext = new CommonModelContext())
            {
                return GetEntityByRawVersion(entityContext,comCode);
            }
        }
    }
}

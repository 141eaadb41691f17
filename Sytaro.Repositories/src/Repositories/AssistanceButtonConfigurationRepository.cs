using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using Sytaro.Business.Entities;
using Sytaro.Core.Data;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;

namespace Sytaro.Repositories.Repositories
{
    [Export(typeof(IAssistanceButtonConfigurationRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AssistanceButtonConfigurationRepository : RemovableDataRepositoryEventBase<AssistanceButtonConfiguration, CommonModelContext>,
        IAssistanceButtonConfigurationRepository
    {
        protected override AssistanceButtonConfiguration AddEntity(CommonModelContext entityContext, AssistanceButtonConfiguration entity)
        {
            return entityContext.AssistanceButtonConfigurations.Add(entity);
        }

        protected override IEnumerable<AssistanceButtonConfiguration> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.AssistanceButtonConfigurations.Where(e => e.DeleteFlag == false).OrderBy(e => e.ButtonLabel);
        }

        protected override IEnumerable<AssistanceButtonConfiguration> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.AssistanceButtonConfigurations.Where(e => e.DeleteFlag == true);
        }

        protected override async Task<IEnumerable<AssistanceButtonConfiguration>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.AssistanceButtonConfigurations.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        protected override AssistanceButtonConfiguration GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.AssistanceButtonConfigurations.Where(e => e.AssistanceButtonConfigurationId == id).FirstOrDefault();
        }

        protected override AssistanceButtonConfiguration UpdateEntity(CommonModelContext entityContext, AssistanceButtonConfiguration entity)
        {
            return entityContext.AssistanceButtonConfigurations
                .Where(e => e.AssistanceButtonConfigurationId == entity.AssistanceButtonConfigurationId).FirstOrDefault();
        }
    }
}

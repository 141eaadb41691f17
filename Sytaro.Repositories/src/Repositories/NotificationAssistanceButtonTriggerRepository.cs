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
    [Export(typeof(INotificationAssistanceButtonTriggerRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NotificationAssistanceButtonTriggerRepository : DataRepositoryEventBase<NotificationAssistanceButtonTrigger, CommonModelContext>,
        INotificationAssistanceButtonTriggerRepository
    {
        protected override NotificationAssistanceButtonTrigger AddEntity(CommonModelContext entityContext, NotificationAssistanceButtonTrigger entity)
        {
            return entityContext.NotificationAssistanceButtonTriggers.Add(entity);
        }

        protected override IEnumerable<NotificationAssistanceButtonTrigger> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.NotificationAssistanceButtonTriggers;
        }

        protected override async Task<IEnumerable<NotificationAssistanceButtonTrigger>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.NotificationAssistanceButtonTriggers.ToListAsync();
        }

        protected override NotificationAssistanceButtonTrigger GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.NotificationAssistanceButtonTriggers.Where(e => e.NotificationAssistanceButtonTriggerId == id).FirstOrDefault();
        }

        protected override NotificationAssistanceButtonTrigger UpdateEntity(CommonModelContext entityContext, NotificationAssistanceButtonTrigger entity)
        {
            return entityContext.NotificationAssistanceButtonTriggers
                .Where(e => e.NotificationAssistanceButtonTriggerId == entity.NotificationAssistanceButtonTriggerId).FirstOrDefault();
        }

        public IEnumerable<NotificationAssistanceButtonTrigger> GetTriggersByNotificationId(int notificationId)
        {
            using (var entityContext = new CommonModelContext())
            {
                var triggers = entityContext.NotificationAssistanceButtonTriggers.Include(e => e.AssistanceButtonConfiguration)
                    .Where(e => e.NotificationId == notificationId).AsNoTracking().ToList();
                foreach (var trigger in triggers)
                {
                    trigger.ButtonLabel = trigger.AssistanceButtonConfiguration?.ButtonLabel;
                }
                return triggers;
            }
        }

        public IEnumerable<NotificationAssistanceButtonTrigger> GetTriggersByConfigurationId(int assistanceButtonConfigurationId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.NotificationAssistanceButtonTriggers
                    .Where(e => e.AssistanceButtonConfigurationId == assistanceButtonConfigurationId).ToList();
            }
        }
    }
}

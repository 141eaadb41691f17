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
    [Export(typeof(IAssistanceActionNotificationRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AssistanceActionNotificationRepository : DataRepositoryEventBase<AssistanceActionNotification, CommonModelContext>,
        IAssistanceActionNotificationRepository
    {
        protected override AssistanceActionNotification AddEntity(CommonModelContext entityContext, AssistanceActionNotification entity)
        {
            return entityContext.AssistanceActionNotifications.Add(entity);
        }

        protected override IEnumerable<AssistanceActionNotification> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.AssistanceActionNotifications;
        }

        protected override async Task<IEnumerable<AssistanceActionNotification>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.AssistanceActionNotifications.ToListAsync();
        }

        protected override AssistanceActionNotification GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.AssistanceActionNotifications.Where(e => e.AssistanceActionNotificationId == id).FirstOrDefault();
        }

        protected override AssistanceActionNotification UpdateEntity(CommonModelContext entityContext, AssistanceActionNotification entity)
        {
            return entityContext.AssistanceActionNotifications
                .Where(e => e.AssistanceActionNotificationId == entity.AssistanceActionNotificationId).FirstOrDefault();
        }

        public IEnumerable<AssistanceActionNotification> GetByUserGroupId(int userGroupId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.AssistanceActionNotifications.Where(e => e.UserGroupId == userGroupId)
                    .OrderByDescending(e => e.ActionDateTime).ToList();
            }
        }

        public IEnumerable<AssistanceActionNotification> GetPending()
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.AssistanceActionNotifications.Where(e => e.NotificationSent == false)
                    .OrderBy(e => e.ActionDateTime).ToList();
            }
        }

        public AssistanceActionNotification GetByActionId(string actionId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.AssistanceActionNotifications.Where(e => e.ActionId == actionId).FirstOrDefault();
            }
        }
    }
}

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
    [Export(typeof(IUserGroupAssistanceButtonRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class UserGroupAssistanceButtonRepository : RemovableDataRepositoryEventBase<UserGroupAssistanceButton, CommonModelContext>,
        IUserGroupAssistanceButtonRepository
    {
        protected override UserGroupAssistanceButton AddEntity(CommonModelContext entityContext, UserGroupAssistanceButton entity)
        {
            return entityContext.UserGroupAssistanceButtons.Add(entity);
        }

        protected override IEnumerable<UserGroupAssistanceButton> GetEntities(CommonModelContext entityContext)
        {
            return entityContext.UserGroupAssistanceButtons.Where(e => e.DeleteFlag == false);
        }

        protected override IEnumerable<UserGroupAssistanceButton> GetRemovedEntities(CommonModelContext entityContext)
        {
            return entityContext.UserGroupAssistanceButtons.Where(e => e.DeleteFlag == true);
        }

        protected override async Task<IEnumerable<UserGroupAssistanceButton>> GetEntitiesAsync(CommonModelContext entityContext)
        {
            return await entityContext.UserGroupAssistanceButtons.Where(e => e.DeleteFlag == false).ToListAsync();
        }

        protected override UserGroupAssistanceButton GetEntity(CommonModelContext entityContext, int id)
        {
            return entityContext.UserGroupAssistanceButtons.Where(e => e.UserGroupAssistanceButtonId == id).FirstOrDefault();
        }

        protected override UserGroupAssistanceButton UpdateEntity(CommonModelContext entityContext, UserGroupAssistanceButton entity)
        {
            return entityContext.UserGroupAssistanceButtons
                .Where(e => e.UserGroupAssistanceButtonId == entity.UserGroupAssistanceButtonId).FirstOrDefault();
        }

        public IEnumerable<UserGroupAssistanceButton> GetByUserGroupId(int userGroupId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroupAssistanceButtons
                    .Where(e => e.UserGroupId == userGroupId && e.DeleteFlag == false)
                    .OrderBy(e => e.Priority).ToList();
            }
        }

        public IEnumerable<UserGroupAssistanceButton> GetByConfigurationId(int assistanceButtonConfigurationId)
        {
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroupAssistanceButtons
                    .Where(e => e.AssistanceButtonConfigurationId == assistanceButtonConfigurationId && e.DeleteFlag == false)
                    .OrderBy(e => e.Priority).ToList();
            }
        }

        public IEnumerable<int> GetEnabledConfigurationIds(IEnumerable<int> userGroupIds)
        {
            var ids = userGroupIds.ToList();
            using (var entityContext = new CommonModelContext())
            {
                return entityContext.UserGroupAssistanceButtons
                    .Where(e => ids.Contains(e.UserGroupId) && e.IsEnabled && e.DeleteFlag == false
                        && e.AssistanceButtonConfiguration.IsActive && e.AssistanceButtonConfiguration.DeleteFlag == false)
                    .OrderBy(e => e.Priority)
                    .Select(e => e.AssistanceButtonConfigurationId)
                    .ToList()
                    .Distinct()
                    .ToList();
            }
        }
    }
}

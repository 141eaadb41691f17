using System.Collections.Generic;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Repositories.Interfaces
{
    /// <summary>
    /// The assistance buttons given to user groups.
    /// </summary>
    public interface IUserGroupAssistanceButtonRepository : IRemovableDataRepository<UserGroupAssistanceButton>
    {
        /// <summary>
        /// The group's buttons that are not removed, in their order (Priority).
        /// </summary>
        IEnumerable<UserGroupAssistanceButton> GetByUserGroupId(int userGroupId);

        IEnumerable<UserGroupAssistanceButton> GetByConfigurationId(int assistanceButtonConfigurationId);

        /// <summary>
        /// The ids of the active buttons enabled for any of the groups, in their order (Priority),
        /// each once.
        /// </summary>
        IEnumerable<int> GetEnabledConfigurationIds(IEnumerable<int> userGroupIds);
    }
}

using System.Collections.Generic;
using System.Threading.Tasks;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;

namespace Sytaro.LandeLin.Providers
{
    /// <summary>
    /// Assistance button configurations and their assignments to user groups.
    /// </summary>
    public interface IAssistanceButtonProvider : IDynamicDataProvider<AssistanceButtonConfiguration>
    {
        Task<GenericSaveEventArgs> SaveButtonConfigurationAsync(AssistanceButtonConfiguration configuration);
        IEnumerable<AssistanceButtonConfiguration> GetButtonConfigurations();
        AssistanceButtonConfiguration GetButtonConfiguration(int configurationId);
        void RemoveButtonConfiguration(int configurationId);
        Task<IEnumerable<UserGroupAssistanceButton>> GetUserGroupButtonsByConfigurationIdAsync(int assistanceButtonConfigurationId);
        Task<GenericSaveEventArgs> SaveUserGroupButtonAsync(UserGroupAssistanceButton userGroupButton);
        void RemoveUserGroupButton(int userGroupButtonId);
    }
}

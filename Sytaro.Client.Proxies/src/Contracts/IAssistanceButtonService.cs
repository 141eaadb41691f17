using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;

namespace Sytaro.Client.Contracts
{
    [ServiceContract]
    public interface IAssistanceButtonService : IServiceContract
    {
        [OperationContract]
        IEnumerable<AssistanceButtonConfiguration> GetAssistanceButtonConfigurations();

        [OperationContract]
        AssistanceButtonConfiguration UpdateAssistanceButtonConfiguration(AssistanceButtonConfiguration configuration);

        [OperationContract]
        void RemoveAssistanceButtonConfiguration(int configurationId);

        [OperationContract]
        IEnumerable<UserGroupAssistanceButton> GetUserGroupAssistanceButtons(int userGroupId);

        [OperationContract]
        IEnumerable<UserGroupAssistanceButton> GetUserGroupAssistanceButtonsByConfigurationId(int assistanceButtonConfigurationId);

        [OperationContract]
        UserGroupAssistanceButton UpdateUserGroupAssistanceButton(UserGroupAssistanceButton userGroupAssistanceButton);

        [OperationContract]
        void RemoveUserGroupAssistanceButton(int userGroupAssistanceButtonId);

        [OperationContract]
        IEnumerable<int> GetAssistanceButtonConfigurationIdsForUser(int userId);

        [OperationContract]
        IEnumerable<int> GetAssistanceButtonConfigurationIdsForUserGroup(int userGroupId);

        [OperationContract]
        bool IsButtonEnabledForUserGroup(int userGroupId, int assistanceButtonConfigurationId);

        [OperationContract]
        IEnumerable<AssistanceActionNotification> GetAssistanceActionNotifications(int userGroupId);

        [OperationContract]
        AssistanceActionNotification CreateAssistanceActionNotification(AssistanceActionNotification notification);

        [OperationContract]
        IEnumerable<AssistanceActionNotification> GetPendingNotifications();

        [OperationContract]
        void MarkNotificationAsSent(int notificationId);

        [OperationContract]
        AssistanceActionNotification GetAssistanceActionNotificationByActionId(string actionId);

        [OperationContract]
        AssistanceActionNotification GetAssistanceActionNotificationById(int assistanceActionNotificationId);

        [OperationContract]
        AssistanceActionNotification GetAssistanceActionNotificationByNotificationEventId(int notificationEventId);
    }
}

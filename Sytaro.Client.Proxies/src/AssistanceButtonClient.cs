/*
 * Implements IAssistanceButtonService by delegating each method to Channel from
 * OperatorUserClientBase, passing arguments and results through untouched. The methods fall into
 * three regions: button configurations, links between user groups and configurations, and action
 * notifications. This class holds no state and enforces no order of calls, so any workflow that
 * spans the regions rests with the caller.
 */
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Contracts;
using Sytaro.Core.ServiceModel;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Security.Identity;
using System.ServiceModel.Channels;

namespace Sytaro.Client.Proxies
{
    public class AssistanceButtonClient : OperatorUserClientBase<IAssistanceButtonService>, IAssistanceButtonService
    {
        public AssistanceButtonClient(Binding binding, EndpointAddress address, Sytaro.Core.ServiceModel.ISecurityTokenProvider securityTokenProvider)
            : base(binding, address, securityTokenProvider)
        {
        }

        #region AssistanceButtonConfiguration methods
        public IEnumerable<AssistanceButtonConfiguration> GetAssistanceButtonConfigurations()
        {
            return Channel.GetAssistanceButtonConfigurations();
        }

        public AssistanceButtonConfiguration UpdateAssistanceButtonConfiguration(AssistanceButtonConfiguration configuration)
        {
            return Channel.UpdateAssistanceButtonConfiguration(configuration);
        }

        public void RemoveAssistanceButtonConfiguration(int configurationId)
        {
            Channel.RemoveAssistanceButtonConfiguration(configurationId);
        }
        #endregion

        #region UserGroupAssistanceButton methods
        public IEnumerable<UserGroupAssistanceButton> GetUserGroupAssistanceButtons(int userGroupId)
        {
            return Channel.GetUserGroupAssistanceButtons(userGroupId);
        }

        /// <summary>
        /// Looks up links by configuration id, which is the reverse direction from
        /// GetUserGroupAssistanceButtons, where the filter is a user group id.
        /// </summary>
        public IEnumerable<UserGroupAssistanceButton> GetUserGroupAssistanceButtonsByConfigurationId(int assistanceButtonConfigurationId)
        {
            return Channel.GetUserGroupAssistanceButtonsByConfigurationId(assistanceButtonConfigurationId);
        }

        public UserGroupAssistanceButton UpdateUserGroupAssistanceButton(UserGroupAssistanceButton userGroupAssistanceButton)
        {
            return Channel.UpdateUserGroupAssistanceButton(userGroupAssistanceButton);
        }

        public void RemoveUserGroupAssistanceButton(int userGroupAssistanceButtonId)
        {
            Channel.RemoveUserGroupAssistanceButton(userGroupAssistanceButtonId);
        }

        /// <summary>
        /// Returns only configuration ids, not AssistanceButtonConfiguration objects, so a caller
        /// that needs full objects must match the ids against GetAssistanceButtonConfigurations.
        /// </summary>
        public IEnumerable<int> GetAssistanceButtonConfigurationIdsForUser(int userId)
        {
            return Channel.GetAssistanceButtonConfigurationIdsForUser(userId);
        }

        public IEnumerable<int> GetAssistanceButtonConfigurationIdsForUserGroup(int userGroupId)
        {
            return Channel.GetAssistanceButtonConfigurationIdsForUserGroup(userGroupId);
        }

        /// <summary>
        /// Returns the boolean from Channel directly; this class does not work out the answer from
        /// GetAssistanceButtonConfigurationIdsForUserGroup.
        /// </summary>
        public bool IsButtonEnabledForUserGroup(int userGroupId, int assistanceButtonConfigurationId)
        {
            return Channel.IsButtonEnabledForUserGroup(userGroupId, assistanceButtonConfigurationId);
        }
        #endregion

        #region AssistanceActionNotification methods
        public IEnumerable<AssistanceActionNotification> GetAssistanceActionNotifications(int userGroupId)
        {
            return Channel.GetAssistanceActionNotifications(userGroupId);
        }

        /// <summary>
        /// The notification to use afterwards is the one Channel returns; this method does not
        /// change the argument.
        /// </summary>
        public AssistanceActionNotification CreateAssistanceActionNotification(AssistanceActionNotification notification)
        {
            return Channel.CreateAssistanceActionNotification(notification);
        }

        public IEnumerable<AssistanceActionNotification> GetPendingNotifications()
        {
            return Channel.GetPendingNotifications();
        }

        /// <summary>
        /// Returns nothing, so the only sign of success the caller gets is that Channel raised no
        /// exception.
        /// </summary>
        public void MarkNotificationAsSent(int notificationId)
        {
            Channel.MarkNotificationAsSent(notificationId);
        }

        /// <summary>
        /// Three lookups each fetch a single notification by a different key: the string action id
        /// here, the numeric notification id, and a notification event id. What each one returns
        /// when nothing matches is decided behind Channel.
        /// </summary>
        public AssistanceActionNotification GetAssistanceActionNotificationByActionId(string actionId)
        {
            return Channel.GetAssistanceActionNotificationByActionId(actionId);
        }
        
        public AssistanceActionNotification GetAssistanceActionNotificationById(int assistanceActionNotificationId)
        {
            return Channel.GetAssistanceActionNotificationById(assistanceActionNotificationId);
        }

        public AssistanceActionNotification GetAssistanceActionNotificationByNotificationEventId(int notificationEventId)
        {
            return Channel.GetAssistanceActionNotificationByNotificationEventId(notificationEventId);
        }

        #endregion
    }
}

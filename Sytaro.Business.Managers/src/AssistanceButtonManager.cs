using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Assistance buttons of the mobile credential app: the buttons, the user groups given them,
    /// and the presses (assistance action notifications). A press fires the notifications that
    /// have a trigger for its button (INotificationService, trigger source ASSISTANCE_BUTTON).
    /// The client shows assistance buttons in the credentials module; reading them takes the
    /// credentials read right, changing them the credentials update right (which the credential
    /// card module grants).
    /// </summary>
    [Export(typeof(IAssistanceButtonService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class AssistanceButtonManager : ManagerBase, IAssistanceButtonService
    {
        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        [Import] private Lazy<INotificationService> _notificationService;

        public AssistanceButtonManager()
        {
        }

        public AssistanceButtonManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory, IDataRepositoryFactory dataRepositoryFactory)
        {
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
        }

        #region Buttons

        /// <summary>
        /// The buttons not removed, by label.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<AssistanceButtonConfiguration> GetAssistanceButtonConfigurations()
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IAssistanceButtonConfigurationRepository>().Get().ToList());
        }

        /// <summary>
        /// Adds the button when its id is 0, else saves it.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public AssistanceButtonConfiguration UpdateAssistanceButtonConfiguration(AssistanceButtonConfiguration configuration)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IAssistanceButtonConfigurationRepository>();
                return configuration.AssistanceButtonConfigurationId == 0 ? repository.Add(configuration) : repository.Update(configuration);
            });
        }

        /// <summary>
        /// Marks the button removed, and with it the user groups' assignments of it.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void RemoveAssistanceButtonConfiguration(int configurationId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IAssistanceButtonConfigurationRepository>();
                if (repository.Get(configurationId) == null)
                {
                    return;
                }

                var userGroupButtons = _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>();
                var assignmentIds = userGroupButtons.GetByConfigurationId(configurationId).Select(x => x.UserGroupAssistanceButtonId).ToList();
                if (assignmentIds.Count > 0)
                {
                    userGroupButtons.RemoveMany(assignmentIds);
                }
                repository.Remove(configurationId);
            });
        }

        #endregion

        #region User group buttons

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<UserGroupAssistanceButton> GetUserGroupAssistanceButtons(int userGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>().GetByUserGroupId(userGroupId).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<UserGroupAssistanceButton> GetUserGroupAssistanceButtonsByConfigurationId(int assistanceButtonConfigurationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>().GetByConfigurationId(assistanceButtonConfigurationId).ToList());
        }

        /// <summary>
        /// Adds the group's button when its id is 0, else saves it.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public UserGroupAssistanceButton UpdateUserGroupAssistanceButton(UserGroupAssistanceButton userGroupAssistanceButton)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>();
                userGroupAssistanceButton.UserGroup = null;
                userGroupAssistanceButton.AssistanceButtonConfiguration = null;
                return userGroupAssistanceButton.UserGroupAssistanceButtonId == 0
                    ? repository.Add(userGroupAssistanceButton)
                    : repository.Update(userGroupAssistanceButton);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void RemoveUserGroupAssistanceButton(int userGroupAssistanceButtonId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>();
                if (repository.Get(userGroupAssistanceButtonId) != null)
                {
                    repository.Remove(userGroupAssistanceButtonId);
                }
            });
        }

        /// <summary>
        /// The active buttons enabled for any of the user's groups, in their order.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<int> GetAssistanceButtonConfigurationIdsForUser(int userId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var userGroupIds = _removableDataRepositoryFactory.GetRepository<IUserGroupRepository>().GetUserGroupsOfUser(userId)
                    .Select(x => x.UserGroupId).ToList();
                return _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>().GetEnabledConfigurationIds(userGroupIds).ToList();
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<int> GetAssistanceButtonConfigurationIdsForUserGroup(int userGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>().GetEnabledConfigurationIds(new[] { userGroupId }).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public bool IsButtonEnabledForUserGroup(int userGroupId, int assistanceButtonConfigurationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IUserGroupAssistanceButtonRepository>()
                    .GetEnabledConfigurationIds(new[] { userGroupId }).Contains(assistanceButtonConfigurationId));
        }

        #endregion

        #region Presses

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<AssistanceActionNotification> GetAssistanceActionNotifications(int userGroupId)
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>().GetByUserGroupId(userGroupId).ToList());
        }

        /// <summary>
        /// Records a press (named by a new ActionId when it has none, at the current time when it
        /// has no time), not yet sent, and fires the notifications of its button.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public AssistanceActionNotification CreateAssistanceActionNotification(AssistanceActionNotification notification)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                if (string.IsNullOrWhiteSpace(notification.ActionId))
                {
                    notification.ActionId = Guid.NewGuid().ToString();
                }
                if (notification.ActionDateTime == default(DateTime))
                {
                    notification.ActionDateTime = DateTime.UtcNow;
                }
                notification.NotificationSent = false;

                var saved = _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>().Add(notification);
                _notificationService.Value.GenerateNotificationEvent(TriggerSource.ASSISTANCE_BUTTON, saved.ActionId, saved.ActionDateTime);
                return saved;
            });
        }

        /// <summary>
        /// The presses whose notification has not gone out, the oldest first.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public IEnumerable<AssistanceActionNotification> GetPendingNotifications()
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>().GetPending().ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "update")]
        public void MarkNotificationAsSent(int notificationId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>();
                var notification = repository.Get(notificationId);
                if (notification == null)
                {
                    throw new InvalidOperationException($"An assistance action notification with an ID of {notificationId} was not found");
                }
                notification.NotificationSent = true;
                repository.Update(notification);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public AssistanceActionNotification GetAssistanceActionNotificationByActionId(string actionId)
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>().GetByActionId(actionId));
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public AssistanceActionNotification GetAssistanceActionNotificationById(int assistanceActionNotificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>().Get(assistanceActionNotificationId));
        }

        /// <summary>
        /// The press that generated the notification event (its TriggerSourceData is the press's
        /// ActionId); null for an event that no press generated.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "credentials", Operation = "read")]
        public AssistanceActionNotification GetAssistanceActionNotificationByNotificationEventId(int notificationEventId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var notificationEvent = _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().Get(notificationEventId);
                if (notificationEvent == null || notificationEvent.TriggerSource != TriggerSource.ASSISTANCE_BUTTON)
                {
                    return null;
                }
                return _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>().GetByActionId(notificationEvent.TriggerSourceData);
            });
        }

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data.Entity;
using System.Linq;
using System.Security.Permissions;
using System.ServiceModel;
using LinqKit.Core;
using Sytaro.Business.Contracts.ServiceContracts;
using Sytaro.Business.Entities;
using Sytaro.Business.Managers.Util;
using Sytaro.Communication.Logging;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.Data.Contexts;
using Sytaro.Repositories.Interfaces;
using Sytaro.Security;

namespace Sytaro.Business.Managers
{
    /// <summary>
    /// Notifications: the triggers with their recipients, delivery schedules, doors and door
    /// groups, device actions, controller aux input and assistance button triggers, and the
    /// notification events they generate. An event is generated for each notification (not
    /// paused) of the event's trigger source, with the e-mail addresses of its recipients, and
    /// waits as PENDING to be sent. The client shows notifications in the operators module.
    /// </summary>
    [Export(typeof(INotificationService))]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple,
        ReleaseServiceInstanceOnTransactionComplete = false, IncludeExceptionDetailInFaults = false)]
    public class NotificationManager : ManagerBase, INotificationService
    {
        [Import] private IRemovableDataRepositoryFactory _removableDataRepositoryFactory;
        [Import] private IDataRepositoryFactory _dataRepositoryFactory;
        [Import] private IOrganizationService _organizationManager;

        public NotificationManager()
        {
        }

        public NotificationManager(IRemovableDataRepositoryFactory removableDataRepositoryFactory, IDataRepositoryFactory dataRepositoryFactory)
        {
            _removableDataRepositoryFactory = removableDataRepositoryFactory;
            _dataRepositoryFactory = dataRepositoryFactory;
        }

        #region Notifications

        /// <summary>
        /// The notifications not removed, with their trigger schedule, device actions and aux
        /// input triggers.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationTrigger> GetAllNotifications()
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationRepository>().GetAllNotifications().ToList());
        }

        /// <summary>
        /// Adds the notification when its id is 0, else saves it; its device actions, triggers and
        /// events are changed on their own. A new one without an organisation goes to the master
        /// organisation.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public NotificationTrigger UpdateNotification(NotificationTrigger notification)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<INotificationRepository>();
                notification.NotificationEvents = null;
                notification.DeviceActions = null;
                notification.ControllerAuxInputTriggers = null;
                notification.TriggerSchedule = null;
                notification.DeliverySchedule = null;

                if (notification.NotificationId == 0)
                {
                    if (notification.OrganizationGuid == Guid.Empty)
                    {
                        var master = _organizationManager.GetMasterOrganization();
                        notification.OrganizationGuid = master.OrganizationGuid;
                        notification.OrganizationId = master.OrganizationId;
                    }
                    ClaimPermission.CheckAccess("operators", "create", notification.OrganizationGuid);
                    return repository.Add(notification);
                }

                ClaimPermission.CheckAccess("operators", "update", notification.OrganizationGuid);
                return repository.Update(notification);
            });
        }

        /// <summary>
        /// Marks the notification removed; its events stay.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "delete")]
        public void RemoveNotification(int notificationId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<INotificationRepository>();
                var notification = repository.Get(notificationId);
                if (notification == null)
                {
                    return;
                }

                ClaimPermission.CheckAccess("operators", "delete", notification.OrganizationGuid);
                repository.Remove(notificationId);
            });
        }

        #endregion

        #region Recipients and delivery schedules

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<Recipient> GetRecipients(int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IRecipientRepository>().GetRecipients(notificationId).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public Recipient AddRecipient(Recipient recipient)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                recipient.Notification = null;
                recipient.User = null;
                recipient.DeliverySchedule = null;
                return _removableDataRepositoryFactory.GetRepository<IRecipientRepository>().Add(recipient);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public void RemoveRecipient(int recipientId)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IRecipientRepository>();
                if (repository.Get(recipientId) != null)
                {
                    repository.Remove(recipientId);
                }
            });
        }

        /// <summary>
        /// Adds the delivery schedule when its id is 0, else saves it.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public DeliverySchedule UpdateDeliverySchedule(DeliverySchedule deliverySchedule)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _removableDataRepositoryFactory.GetRepository<IDeliveryScheduleRepository>();
                return deliverySchedule.DeliveryScheduleId == 0 ? repository.Add(deliverySchedule) : repository.Update(deliverySchedule);
            });
        }

        /// <summary>
        /// The delivery schedules, each named as its recurrence reads.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<SimpleKeyValuePair> GetDeliverySchedulesAsKeyValuePair()
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<IDeliveryScheduleRepository>().GetDeliverySchedules()
                    .Select(x => new SimpleKeyValuePair { Key = x.DeliveryScheduleId, Value = x.EntityName })
                    .ToList());
        }

        /// <summary>
        /// The delivery schedule; null when there is none (not removed) with that id.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public DeliverySchedule GetDeliverySchedule(int deliveryScheduleId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var deliverySchedule = _removableDataRepositoryFactory.GetRepository<IDeliveryScheduleRepository>().Get(deliveryScheduleId);
                return deliverySchedule == null || deliverySchedule.DeleteFlag ? null : deliverySchedule;
            });
        }

        #endregion

        #region Doors and door groups

        /// <summary>
        /// Adds the door or door group (ItemType, ItemId) to the notification (ParentId); one that
        /// is there already is returned as it is.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public IPrivilegeItemBase SavePrivilegeBase(IPrivilegeItemBase privilege)
        {
            return ExecuteFaultHandledOperation<IPrivilegeItemBase>(() =>
            {
                switch (privilege.ItemType)
                {
                    case PrivilegeItemType.Door:
                        var doorRepository = _dataRepositoryFactory.GetRepository<INotificationDoorRepository>();
                        if (doorRepository.CheckIfDoorExists(privilege.ParentId, privilege.ItemId))
                        {
                            return doorRepository.GetNotificationDoors(privilege.ParentId).FirstOrDefault(x => x.DoorId == privilege.ItemId);
                        }
                        return doorRepository.Add(new NotificationDoor { NotificationId = privilege.ParentId, DoorId = privilege.ItemId });

                    case PrivilegeItemType.DoorGroup:
                        var doorGroupRepository = _dataRepositoryFactory.GetRepository<INotificationDoorGroupRepository>();
                        if (doorGroupRepository.CheckIfDoorGroupExists(privilege.ParentId, privilege.ItemId))
                        {
                            return doorGroupRepository.GetNotificationDoorGroups(privilege.ParentId).FirstOrDefault(x => x.DoorGroupId == privilege.ItemId);
                        }
                        return doorGroupRepository.Add(new NotificationDoorGroup { NotificationId = privilege.ParentId, DoorGroupId = privilege.ItemId });

                    default:
                        throw new InvalidOperationException($"A notification holds doors and door groups, not {privilege.ItemType}");
                }
            });
        }

        /// <summary>
        /// The notification's doors, then its door groups.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<IPrivilegeItemBase> GetDoorsDoorGroups(int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var items = new List<IPrivilegeItemBase>();
                items.AddRange(_dataRepositoryFactory.GetRepository<INotificationDoorRepository>().GetNotificationDoors(notificationId));
                items.AddRange(_dataRepositoryFactory.GetRepository<INotificationDoorGroupRepository>().GetNotificationDoorGroups(notificationId));
                return (IEnumerable<IPrivilegeItemBase>)items;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public void RemoveDoorGroupDoor(IPrivilegeItemBase privilege)
        {
            ExecuteFaultHandledOperation(() =>
            {
                switch (privilege.ItemType)
                {
                    case PrivilegeItemType.Door:
                        var doorRepository = _dataRepositoryFactory.GetRepository<INotificationDoorRepository>();
                        foreach (var door in doorRepository.GetNotificationDoors(privilege.ParentId).Where(x => x.DoorId == privilege.ItemId).ToList())
                        {
                            doorRepository.Delete(door.NotificationDoorId);
                        }
                        break;

                    case PrivilegeItemType.DoorGroup:
                        var doorGroupRepository = _dataRepositoryFactory.GetRepository<INotificationDoorGroupRepository>();
                        foreach (var doorGroup in doorGroupRepository.GetNotificationDoorGroups(privilege.ParentId).Where(x => x.DoorGroupId == privilege.ItemId).ToList())
                        {
                            doorGroupRepository.Delete(doorGroup.NotificationDoorGroupId);
                        }
                        break;
                }
            });
        }

        #endregion

        #region Notification events

        /// <summary>
        /// Generates an event for each notification (not paused) that the trigger source fires;
        /// triggerData says what fired it. For ASSISTANCE_BUTTON it is the press's ActionId, and
        /// only the notifications with a trigger for the pressed button fire.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public void GenerateNotificationEvent(TriggerSource triggerSource, string triggerData, DateTime generationTime)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var notifications = GetEventNotifications(triggerSource);
                if (triggerSource == TriggerSource.ASSISTANCE_BUTTON)
                {
                    var action = _dataRepositoryFactory.GetRepository<IAssistanceActionNotificationRepository>().GetByActionId(triggerData);
                    var notificationIds = action == null
                        ? new List<int>()
                        : _dataRepositoryFactory.GetRepository<INotificationAssistanceButtonTriggerRepository>()
                            .GetTriggersByConfigurationId(action.AssistanceButtonConfigurationId).Select(x => x.NotificationId).ToList();
                    notifications = notifications.Where(x => notificationIds.Contains(x.NotificationId)).ToList();
                }

                CreateEvents(notifications, triggerSource, triggerData, generationTime);
            });
        }

        /// <summary>
        /// A controller reported an aux input change: the AUX_INPUT notifications with a trigger
        /// for that controller and input, watching that change, generate an event.
        /// </summary>
        public void HandleControllerAuxInputEvent(Guid controllerGuid, Models.AcsController.InputEventAudit inputEventAudit)
        {
            ExecuteFaultHandledOperation(() =>
            {
                var mode = inputEventAudit.InputClosed ? InputMonitoringMode.InputClosed : InputMonitoringMode.InputOpened;
                var notificationIds = _dataRepositoryFactory.GetRepository<IControllerAuxInputTriggerRepository>().Get()
                    .Where(x => x.ControllerGuid == controllerGuid && x.ControllerAuxPort == inputEventAudit.InputId
                        && (x.InputMonitoringMode == InputMonitoringMode.Either || x.InputMonitoringMode == mode))
                    .Select(x => x.NotificationId)
                    .ToList();

                var notifications = GetEventNotifications(TriggerSource.AUX_INPUT).Where(x => notificationIds.Contains(x.NotificationId)).ToList();
                var generationTime = inputEventAudit.UnixMillis > 0
                    ? DateTimeOffset.FromUnixTimeMilliseconds((long)inputEventAudit.UnixMillis).UtcDateTime
                    : DateTime.UtcNow;
                CreateEvents(notifications, TriggerSource.AUX_INPUT, $"{controllerGuid}|{inputEventAudit.InputId}|{mode}", generationTime);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationEvent> GetNotificationEventsByNotificationId(DateTime startTime, DateTime endTime, int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().GetByNotificationId(startTime, endTime, notificationId).ToList());
        }

        /// <summary>
        /// The events changed between the two times.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationEvent> GetLatest(DateTime startTime, DateTime endTime)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().GetLatest(startTime, endTime).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationEvent> GetLatestNotificationEventsByNotificationId(int maxCount, int startIndex, int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().GetByNotificationId(maxCount, notificationId, startIndex).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationEvent> GetAllNotificationEventsByNotificationId(int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().GetByNotificationId(notificationId).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationEvent> GetLatestNotificationEvents(int maxCount, int startIndex)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().GetMaxCount(maxCount, startIndex).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public NotificationEvent GetNotificationEvent(int notificationEventId)
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().Get(notificationEventId));
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationEvent> GetAllNotificationEvents()
        {
            return ExecuteFaultHandledOperation(() =>
                _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>().GetAllGeneratedDesc().ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<int> GetNotificationEventsByIdUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
                QueryNotificationEventsUsingFilters(filterGroup, query => query.Select(x => x.NotificationEventId).ToList()));
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationEvent> GetNotificationEventsUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
        {
            return ExecuteFaultHandledOperation(() =>
                QueryNotificationEventsUsingFilters(filterGroup, query => query.ToList()));
        }

        #endregion

        #region Device actions and triggers

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public DeviceAction AddDeviceAction(DeviceAction action)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                action.Notification = null;
                return _dataRepositoryFactory.GetRepository<IDeviceActionRepository>().Add(action);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<DeviceAction> GetDeviceActionsForNotification(int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<IDeviceActionRepository>().GetByNotificationId(notificationId).ToList());
        }

        /// <summary>
        /// Deletes the device action; false when there is none with that id.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public bool RemoveDeviceAction(int deviceActionId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IDeviceActionRepository>();
                if (repository.Get(deviceActionId) == null)
                    return false;
                repository.Delete(deviceActionId);
                return true;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<ControllerAuxInputTrigger> GetControllerAuxInputTriggersForNotification(int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<IControllerAuxInputTriggerRepository>().GetTriggersByNotificationId(notificationId).ToList());
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public ControllerAuxInputTrigger AddControllerAuxInputTrigger(ControllerAuxInputTrigger item)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                item.Notification = null;
                return _dataRepositoryFactory.GetRepository<IControllerAuxInputTriggerRepository>().Add(item);
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public bool RemoveControllerAuxInputTrigger(int triggerId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<IControllerAuxInputTriggerRepository>();
                if (repository.Get(triggerId) == null)
                    return false;
                repository.Delete(triggerId);
                return true;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "read")]
        public IEnumerable<NotificationAssistanceButtonTrigger> GetNotificationAssistanceButtonTriggersForNotification(int notificationId)
        {
            return ExecuteFaultHandledOperation(() =>
                _dataRepositoryFactory.GetRepository<INotificationAssistanceButtonTriggerRepository>().GetTriggersByNotificationId(notificationId).ToList());
        }

        /// <summary>
        /// Adds the button trigger and returns it with its button's label.
        /// </summary>
        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public NotificationAssistanceButtonTrigger AddNotificationAssistanceButtonTrigger(NotificationAssistanceButtonTrigger item)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                item.Notification = null;
                item.AssistanceButtonConfiguration = null;
                var saved = _dataRepositoryFactory.GetRepository<INotificationAssistanceButtonTriggerRepository>().Add(item);
                saved.ButtonLabel = _removableDataRepositoryFactory.GetRepository<IAssistanceButtonConfigurationRepository>()
                    .Get(saved.AssistanceButtonConfigurationId)?.ButtonLabel;
                return saved;
            });
        }

        [ClaimPermission(SecurityAction.Demand, Resource = "operators", Operation = "update")]
        public bool RemoveNotificationAssistanceButtonTrigger(int triggerId)
        {
            return ExecuteFaultHandledOperation(() =>
            {
                var repository = _dataRepositoryFactory.GetRepository<INotificationAssistanceButtonTriggerRepository>();
                if (repository.Get(triggerId) == null)
                    return false;
                repository.Delete(triggerId);
                return true;
            });
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The event notifications of the trigger source that are not paused.
        /// </summary>
        private List<NotificationTrigger> GetEventNotifications(TriggerSource triggerSource)
        {
            return _removableDataRepositoryFactory.GetRepository<INotificationRepository>().GetAllNotificationsWithoutEvents()
                .Where(x => x.TriggerType == TriggerType.EVENT && x.TriggerSource == triggerSource && !x.IsPaused)
                .ToList();
        }

        private void CreateEvents(IEnumerable<NotificationTrigger> notifications, TriggerSource triggerSource, string triggerData, DateTime generationTime)
        {
            var eventRepository = _removableDataRepositoryFactory.GetRepository<INotificationEventRepository>();
            var recipientRepository = _removableDataRepositoryFactory.GetRepository<IRecipientRepository>();
            foreach (var notification in notifications)
            {
                var addresses = recipientRepository.GetRecipients(notification.NotificationId)
                    .Select(x => x.User?.Email)
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .Distinct()
                    .ToList();
                var now = DateTime.UtcNow;
                eventRepository.Add(new NotificationEvent
                {
                    NotificationId = notification.NotificationId,
                    NotificationMessage = $"{notification.Name}: {triggerSource}",
                    TriggerSource = triggerSource,
                    TriggerData = notification.TriggerData,
                    TriggerSourceData = triggerData,
                    Recipients = string.Join(";", addresses),
                    SendState = addresses.Count > 0 ? SendState.PENDING : SendState.ERROR_NO_ADDRESS,
                    GenerationDateTime = generationTime,
                    AcsDateTime = now,
                    LastModified = now,
                    TimeToLive = notification.TimeToLive
                });
                this.Log($"Notification {notification.Name} generated an event for {triggerSource}");
            }
        }

        private List<TResult> QueryNotificationEventsUsingFilters<TResult>(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup, Func<IQueryable<NotificationEvent>, List<TResult>> select)
        {
            var where = NotificationEventPropertyHelper.ParseFilter<NotificationEvent>(filterGroup);
            using (var context = new CommonModelContext())
            {
                var query = context.NotificationEvents
                    .AsExpandable()
                    .Where(x => x.DeleteFlag == false)
                    .Where(where)
                    .OrderByDescending(x => x.GenerationDateTime);
                return select(query);
            }
        }

        #endregion
    }
}

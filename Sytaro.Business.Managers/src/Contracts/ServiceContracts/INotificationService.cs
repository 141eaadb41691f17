using System;
using System.Collections.Generic;
using System.ServiceModel;
using Sytaro.Business.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;

namespace Sytaro.Business.Contracts.ServiceContracts
{
    [ServiceContract]
    [ServiceKnownType(typeof(NotificationDoor))]
    [ServiceKnownType(typeof(NotificationDoorGroup))]
    [ServiceKnownType(typeof(PrivilegeItemBase))]
    public interface INotificationService
    {
        [OperationContract]
        IEnumerable<NotificationTrigger> GetAllNotifications();

        [OperationContract]
        void RemoveNotification(int notificationId);

        [OperationContract]
        NotificationTrigger UpdateNotification(NotificationTrigger notification);

        [OperationContract]
        IEnumerable<Recipient> GetRecipients(int notificationId);

        [OperationContract]
        Recipient AddRecipient(Recipient recipient);

        [OperationContract]
        void RemoveRecipient(int recipientId);

        [OperationContract]
        DeliverySchedule UpdateDeliverySchedule(DeliverySchedule deliverySchedule);

        [OperationContract]
        IEnumerable<SimpleKeyValuePair> GetDeliverySchedulesAsKeyValuePair();

        [OperationContract]
        DeliverySchedule GetDeliverySchedule(int deliveryScheduleId);

        [OperationContract]
        void GenerateNotificationEvent(TriggerSource triggerSource, string triggerData, DateTime generationTime);

        [OperationContract]
        IPrivilegeItemBase SavePrivilegeBase(IPrivilegeItemBase privilege);

        [OperationContract]
        IEnumerable<IPrivilegeItemBase> GetDoorsDoorGroups(int notificationId);

        [OperationContract]
        void RemoveDoorGroupDoor(IPrivilegeItemBase privilege);

        [OperationContract]
        IEnumerable<NotificationEvent> GetNotificationEventsByNotificationId(DateTime startTime, DateTime endTime, int notificationId);

        [OperationContract]
        IEnumerable<NotificationEvent> GetLatest(DateTime startTime, DateTime endTime);

        [OperationContract]
        IEnumerable<NotificationEvent> GetLatestNotificationEventsByNotificationId(int maxCount, int startIndex, int notificationId);

        [OperationContract]
        IEnumerable<NotificationEvent> GetAllNotificationEventsByNotificationId(int notificationId);

        [OperationContract]
        IEnumerable<NotificationEvent> GetLatestNotificationEvents(int maxCount, int startIndex);

        [OperationContract]
        NotificationEvent GetNotificationEvent(int notificationEventId);

        [OperationContract]
        IEnumerable<NotificationEvent> GetAllNotificationEvents();

        [OperationContract]
        IEnumerable<int> GetNotificationEventsByIdUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        IEnumerable<NotificationEvent> GetNotificationEventsUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup);

        [OperationContract]
        DeviceAction AddDeviceAction(DeviceAction action);

        [OperationContract]
        IEnumerable<DeviceAction> GetDeviceActionsForNotification(int notificationId);

        [OperationContract]
        bool RemoveDeviceAction(int deviceActionId);

        [OperationContract]
        IEnumerable<ControllerAuxInputTrigger> GetControllerAuxInputTriggersForNotification(int notificationId);

        [OperationContract]
        ControllerAuxInputTrigger AddControllerAuxInputTrigger(ControllerAuxInputTrigger item);

        [OperationContract]
        bool RemoveControllerAuxInputTrigger(int triggerId);

        [OperationContract]
        IEnumerable<NotificationAssistanceButtonTrigger> GetNotificationAssistanceButtonTriggersForNotification(int notificationId);

        [OperationContract]
        NotificationAssistanceButtonTrigger AddNotificationAssistanceButtonTrigger(NotificationAssistanceButtonTrigger item);

        [OperationContract]
        bool RemoveNotificationAssistanceButtonTrigger(int triggerId);

        /// <summary>
        /// Server side only: a controller reported an aux input change.
        /// </summary>
        void HandleControllerAuxInputEvent(Guid controllerGuid, Models.AcsController.InputEventAudit inputEventAudit);
    }
}

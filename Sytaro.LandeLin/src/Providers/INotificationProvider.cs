/*
 * Declares management of NotificationTrigger items in an int-keyed cache, together with everything
 * attached to a notification by its int id. That covers recipients, delivery schedules, door and
 * door group privileges, device actions, controller aux input triggers and assistance button
 * triggers. Most attached kinds come as a list query plus add and remove, where add returns an
 * item of the same type and remove takes the item's int id. It also raises a notification event
 * from a TriggerSource, a data string and a generation time.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sytaro.LandeLin.Providers
{
    public interface INotificationProvider : IDynamicDataProvider<NotificationTrigger>
    {
        void RemoveNotification(int notificationId);

        /// <summary>
        /// Returns GenericSaveEventArgs, in blocking and Task forms, rather than the trigger that
        /// SaveNotificationPartial returns.
        /// </summary>
        GenericSaveEventArgs SaveNotification(NotificationTrigger notification);
        Task<GenericSaveEventArgs> SaveNotificationAsync(NotificationTrigger notification);
        /// <summary>
        /// Saves the notification and makes the server's recipients of it the given ones: those
        /// not given are removed and the unsaved ones (id 0) added. Returns the saved notification.
        /// </summary>
        Task<NotificationTrigger> SaveNotificationPartial(NotificationTrigger notification, IEnumerable<Recipient> recipients);
        Task<IEnumerable<Recipient>> GetRecipientsAsync(int notificationId);
        IEnumerable<Recipient> GetRecipients(int notificationId);
        Recipient AddRecipient(Recipient recipient);
        DeliverySchedule SaveDeliverySchedule(DeliverySchedule deliverySchedule);
        void RemoveRecipient(int recipientId);

        void GenerateNotificationEvent(TriggerSource triggerSource, string triggerData, System.DateTime generationTime);
        Task<IEnumerable<SimpleKeyValuePair>> GetDeliverySchedulesAsKeyValuePairAsync();
        DeliverySchedule GetDeliverySchedule(int deliveryScheduleId);

        /// <summary>
        /// Doors and door groups share the IPrivilegeItemBase type across save, list and remove, so
        /// one signature serves both.
        /// </summary>
        Task<GenericSaveEventArgs> SavePrivilegeAsync(IPrivilegeItemBase addedPrivilage);

        Task<IEnumerable<IPrivilegeItemBase>> GetDoorsDoorGroups(int notificationId);

        Task RemoveDoorGroupDoorAsync(IPrivilegeItemBase privilege);

        Task<IEnumerable<DeviceAction>> GetDeviceActionsAsync(int notificationId);
        DeviceAction AddDeviceAction(DeviceAction deviceAction);
        void RemoveDeviceAction(int deviceActionId);

        
        // Controller aux input triggers:
        Task<IEnumerable<ControllerAuxInputTrigger>> GetControllerAuxInputTriggersAsync(int notificationId);
        ControllerAuxInputTrigger AddControllerAuxInputTrigger (ControllerAuxInputTrigger item);
        /// <summary>
        /// Trigger removal returns a bool, unlike the void removals of recipients and device
        /// actions.
        /// </summary>
        bool RemoveControllerAuxInputTrigger(int triggerId);
        Task<IEnumerable<NotificationAssistanceButtonTrigger>> GetNotificationAssistanceButtonTriggersAsync(int notificationId);
        NotificationAssistanceButtonTrigger AddNotificationAssistanceButtonTrigger(NotificationAssistanceButtonTrigger item);
        bool RemoveNotificationAssistanceButtonTrigger(int triggerId);
    }
}

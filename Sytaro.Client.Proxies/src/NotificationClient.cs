/*
 * Forwards the notification operations of INotificationService to the base class's Channel. These
 * cover triggers, recipients, delivery schedules, door and door-group links, generated events,
 * device actions and trigger sources. Each method makes one channel call with its arguments
 * unchanged and returns the service's result, so paging, date ranges and filters are all applied
 * by the service. Items that belong to a notification, such as recipients, device actions and
 * trigger entries, are read back by notificationId but removed by their own id.
 */
namespace Sytaro.Client.Proxies;

using Sytaro.Core.ServiceModel;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedFilter;

using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.ServiceModel;

public class NotificationClient : OperatorUserClientBase<INotificationService>, INotificationService
{
	public NotificationClient(Binding binding, EndpointAddress address, ISecurityTokenProvider securityTokenProvider)
		: base(binding, address, securityTokenProvider)
	{
	}

    public IEnumerable<NotificationTrigger> GetAllNotifications()
	{
		return Channel.GetAllNotifications();
	}
    
    public void RemoveNotification(int notificationId)
	{
		Channel.RemoveNotification(notificationId);
	}

    /// <summary>
    /// The returned NotificationTrigger comes from the service; this method does not write it back
    /// into the argument.
    /// </summary>
    public NotificationTrigger UpdateNotification(NotificationTrigger notification)
	{
		return Channel.UpdateNotification(notification);
	}

	public IEnumerable<Recipient> GetRecipients(int notificationId)
	{
		return Channel.GetRecipients(notificationId);
	}

	/// <summary>
	/// AddRecipient returns a Recipient from the service, while RemoveRecipient below needs only
	/// that recipient's id.
	/// </summary>
	public Recipient AddRecipient(Recipient recipient)
	{
		return Channel.AddRecipient(recipient);
	}
    
    public DeliverySchedule UpdateDeliverySchedule(DeliverySchedule deliverySchedule)
	{
		return Channel.UpdateDeliverySchedule(deliverySchedule);
	}

	public void RemoveRecipient(int recipientId)
	{
		Channel.RemoveRecipient(recipientId);
	}

    /// <summary>
    /// generationTime is sent as given, with no conversion to UTC or local time here, and
    /// triggerData is forwarded as an opaque string.
    /// </summary>
    public void GenerateNotificationEvent(TriggerSource triggerSource, string triggerData, DateTime generationTime)
    {
        Channel.GenerateNotificationEvent(triggerSource, triggerData, generationTime);
    }

    public IEnumerable<SimpleKeyValuePair> GetDeliverySchedulesAsKeyValuePair()
	{
		return Channel.GetDeliverySchedulesAsKeyValuePair();
	}

	public DeliverySchedule GetDeliverySchedule(int deliveryScheduleId)
	{
		return Channel.GetDeliverySchedule(deliveryScheduleId);
	}

	/// <summary>
	/// SavePrivilegeBase, GetDoorsDoorGroups and RemoveDoorGroupDoor share IPrivilegeItemBase, so
	/// an item read back for a notification has the type the removal call takes.
	/// </summary>
	public IPrivilegeItemBase SavePrivilegeBase(IPrivilegeItemBase privilege)
	{
		return Channel.SavePrivilegeBase(privilege);
	}

	public IEnumerable<IPrivilegeItemBase> GetDoorsDoorGroups(int notificationId)
	{
		return Channel.GetDoorsDoorGroups(notificationId);
	}

	public void RemoveDoorGroupDoor(IPrivilegeItemBase privilege)
	{
		Channel.RemoveDoorGroupDoor(privilege);
	}

	/// <summary>
	/// startTime and endTime are passed unchecked, so an end earlier than the start reaches the
	/// service as given.
	/// </summary>
	public IEnumerable<NotificationEvent> GetNotificationEventsByNotificationId(DateTime startTime, DateTime endTime, int notificationId)
	{
		return Channel.GetNotificationEventsByNotificationId(startTime, endTime, notificationId);
	}

    /// <summary>
    /// Takes the same time range as the method above but no notificationId.
    /// </summary>
    public IEnumerable<NotificationEvent> GetLatest(DateTime startTime, DateTime endTime)
    {
        return Channel.GetLatest(startTime, endTime);
    }
	/// <summary>
	/// maxCount and startIndex are forwarded without checks, as in GetLatestNotificationEvents
	/// below; here notificationId follows them as the last argument.
	/// </summary>
	public IEnumerable<NotificationEvent> GetLatestNotificationEventsByNotificationId(int maxCount, int startIndex, int notificationId)
	{
		return Channel.GetLatestNotificationEventsByNotificationId(maxCount, startIndex, notificationId);
	}

	public IEnumerable<NotificationEvent> GetAllNotificationEventsByNotificationId(int notificationId)
	{
		return Channel.GetAllNotificationEventsByNotificationId(notificationId);
	}

	public IEnumerable<NotificationEvent> GetLatestNotificationEvents(int maxCount, int startIndex)
	{
		return Channel.GetLatestNotificationEvents(maxCount, startIndex);
	}

	public NotificationEvent GetNotificationEvent(int notificationEventId)
	{
		return Channel.GetNotificationEvent(notificationEventId);
	}

	public IEnumerable<NotificationEvent> GetAllNotificationEvents()
	{
		return Channel.GetAllNotificationEvents();
	}

	/// <summary>
	/// Returns only ids for filterGroup, while GetNotificationEventsUsingFilters below returns the
	/// events for the same filter type.
	/// </summary>
	public IEnumerable<int> GetNotificationEventsByIdUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
	{
		return Channel.GetNotificationEventsByIdUsingFilters(filterGroup);
	}

	public IEnumerable<NotificationEvent> GetNotificationEventsUsingFilters(AdvancedFilterGroup<NotificationEventSearchableProperties, UsingRule, string> filterGroup)
	{
		return Channel.GetNotificationEventsUsingFilters(filterGroup);
	}

    //Actions
    public DeviceAction AddDeviceAction(DeviceAction action)
    {
        // Returns the DeviceAction from the service; the matching RemoveDeviceAction takes only
        // its id.
        return Channel.AddDeviceAction(action);
    }

    public IEnumerable<DeviceAction> GetDeviceActionsForNotification(int notificationId)
    {
        return Channel.GetDeviceActionsForNotification(notificationId);
    }

    /// <summary>
    /// The bool comes from the service and is handed back unchanged, as it is for the two trigger
    /// removals below.
    /// </summary>
    public bool RemoveDeviceAction(int deviceActionId)
    {
        return Channel.RemoveDeviceAction(deviceActionId);
    }

    /// <summary>
    /// Controller aux-input triggers and assistance-button triggers follow the same get, add and
    /// remove pattern as device actions, with reads keyed by notificationId.
    /// </summary>
    public IEnumerable<ControllerAuxInputTrigger> GetControllerAuxInputTriggersForNotification(int notificationId)
    {
        return Channel.GetControllerAuxInputTriggersForNotification(notificationId);
    }

    public ControllerAuxInputTrigger AddControllerAuxInputTrigger(ControllerAuxInputTrigger item)
    {
        return Channel.AddControllerAuxInputTrigger(item);
    }

    public bool RemoveControllerAuxInputTrigger(int triggerId)
    {
        return Channel.RemoveControllerAuxInputTrigger(triggerId);
    }

    public IEnumerable<NotificationAssistanceButtonTrigger> GetNotificationAssistanceButtonTriggersForNotification(int notificationId)
    {
        return Channel.GetNotificationAssistanceButtonTriggersForNotification(notificationId);
    }

    public NotificationAssistanceButtonTrigger AddNotificationAssistanceButtonTrigger(NotificationAssistanceButtonTrigger item)
    {
        return Channel.AddNotificationAssistanceButtonTrigger(item);
    }

    public bool RemoveNotificationAssistanceButtonTrigger(int triggerId)
    {
        return Channel.RemoveNotificationAssistanceButtonTrigger(triggerId);
    }
}

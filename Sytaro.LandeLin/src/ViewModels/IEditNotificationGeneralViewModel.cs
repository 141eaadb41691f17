/*
 * Defines what a notification editor's general tab exposes: the NotificationTrigger being edited,
 * its DeliverySchedule, and read-only lists of recipients, device actions, controller aux input
 * triggers and assistance button triggers. Recipients and device actions each have New, Edit and
 * Remove commands, aux input triggers have New and Remove, and assistance button triggers have
 * only New. Load commands fill users, time schedules, recipients and device actions. Settable
 * key/value collections back the trigger source, action type and action selections. SaveCommand
 * yields GenericSaveEventArgs, and SaveConfirmation and ConfirmRemove each map a string to a bool.
 */
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.UI;
using ReactiveUI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive;

namespace Sytaro.LandeLin.ViewModels
{
    public interface IEditNotificationGeneralViewModel
    {
        string Title { get; }
        NotificationTrigger Notification { get; }
        DeliverySchedule DeliverySchedule { get; }
        /// <summary>
        /// This is a ReactiveUI interaction, so a handler must be registered before Handle is
        /// called, or Handle throws UnhandledInteractionException.
        /// </summary>
        ReactiveUI.Interaction<string, bool> ConfirmRemove { get; }
        /// <summary>
        /// As ReadOnlyObservableCollection, consumers can observe changes but cannot add or remove
        /// items. Changes come only through the implementation's underlying collection.
        /// </summary>
        ReadOnlyObservableCollection<Recipient> Recipients { get; }
        ReadOnlyObservableCollection<DeviceAction> DeviceActions { get; }
        /// <summary>
        /// Unlike the read-only lists, this and the other CustomObservableCollection properties
        /// have setters, so the whole collection instance can be swapped. Bindings then see the new
        /// instance only if the property raises change notification.
        /// </summary>
        CustomObservableCollection<SimpleKeyValuePair> TriggerSources { get; set; }
        ReadOnlyObservableCollection<ControllerAuxInputTrigger> ControllerAuxInputTriggers { get; }
        ReadOnlyObservableCollection<NotificationAssistanceButtonTrigger> NotificationAssistanceButtonTriggers { get; }
		CustomObservableCollection<SimpleKeyValuePair> ActionTypeSources { get; set; }
        SimpleKeyValuePair SelectedActionType { get; set; }
        CustomObservableCollection<SimpleKeyValuePair> ActionSources { get; set; }
        SimpleKeyValuePair SelectedAction { get; set; }
        ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; }
        ReactiveCommand<Unit, Recipient> NewUserRecipientCommand { get; }
        ReactiveCommand<Unit, Recipient> NewUserGroupRecipientCommand { get; }
        ReactiveCommand<Unit, Unit> LoadUsers { get; }
        /// <summary>
        /// This is the only Load command that returns its data, as IEnumerable&lt;TimeSchedule&gt;.
        /// The other Load commands yield Unit.
        /// </summary>
        ReactiveCommand<Unit, IEnumerable<TimeSchedule>> LoadTimeSchedules { get; }
        ReactiveCommand<Unit, Unit> LoadRecipients { get; }
        CustomObservableCollection<IPrivilegeItemBase> DoorGroupsAndDoors { get; }
        ReactiveCommand<Recipient, Unit> EditRecipientCommand { get; }
        /// <summary>
        /// The recipient and device action Remove commands return a string rather than Unit.
        /// </summary>
        ReactiveCommand<Recipient, string> RemoveRecipientCommand { get; }
        ReactiveCommand<Unit, Unit> LoadDeviceActions { get; }
        ReactiveCommand<Unit, DeviceAction> NewDeviceActionCommand { get; }
        ReactiveCommand<DeviceAction, Unit> EditDeviceActionCommand { get; }
        ReactiveCommand<DeviceAction, string> RemoveDeviceActionCommand { get; }
        ReactiveCommand<Unit, DeliverySchedule> NewDeliveryScheduleCommand { get; }
        /// <summary>
        /// Unlike the recipient and device action edits, this takes no parameter, matching the
        /// single DeliverySchedule property.
        /// </summary>
        ReactiveCommand<Unit, Unit> EditDeliveryScheduleCommand { get; }
        ReactiveUI.Interaction<string, bool> SaveConfirmation { get; }

        CustomObservableCollection<SimpleKeyValuePair> MobileCredentials { get; set; }
        ReadOnlyObservableCollection<SimpleKeyValuePair> Users { get; }
        CustomObservableCollection<TimeSchedule> TimeSchedules { get; set; }
        CustomObservableCollection<SimpleKeyValuePair> ExpiringCredentialIntervals { get; set; }

        ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddDoorCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddDoorGroupCommand { get; }
        /// <summary>
        /// This takes the concrete PrivilegeItemBase, while DoorGroupsAndDoors holds
        /// IPrivilegeItemBase. An item taken from that list must therefore be a PrivilegeItemBase,
        /// or be cast, before it can be passed.
        /// </summary>
        ReactiveCommand<PrivilegeItemBase, Unit> RemoveDoorDoorGroupCommand { get; }
        ReactiveCommand<Unit, ControllerAuxInputTrigger> NewControllerAuxInputTriggerCommand { get; }
        ReactiveCommand<ControllerAuxInputTrigger, Unit> RemoveControllerAuxInputTriggerCommand { get; }
        ReactiveCommand<Unit, NotificationAssistanceButtonTrigger> NewNotificationAssistanceButtonTriggerCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddUserCommand { get; }
        ReactiveCommand<Unit, GenericSaveEventArgs> ShowAddUserGroupCommand { get; }
        /// <summary>
        /// Delivery and trigger schedules are chosen separately, each by a plain int id.
        /// </summary>
        int SelectedDeliveryTimeScheduleId { get; set; }
        int SelectedTriggerTimeScheduleId { get; set; }
        SimpleKeyValuePair SelectedTriggerSource { get; set; }

        #region Notification Parameters Properties

        /// <summary>
        /// Every member in this region has a setter except IsEmailNotification, which is read-only.
        /// </summary>
        bool BatteryTriggerSelected { get; set; }
        bool TriggerEventTypeUserSelected { get; set; }
        bool TriggerEventTypeDoorSelected { get; set; }
        bool TriggerEventTypeControllerSelected { get; set; }
        bool TriggerEventTypeAssistanceButtonSelected { get; set; }
        bool ExpiringCredentialsSelected { get; set; }
        bool EventSelected { get; set; }
        int ValueSelected { get; set; }
        string IntervalSelected { get; set; }
        bool IsEmailNotification { get; }

        #endregion


    }
}

/*
 * Helper methods for the notification edit tab. The add methods show a dialog and save its result
 * through _notificationProvider. They then put the object the provider returned, not the dialog's
 * own, into the matching DynamicData source cache. Device action and recipient removal wait on the
 * shared _confirmRemove interaction and remove only when it returns true. The remaining helpers
 * keep the view in step with the notification: they validate its name, reselect its user and door
 * group, and build the trigger source list from attributes on the TriggerSource enum.
 * FilterSystemTriggerSourcesOnNotification reads back the SelectedTriggerSource that
 * UpdatedNotificationForTriggerType sets.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;
using Sytaro.Client.Contracts;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.Core.UI;
using Splat;
using System;
using System.Collections.Generic;
using Sytaro.Core.Enums;
using Sytaro.Core.Enums.AdvancedEdit;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using NodaTime;
using Sytaro.Client.Proxies;
using ReactiveUI;
using User = Sytaro.Client.Entities.User;

namespace Sytaro.LandeLin.ViewModels
{
	public partial class EditNotificationGeneralViewModel : TabReactiveObject, IRoutableViewModel, IEditNotificationGeneralViewModel
	{
		private async Task<ControllerAuxInputTrigger> ShowAddControllerAuxInputTriggerCommand()
		{
			Console.WriteLine("ShowAddControllerAuxInputTriggerCommand called");
			var controllerAuxInputTrigger = await _dialogManager.ShowDialogAsync(new ControllerAuxInputSelectorDialogViewModel(Notification.NotificationId, HostScreen));
			ControllerAuxInputTrigger savedTrigger = null;
			// A null dialog result skips saving, and the method returns null.
			if (controllerAuxInputTrigger != null)
			{
				savedTrigger = _notificationProvider.AddControllerAuxInputTrigger(controllerAuxInputTrigger);
				// The trigger is cached only when the provider returns one, and that returned
				// trigger is what the method passes back.
				if (savedTrigger != null)
				{
					_controllerAuxInputTriggerCache.AddOrUpdate(savedTrigger);
				}
			}
			return savedTrigger;
		}

		private async Task<NotificationAssistanceButtonTrigger> ShowAddAssistanceButtonTriggerCommand()
		{
			var assistanceButtonTrigger = await _dialogManager.ShowDialogAsync(new Sytaro.LandeLin.ViewModels.Dialogs.AssistanceButtonSelectorDialogViewModel(Notification.NotificationId, HostScreen));
			NotificationAssistanceButtonTrigger savedTrigger = null;
			if (assistanceButtonTrigger != null)
			{
				savedTrigger = _notificationProvider.AddNotificationAssistanceButtonTrigger(assistanceButtonTrigger);
				//get these from cache
				if (savedTrigger != null && savedTrigger.NotificationAssistanceButtonTriggerId > 0)
				{
					// Only saves with a positive id reach this branch. The button label is filled
					// in here before the trigger goes into the cache.
					var assistanceButtonProvider = Locator.Current.GetService<IAssistanceButtonProvider>();
					var assistanceButtonConfigurations = assistanceButtonProvider.GetButtonConfigurations();
					//find button config that matches savedTrigger.AssistanceButtonConfigurationId
					var assistanceButtonConfiguration = assistanceButtonConfigurations?.FirstOrDefault(c => c.AssistanceButtonConfigurationId == savedTrigger.AssistanceButtonConfigurationId);
					// The cheap lookup in the provider's list fails if the list is null or lacks
					// the id. A lookup by that single id is then tried.
					if (assistanceButtonConfiguration == null)
					{
						//force refresh
						assistanceButtonConfiguration = assistanceButtonProvider.GetButtonConfiguration(savedTrigger.AssistanceButtonConfigurationId);
					}
					// If neither lookup finds the configuration, the trigger is still cached, just
					// without a label.
					if (assistanceButtonConfiguration != null)
					{
						savedTrigger.ButtonLabel = assistanceButtonConfiguration.ButtonLabel;
					}
					_notificationAssistanceButtonTriggerCache.AddOrUpdate(savedTrigger);
				}
				else if (savedTrigger != null && savedTrigger.NotificationAssistanceButtonTriggerId == 0)
				{
					// A trigger saved with id 0 is logged and not cached, but it is still
					// returned. A negative id takes neither branch and is returned without being
					// cached.
					this.Log().Error($"Notification Assistance Button Trigger was saved but returned with ID 0. Button Configuration ID: {savedTrigger.AssistanceButtonConfigurationId}");
				}
			}
			return savedTrigger;
		}

		public async Task<string> ConfirmDeviceActionRemove(DeviceAction deviceAction)
		{
			var id = $"{deviceAction.DeviceActionId}";
			// Waits on the shared interaction with the id as text. ReactiveUI throws if no handler
			// is registered for it.
			var confirmed = await _confirmRemove.Handle(id);

			if (confirmed)
			{
				_notificationProvider.RemoveDeviceAction(deviceAction.DeviceActionId);
			}

			// The id is returned whether or not the removal was confirmed.
			return id;
		}

		/// <summary>
		/// Shows the device action dialog for the action; an accepted action is saved for this
		/// notification and listed. A cancelled dialog returns null.
		/// </summary>
		private async Task<DeviceAction> ShowDeviceActionDialog(DeviceAction deviceAction)
		{
			var result = await _dialogManager.ShowDialogAsync(new DeviceActionDialogViewModel(HostScreen, deviceAction));
			if (result == null)
			{
				return null;
			}
			// The result is tied to this notification before it is saved.
			result.NotificationId = Notification.NotificationId;
			var saved = _notificationProvider.AddDeviceAction(result);
			if (saved != null)
			{
				_deviceActionCache.AddOrUpdate(saved);
			}
			return saved;
		}

		/// <summary>
		/// The schedule as shown: "Every 2 Week(s) at 14:30".
		/// </summary>
		private string FormatDeliveryScheduleName(DeliverySchedule deliverySchedule)
		{
			// Uses the interval's Description attribute if it has one, else the enum name. Hours
			// and minutes are zero-padded, so 9 hours 5 minutes prints as 09:05.
			var interval = deliverySchedule.DeliveryScheduleInterval.GetAttributeOfType<System.ComponentModel.DescriptionAttribute>()?.Description ?? deliverySchedule.DeliveryScheduleInterval.ToString();
			var every = Resources.ResourceManager.GetString("Every", TranslationSource.Instance.CurrentCulture);
			return $"{every} {deliverySchedule.Interval} {interval} {deliverySchedule.DeliveryTime.Hours:00}:{deliverySchedule.DeliveryTime.Minutes:00}";
		}

		/// <summary>
		/// A notification needs a name; StatusMessage says what is missing.
		/// </summary>
		private void ValidateData()
		{
			// A name that is only whitespace counts as missing.
			HasErrors = string.IsNullOrWhiteSpace(Notification.Name);
			// Clears the message to null once the name is valid.
			StatusMessage = HasErrors ? Resources.ResourceManager.GetString("NameIsRequired", TranslationSource.Instance.CurrentCulture) : null;
		}

		/// <summary>
		/// The saved notification replaces the edited one: its user and door group are selected
		/// again.
		/// </summary>
		private void SelectNotificationUserAndDoorGroup(NotificationTrigger notification)
		{
			// A null list or no matching key leaves the selection null.
			SelectedUser = Users?.FirstOrDefault(x => x.Key == notification.UserId);
			SelectedDoorGroup = DoorGroups?.FirstOrDefault(x => x.Key == notification.DoorGroupId);
		}

		/// <summary>
		/// The recipients the notification's message goes to, as loaded.
		/// </summary>
		private void UpdateMessageText(Unit _)
		{
			// Null or empty names are dropped before joining, so the names "A", "" and "B" give
			// "A, B".
			StatusMessage = string.Join(", ", Recipients.Select(x => x.RecipientName).Where(x => !string.IsNullOrEmpty(x)));
		}

		/// <summary>
		/// The trigger sources that serve the notification's trigger type (event or scheduled),
		/// with the notification's own source selected, or the first.
		/// </summary>
		private void UpdatedNotificationForTriggerType()
		{
			// EventSelected is true only for EVENT; every other trigger type counts as not event.
			EventSelected = Notification.TriggerType == TriggerType.EVENT;
			// A source is offered only if one of its TriggerType attributes lists the
			// notification's trigger type. A source with no such attribute is never offered.
			var sources = Enum.GetValues(typeof(TriggerSource)).Cast<TriggerSource>()
				.Where(x => TriggerSourceAttributes<TriggerTypeAttribute>(x).Any(a => a.TriggerType.Contains(Notification.TriggerType)))
				.Select(x => new SimpleKeyValuePair() { Key = (int)x, Value = x.GetAttributeOfType<System.ComponentModel.DescriptionAttribute>()?.Description ?? x.ToString() });
			TriggerSources = new CustomObservableCollection<SimpleKeyValuePair>(sources);
			// Falls back to the first offered source when the notification's own source is not in
			// the list. It is null when no source is offered.
			SelectedTriggerSource = TriggerSources.FirstOrDefault(x => x.Key == (int)Notification.TriggerSource) ?? TriggerSources.FirstOrDefault();
		}

		/// <summary>
		/// The selected source becomes the notification's source, and the parameters it takes are
		/// shown: doors or users, a controller input, an assistance button, a battery level or an
		/// expiry window.
		/// </summary>
		private void FilterSystemTriggerSourcesOnNotification()
		{
			// With nothing selected, the notification keeps its current source and the flags
			// follow that source.
			if (SelectedTriggerSource != null)
			{
				Notification.TriggerSource = (TriggerSource)SelectedTriggerSource.Key;
			}
			var source = Notification.TriggerSource;
			// The door, user and controller flags come from the source's TriggerEventType
			// attributes. The last three flags below are set by comparing the source itself.
			var eventTypes = TriggerSourceAttributes<TriggerEventTypeAttribute>(source).Select(x => x.TriggerEventType).ToList();
			TriggerEventTypeDoorSelected = eventTypes.Contains(TriggerEventType.DOOR_EVENT);
			TriggerEventTypeUserSelected = eventTypes.Contains(TriggerEventType.USER_EVENT);
			TriggerEventTypeControllerSelected = eventTypes.Contains(TriggerEventType.CONTROLLER_AUXINPUT_EVENT);
			TriggerEventTypeAssistanceButtonSelected = source == TriggerSource.ASSISTANCE_BUTTON;
			BatteryTriggerSelected = source == TriggerSource.LOW_BATTERY;
			ExpiringCredentialsSelected = source == TriggerSource.EXPIRING_CREDENTIALS;
		}

		private static IEnumerable<T> TriggerSourceAttributes<T>(TriggerSource source) where T : Attribute
		{
			// Looks up the enum field named after the value. Inherit is false, so only attributes
			// declared on that field are read.
			return typeof(TriggerSource).GetField(source.ToString()).GetCustomAttributes(typeof(T), false).Cast<T>();
		}

		public async Task<string> ConfirmRecipientRemove(Recipient recipient)
		{
			var id = $"{recipient.RecipientId}";
			// Same flow as device action removal: the provider removes the recipient only on
			// confirmation, and the id text is returned either way.
			var confirmed = await _confirmRemove.Handle(id);

			if (confirmed)
			{
				_notificationProvider.RemoveRecipient(recipient.RecipientId);
			}

			return id;
		}
	}
}

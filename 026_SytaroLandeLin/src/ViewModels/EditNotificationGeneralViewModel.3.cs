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
		/// <summary>
		/// A cancelled dialog (null result) saves nothing and returns null.
		/// </summary>
		private async Task<ControllerAuxInputTrigger> ShowAddControllerAuxInputTriggerCommand()
		{
			Console.WriteLine("ShowAddControllerAuxInputTriggerCommand called");
			var controllerAuxInputTrigger = await _dialogManager.ShowDialogAsync(new ControllerAuxInputSelectorDialogViewModel(Notification.NotificationId, screen));
			ControllerAuxInputTrigger savedTrigger = null;
			if (controllerAuxInputTrigger != null)
			{
				savedTrigger = _notificationProvider.AddControllerAuxInputTrigger(controllerAuxInputTrigger);
				if (savedTrigger != null)
				{
					// The provider's returned trigger is cached, not the dialog result, so the
					// cache holds saved data.
					_controllerAuxInputTriggerCache.AddOrUpdate(savedTrigger);
				}
			}
			return savedTrigger;
		}

		/// <summary>
		/// Returns whatever the provider saved, including a trigger with ID 0, but only caches
		/// triggers with a positive ID.
		/// </summary>
		private async Task<NotificationAssistanceButtonTrigger> ShowAddAssistanceButtonTriggerCommand()
		{
			var assistanceButtonTrigger = await _dialogManager.ShowDialogAsync(new Sytaro.LandeLin.ViewModels.Dialogs.AssistanceButtonSelectorDialogViewModel(Notification.NotificationId, screen));
			NotificationAssistanceButtonTrigger savedTrigger = null;
			if (assistanceButtonTrigger != null)
			{
				savedTrigger = _notificationProvider.AddNotificationAssistanceButtonTrigger(assistanceButtonTrigger);
				//get these from cache
				if (savedTrigger != null && savedTrigger.NotificationAssistanceButtonTriggerId > 0)
				{
					var assistanceButtonProvider = Locator.Current.GetService<IAssistanceButtonProvider>();
					var assistanceButtonConfigurations = assistanceButtonProvider.GetButtonConfigurations();
					//find button config that matches savedTrigger.AssistanceButtonConfigurationId
					var assistanceButtonConfiguration = assistanceButtonConfigurations?.FirstOrDefault(c => c.AssistanceButtonConfigurationId == savedTrigger.AssistanceButtonConfigurationId);
					// Not found in the list, or the list was null, so ask the provider for this
					// single configuration.
					if (assistanceButtonConfiguration == null)
					{
						//force refresh
						assistanceButtonConfiguration = assistanceButtonProvider.GetButtonConfiguration(savedTrigger.AssistanceButtonConfigurationId);
					}
					if (assistanceButtonConfiguration != null)
					{
						// If no configuration is found, the label stays as the provider returned
						// it.
						savedTrigger.ButtonLabel = assistanceButtonConfiguration.ButtonLabel;
					}
					_notificationAssistanceButtonTriggerCache.AddOrUpdate(savedTrigger);
				}
				else if (savedTrigger != null && savedTrigger.NotificationAssistanceButtonTriggerId == 0)
				{
					// An ID of 0 is logged and kept out of the cache, yet still returned to the
					// caller.
					this.Log().Error($"Notification Assistance Button Trigger was saved but returned with ID 0. Button Configuration ID: {savedTrigger.AssistanceButtonConfigurationId}");
				}
			}
			return savedTrigger;
		}

		/// <summary>
		/// Removes through the provider only when the user confirms; the id is returned either way,
		/// and no local cache is changed here.
		/// </summary>
		public async Task<string> ConfirmDeviceActionRemove(DeviceAction deviceAction)
		{
			var id = $"{deviceAction.DeviceActionId}";
			var confirmed = await _confirmRemove.Handle(id);

			if (confirmed)
			{
				_notificationProvider.RemoveDeviceAction(deviceAction.DeviceActionId);
			}

			return id;
		}

		/// <summary>
		/// Same flow as device action removal: removal only on confirmation, id returned
		/// regardless.
		/// </summary>
		public async Task<string> ConfirmRecipientRemove(Recipient recipient)
		{
			var id = $"{recipient.RecipientId}";
			var confirmed = await _confirmRemove.Handle(id);

			if (confirmed)
			{
				_notificationProvider.RemoveRecipient(recipient.RecipientId);
			}

			return id;
		}
	}
}

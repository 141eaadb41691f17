/*
 * Holds what a notification event details view binds to: the selected event, the assistance action
 * details for it, and flags for the select prompt and the loading message. Each setter raises a
 * change notification only when the value differs.
 */
using ReactiveUI;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
	public class NotificationEventDetailsViewModel : ReactiveObject, INotificationEventDetailsViewModel
	{
		private NotificationEvent _selectedEvent;
		private AssistanceActionNotification _details;
		private bool _showLoadingMessage;
		/// <summary>
		/// Starts true, so the prompt shows until something sets it false.
		/// </summary>
		private bool _showSelectPrompt = true;

		public NotificationEvent SelectedEvent
		{
			get => _selectedEvent;
			set => this.RaiseAndSetIfChanged(ref _selectedEvent, value);
		}
		
		public AssistanceActionNotification Details
		{
			get => _details;
			set => this.RaiseAndSetIfChanged(ref _details, value);
		}

		public bool ShowSelectPrompt
		{
			get => _showSelectPrompt;
			set => this.RaiseAndSetIfChanged(ref _showSelectPrompt, value);
		}

		public bool ShowLoadingMessage
		{
			get => _showLoadingMessage;
			set => this.RaiseAndSetIfChanged(ref _showLoadingMessage, value);
		}
	}



}

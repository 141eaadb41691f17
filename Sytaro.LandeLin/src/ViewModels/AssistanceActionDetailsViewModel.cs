/*
 * Holds what an assistance action details view binds to: the notification being shown and two
 * flags for the select prompt and the loading message. Each setter raises a change notification
 * only when the new value differs.
 */
using DynamicData;
using DynamicData.Binding;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive;
using Splat;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.ViewModels
{
	public class AssistanceActionDetailsViewModel : ReactiveObject, IAssistanceActionDetailsViewModel
	{
		private AssistanceActionNotification _details;
		private bool _showLoadingMessage;
		/// <summary>
		/// Starts true, so the prompt shows until something sets it false.
		/// </summary>
		private bool _showSelectPrompt = true;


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

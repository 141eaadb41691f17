using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Providers;

namespace Sytaro.LandeLin.ViewModels.Dialogs
{
    /// <summary>
    /// Picks an assistance button to trigger a notification. The dialog result is the trigger for
    /// the chosen button, or null when cancelled.
    /// </summary>
    public class AssistanceButtonSelectorDialogViewModel : CustomDialogViewModel<NotificationAssistanceButtonTrigger>, IRoutableViewModel
    {
        private string _title;
        private int? _selectedAssistanceButtonConfigurationId;

        public AssistanceButtonSelectorDialogViewModel(int parentNotificationId, IScreen screen = null, IAssistanceButtonProvider assistanceButtonProvider = null)
        {
            HostScreen = screen ?? Locator.Current.GetService<IScreen>();
            var buttonProvider = assistanceButtonProvider ?? Locator.Current.GetService<IAssistanceButtonProvider>();
            _title = "Select Assistance Button";

            // Only active buttons that are not deleted can trigger a notification.
            AvailableAssistanceButtons = (buttonProvider.GetButtonConfigurations() ?? Enumerable.Empty<AssistanceButtonConfiguration>())
                .Where(x => x.IsActive && !x.DeleteFlag)
                .OrderBy(x => x.ButtonLabel)
                .ToList();

            var canOk = this.WhenAnyValue(x => x.SelectedAssistanceButtonConfigurationId, id => id.HasValue && id.Value > 0);
            OkCommand = ReactiveCommand.Create(() =>
            {
                var button = AvailableAssistanceButtons.FirstOrDefault(x => x.AssistanceButtonConfigurationId == SelectedAssistanceButtonConfigurationId);
                Close(new NotificationAssistanceButtonTrigger
                {
                    NotificationId = parentNotificationId,
                    AssistanceButtonConfigurationId = SelectedAssistanceButtonConfigurationId.Value,
                    ButtonLabel = button?.ButtonLabel
                });
            }, canOk);

            CancelCommand = ReactiveCommand.Create(() => Close(null));
        }

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public IEnumerable<AssistanceButtonConfiguration> AvailableAssistanceButtons { get; }

        public int? SelectedAssistanceButtonConfigurationId
        {
            get => _selectedAssistanceButtonConfigurationId;
            set => this.RaiseAndSetIfChanged(ref _selectedAssistanceButtonConfigurationId, value);
        }

        public ReactiveCommand<Unit, Unit> OkCommand { get; }

        public ReactiveCommand<Unit, Unit> CancelCommand { get; }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "assistancebuttonselectordialog";
    }
}

using System.Reactive;
using ReactiveUI;
using Splat;
using Sytaro.LandeLin.Extensions.Dialogs;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Tells the operator that a feature needs a licence. It has only a close button, so the
    /// dialog's result is always false.
    /// </summary>
    public class LicenseMessageDialogViewModel : CustomDialogViewModel<bool>, IRoutableViewModel, IEnableLogger
    {
        private string _title;
        private string _messageText;

        public LicenseMessageDialogViewModel(IScreen screen, string message, string title = "")
        {
            HostScreen = screen;
            _messageText = message;
            _title = title;

            CancelCommand = ReactiveCommand.Create(() => Close(false));
        }

        public string Title
        {
            get => _title;
            set => this.RaiseAndSetIfChanged(ref _title, value);
        }

        public string MessageText
        {
            get => _messageText;
            set => this.RaiseAndSetIfChanged(ref _messageText, value);
        }

        public ReactiveCommand<Unit, Unit> CancelCommand { get; }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "licensemessagedialog";
    }
}

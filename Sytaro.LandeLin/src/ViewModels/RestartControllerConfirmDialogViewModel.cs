using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI;
using Sytaro.LandeLin.Extensions.Dialogs;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Asks before a controller restart, and whether the whole system (the controller's OS) restarts
    /// or only its service. The dialog's result is this view model: Confirmed, and OsRestart.
    /// </summary>
    public class RestartControllerConfirmDialogViewModel : CustomDialogViewModel<RestartControllerConfirmDialogViewModel>
    {
        private bool _fullSystemRestart;
        private readonly ObservableAsPropertyHelper<bool> _showFullRestartWarning;

        public RestartControllerConfirmDialogViewModel()
        {
            _showFullRestartWarning = this.WhenAnyValue(x => x.FullSystemRestart)
                .ToProperty(this, x => x.ShowFullRestartWarning);

            ContinueCommand = ReactiveCommand.Create(() =>
            {
                Confirmed = true;
                Close(this);
            });

            CancelCommand = ReactiveCommand.Create(() =>
            {
                Confirmed = false;
                Close(this);
            });
        }

        public string Title => "Restart Controller";

        public bool FullSystemRestart
        {
            get => _fullSystemRestart;
            set => this.RaiseAndSetIfChanged(ref _fullSystemRestart, value);
        }

        /// <summary>
        /// The warning shows while a full system restart is chosen.
        /// </summary>
        public bool ShowFullRestartWarning => _showFullRestartWarning.Value;

        public bool Confirmed { get; private set; }

        public bool OsRestart => FullSystemRestart;

        public ReactiveCommand<Unit, Unit> ContinueCommand { get; }

        public ReactiveCommand<Unit, Unit> CancelCommand { get; }
    }
}

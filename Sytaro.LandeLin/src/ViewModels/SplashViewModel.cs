/*
 * Drives the start screen from server status answers. GetServerStatusCommand asks the provider,
 * and OnServerStatus turns each answer into ServerInfo text and the error flag; for an initialized
 * server it also resets navigation to the login. An exception from the request leads to the same
 * error text as a missing answer. Both ways off the screen reset the navigation stack and set
 * StartupComplete.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// The start screen. The view asks for the server's status every two seconds; once the server
    /// reports itself initialized, the shell is sent to the login and startup is complete. F2 sends
    /// the shell to the configuration screen instead, to connect to another server.
    /// </summary>
    public class SplashViewModel : ReactiveObject, ISplashViewModel, IEnableLogger
    {
        private readonly IScreen _screen;
        private readonly IServerStatusProvider _serverStatusProvider;
        private string _serverInfo;
        private bool _serverHasError;
        private bool _startupComplete;
        private ServerStatusType _serverStatus;

        public SplashViewModel(IScreen screen, IServerStatusProvider serverStatusProvider = null)
        {
            _screen = screen;
            _serverStatusProvider = serverStatusProvider ?? Locator.Current.GetService<IServerStatusProvider>();

            // Shown until the first answer arrives.
            ServerInfo = Text("Initializing");

            GetServerStatusCommand = ReactiveCommand.CreateFromTask(() => _serverStatusProvider.GetServerStatusAsync());
            GetServerStatusCommand.Subscribe(OnServerStatus);
            // A failing request shows the connection error. The command stays usable, and a later
            // answer that is not a failure clears the flag.
            GetServerStatusCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error reading the server status", ex);
                ServerInfo = Text("ErrorTryingToConnect");
                ServerHasError = true;
            });

            ShowConfigurationScreen = ReactiveCommand.Create(() =>
            {
                // The configuration view model is resolved from the service locator.
                // NavigateAndReset clears the back stack, so the router offers no way back to the
                // splash.
                _screen.Router.NavigateAndReset.Execute(Locator.Current.GetService<IClientConfigurationViewModel>()).Subscribe();
                StartupComplete = true;
            });
        }

        public string Title => Text("ClientWindowTitle");

        public string ServerInfo
        {
            get => _serverInfo;
            private set => this.RaiseAndSetIfChanged(ref _serverInfo, value);
        }

        public bool ServerHasError
        {
            get => _serverHasError;
            private set => this.RaiseAndSetIfChanged(ref _serverHasError, value);
        }

        public bool StartupComplete
        {
            get => _startupComplete;
            private set => this.RaiseAndSetIfChanged(ref _startupComplete, value);
        }

        public ServerStatusType ServerStatus
        {
            get => _serverStatus;
            private set => this.RaiseAndSetIfChanged(ref _serverStatus, value);
        }

        public ReactiveCommand<Unit, ServerStatus> GetServerStatusCommand { get; }

        public ReactiveCommand<Unit, Unit> ShowConfigurationScreen { get; }

        /// <summary>
        /// A null status means the server did not answer (the provider has logged why); polling goes
        /// on, and the view offers to close.
        /// </summary>
        private void OnServerStatus(ServerStatus status)
        {
            // ServerStatus keeps its last value here; only the text and the error flag change.
            if (status == null)
            {
                ServerInfo = Text("ErrorTryingToConnect");
                ServerHasError = true;
                return;
            }

            ServerStatus = status.ServerStatusType;
            // Recomputed on every answer, so any status other than INITIALIZING_FAILED or
            // CANCELLED clears an earlier error, including one set by a missing answer.
            ServerHasError = status.ServerStatusType == ServerStatusType.INITIALIZING_FAILED
                || status.ServerStatusType == ServerStatusType.CANCELLED;
            switch (status.ServerStatusType)
            {
                case ServerStatusType.INITIALIZED:
                    ServerInfo = Text("InitializationComplete");
                    // The login replaces the whole navigation stack.
                    _screen.Router.NavigateAndReset.Execute(new LoginViewModel(_screen, null)).Subscribe();
                    StartupComplete = true;
                    break;
                case ServerStatusType.DB_MIGRATIONS:
                    ServerInfo = Text("SplashUpdatingDatabase");
                    break;
                case ServerStatusType.INITIALIZING_FAILED:
                case ServerStatusType.CANCELLED:
                    // The failure text and the server's exception message appear on two lines.
                    ServerInfo = $"{Text("InitializationFailed")}\n{status.ExceptionMessage}";
                    break;
                default:
                    ServerInfo = Text("Initializing");
                    break;
            }
        }

        /// <summary>
        /// Strings come from resources in the current UI culture and are looked up on each call.
        /// </summary>
        private static string Text(string key) =>
            Core.Properties.Resources.ResourceManager.GetString(key, TranslationSource.Instance.CurrentCulture);
    }
}

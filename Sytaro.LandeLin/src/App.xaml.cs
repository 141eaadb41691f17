using System.Windows;
using Splat;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views;

namespace Sytaro.LandeLin
{
    /// <summary>
    /// The client's start: registers its services and views, shows the splash until the server is
    /// ready (or the operator asks for the configuration screen), then the shell with the screen
    /// the splash chose. Closing the splash before that ends the application.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var bootstrapper = new AppBootstrapper(Locator.CurrentMutable);
            AppBootstrapper.RegisterViews(Locator.CurrentMutable);

            var splashWindow = new ChromelessWindow();
            var splash = new SplashView { ViewModel = new SplashViewModel(bootstrapper.Shell), Window = splashWindow };
            splashWindow.Content = splash;
            splashWindow.ShowDialog();

            if (!splash.ViewModel.StartupComplete)
            {
                Shutdown();
                return;
            }

            var shellView = new ShellView(bootstrapper.Shell);
            MainWindow = shellView;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            shellView.Show();
        }
    }
}

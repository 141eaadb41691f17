/*
 * A window that takes its localized title from the current culture and closes itself when the
 * application's main window closes.
 */
using System;
using MahApps.Metro.Controls;

using Splat;

using Sytaro.LandeLin.ViewModels;
using System.Windows;

using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for PopOutWindow.xaml
    /// </summary>
    public partial class PopOutWindow : MetroWindow
    {

        public PopOutWindow()
        {
            Title = Core.Properties.Resources.ResourceManager.GetString("ClientWindowTitle", Core.Localization.TranslationSource.Instance.CurrentCulture);
            InitializeComponent();

            var shellView = Application.Current.MainWindow as MetroWindow;
            shellView.Closed += MetroWindow_Closed;
        }

        /// <summary>
        /// Resolves the shared ShellViewModel from the Splat locator, opens a new ShellView on it
        /// and navigates that shell's router to the given view model. The chained constructor has
        /// already hooked the main window's Closed event.
        /// </summary>
        public PopOutWindow(IRoutableViewModel vm) : this()
        {
            var shellVm = Locator.Current.GetService<ShellViewModel>();

            ShellView popoutShell = new ShellView(shellVm);
            popoutShell.Show();
            shellVm.HostScreen.Router.Navigate.Execute(vm);
        }

        private void MetroWindow_Closed(object sender, EventArgs e)
        {
            Close();
        }
    }
}

/*
 * Implements a ReactiveUI view by hand on a plain UserControl, keeping its view model in a
 * dependency property. On activation it binds the user name, the remember-user checkbox, the exit
 * button's visibility, and the login and exit commands. It also registers handlers for two
 * view-model interactions, each showing a MahApps message dialog over the main window with
 * localized texts. Every binding and handler goes to the activation disposer, so all of them are
 * dropped when the view deactivates.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Splat;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl, IViewFor<LoginViewModel>, IEnableLogger
    {
        /// <summary>
        /// Backing store for ViewModel, with a null default. Being a dependency property, it can be
        /// set from XAML, and its changes are observed by WhenActivated and WhenAnyValue.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(LoginViewModel), typeof(LoginView), new PropertyMetadata(null));

        public LoginView()
        {
            this.InitializeComponent();
            this.WhenActivated(d =>
            {
                // Mirrors ViewModel into DataContext so that plain XAML bindings in the view
                // resolve against it.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.BindCommand(ViewModel, vm => vm.Login, v => v.btnLogin));
                d(this.Bind(ViewModel, vm => vm.UserName, v => v.txtUserName.Text));
                d(this.Bind(ViewModel, vm => vm.RememberUserLogin, v => v.boolRememberUser.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.ShowExit, v => v.btnExit.Visibility));
                d(this.BindCommand(ViewModel, vm => vm.ExitApplication, v => v.btnExit));

                // ViewModel is dereferenced here, so a view model must be assigned before the view
                // activates. The message appears under a localized Error title with a single
                // localized Ok button, and the interaction's output is true once that button
                // closes the dialog.
                d(this.ViewModel.UserErrorMessage.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Core.Properties.Resources.ResourceManager.GetString("Ok", Core.Localization.TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(metroWindow, Core.Properties.Resources.ResourceManager.GetString("Error", Core.Localization.TranslationSource.Instance.CurrentCulture), interaction.Input, MessageDialogStyle.Affirmative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
                // Asks whether to go on despite untrusted certificates. The affirmative button
                // carries the localized ignore-errors text and the negative one the localized
                // Cancel text. Only the affirmative choice sets the output to true; any other
                // result counts as refusal.
                d(this.ViewModel.UntrustedCertificatesPrompt.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Core.Properties.Resources.ResourceManager.GetString("LoginIgnoreCertErrors", Core.Localization.TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Core.Properties.Resources.ResourceManager.GetString("Cancel", Core.Localization.TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(metroWindow, Core.Properties.Resources.ResourceManager.GetString("LoginUntrustedCert", Core.Localization.TranslationSource.Instance.CurrentCulture), interaction.Input, MessageDialogStyle.AffirmativeAndNegative, settings);
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));

            });
        }
        public LoginViewModel ViewModel
        {
            get => (LoginViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Non-generic access for ReactiveUI's view plumbing. The setter casts, so assigning any
        /// object that is not a LoginViewModel throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (LoginViewModel)value; }
    }
}

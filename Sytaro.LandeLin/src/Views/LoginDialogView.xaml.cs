/*
 * Code-behind for a MahApps Metro login dialog. While the dialog is active, it passes the view
 * model's LoginViewModel to LoginViewHost, which displays the nested login content. The binding is
 * released on deactivation.
 */
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for LoginDialogView.xaml
    /// </summary>
    public partial class LoginDialogView : BaseMetroDialog, IViewFor<LoginDialogViewModel>
    {
        public LoginDialogView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.LoginViewModel, v => v.LoginViewHost.ViewModel));
            });
        }

        /// <summary>
        /// Stored as a dependency property so changes to the view model are observable by the
        /// binding above.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(LoginDialogViewModel), typeof(LoginDialogView));
        public LoginDialogViewModel ViewModel
        {
            get => (LoginDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped access through IViewFor; a value that is not a LoginDialogViewModel fails at the
        /// cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (LoginDialogViewModel)value;
        }
    }
}

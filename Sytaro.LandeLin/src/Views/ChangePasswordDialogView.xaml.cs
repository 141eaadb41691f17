/*
 * Code-behind for a MahApps Metro dialog that changes a password. When the dialog is activated, it
 * passes the view model's SetPasswordVM to a nested view host and ties the change and cancel
 * buttons to the view model's commands. Every binding is handed to the activation disposable, so
 * it lasts only while the view is active.
 */
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ChangePasswordDialogView.xaml
    /// </summary>
    public partial class ChangePasswordDialogView : BaseMetroDialog, IViewFor<ChangePasswordDialogViewModel>
    {

        public ChangePasswordDialogView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.SetPasswordVM, v => v.viewHostChangePasswordDialog.ViewModel));
                d(this.BindCommand(ViewModel, vm => vm.ChangePassword, v => v.btnChangePassword));
                d(this.BindCommand(ViewModel, vm => vm.Cancel, v => v.btnCancel));
            });
        }
        /// <summary>
        /// The view model is stored as a dependency property so its changes raise WPF notifications
        /// that ReactiveUI bindings can follow.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(ChangePasswordDialogViewModel), typeof(ChangePasswordDialogView));
        public ChangePasswordDialogViewModel ViewModel
        {
            get => (ChangePasswordDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped access used through IViewFor; assigning an object of any other type fails at the
        /// cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ChangePasswordDialogViewModel)value;
        }
    }
}

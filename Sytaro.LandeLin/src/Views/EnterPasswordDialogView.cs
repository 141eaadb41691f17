/*
 * Shows a password-entry view model inside a MahApps Metro dialog. The affirmative and negative
 * buttons run the view model's enter-password and cancel commands, the username text box is bound
 * both ways, and the title label follows the view model. All bindings are created when the view
 * activates and are handed to the activation callback so they are disposed when it deactivates.
 */
using System.Reactive.Disposables;
using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using System.Reactive;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EnterPasswordDialogView.xaml
    /// </summary>
    public partial class EnterPasswordDialogView : BaseMetroDialog, IViewFor<EnterPasswordDialogViewModel>
    {
        /// <summary>
        /// The view model is stored as a dependency property, so it can be set or bound from XAML,
        /// and it starts as null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(EnterPasswordDialogViewModel), typeof(EnterPasswordDialogView), new PropertyMetadata(default(EnterPasswordDialogViewModel)));

        public EnterPasswordDialogViewModel ViewModel
        {
            get => (EnterPasswordDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Setting the untyped interface property casts, so any object that is not this view
            // model type throws an InvalidCastException.
            set => ViewModel = (EnterPasswordDialogViewModel)value;
        }

        public EnterPasswordDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.BindCommand(ViewModel, vm => vm.EnterPasswordCommand, v => v.AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));

                d(this.Bind(ViewModel, vm => vm.Username, v => v.txtUsername.Text));
                d(this.OneWayBind(ViewModel, vm => vm.IsUsernameReadOnly, v => v.txtUsername.IsReadOnly));
                // The same flag also drives IsEnabled, inverted, so a read-only username box is
                // greyed out as well as uneditable.
                d(this.OneWayBind(ViewModel, vm => vm.IsUsernameReadOnly, v => v.txtUsername.IsEnabled, readOnly => !readOnly));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));              
            });
        }
    }
}

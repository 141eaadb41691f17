/*
 * Shows the restart-controller confirmation as a MahApps Metro dialog bound to its view model.
 * When the view activates, it binds the title and the warning visibility one way, the full-restart
 * checkbox two ways, and the continue and cancel buttons to the view model's commands. Each
 * binding is disposed on deactivation. ViewModel is backed by a dependency property, so ReactiveUI
 * and WPF share one value.
 */
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using System.Reactive.Linq;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for RestartControllerConfirmDialogView.xaml
    /// </summary>
    public partial class RestartControllerConfirmDialogView : BaseMetroDialog, IViewFor<RestartControllerConfirmDialogViewModel>
    {
        public RestartControllerConfirmDialogView()
        {
            InitializeComponent();

            this.WhenActivated(disposables =>
            {
                disposables.Add(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                // Two-way, so the checkbox both shows and sets FullSystemRestart.
                disposables.Add(this.Bind(ViewModel, vm => vm.FullSystemRestart, v => v.chkFullSystemRestart.IsChecked));
                disposables.Add(this.OneWayBind(ViewModel, vm => vm.ShowFullRestartWarning,
                    v => v.lblFullRestartWarning.Visibility));

                disposables.Add(this.BindCommand(ViewModel, vm => vm.ContinueCommand, v => v.ContinueButton));
                disposables.Add(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton));
            });
        }
        public RestartControllerConfirmDialogViewModel ViewModel
        {
            get => (RestartControllerConfirmDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register("ViewModel",
          typeof(RestartControllerConfirmDialogViewModel), typeof(RestartControllerConfirmDialogView), new System.Windows.PropertyMetadata(null));

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The untyped IViewFor setter casts, so assigning a view model of any other type
            // throws InvalidCastException.
            set => ViewModel = (RestartControllerConfirmDialogViewModel)value;
        }
    }
}

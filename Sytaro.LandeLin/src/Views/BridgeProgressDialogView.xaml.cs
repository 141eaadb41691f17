/*
 * Code-behind for a MahApps Metro dialog that shows bridge progress. While the dialog is active,
 * it sets its DataContext to the view model, passes the current door status view model to an
 * embedded view, and shows the title and an OK command. All of these bindings are disposed when
 * the view deactivates.
 */
using System.Windows;
using Sytaro.LandeLin.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class BridgeProgressDialogView : BaseMetroDialog, IViewFor<BridgeProgressDialogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(BridgeProgressDialogViewModel), typeof(BridgeProgressDialogView), new PropertyMetadata(null));

        public BridgeProgressDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Mirroring ViewModel into DataContext lets ordinary XAML {Binding} expressions in
                // the markup resolve against the same view model.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.CurrentDoorStatusViewModel, v => v.doorStatusView.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                // The command is assigned to the button's Command property, so WPF enables or
                // disables the button from the command's CanExecute.
                d(this.OneWayBind(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton.Command));
            });
        }

        public BridgeProgressDialogViewModel ViewModel
        {
            get => (BridgeProgressDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (BridgeProgressDialogViewModel)value;
        }
    }
}

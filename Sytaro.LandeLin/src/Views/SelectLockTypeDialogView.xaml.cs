/*
 * Binds a dialog for choosing a door's lock type: the combo's options come from the view model,
 * and the selected value is written back to the door. The affirmative and negative buttons run the
 * view model's commands. All bindings are created on activation and disposed on deactivation.
 */
using System.Reactive;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views {

    public partial class SelectLockTypeDialogView : BaseMetroDialog, IViewFor<SelectLockTypeDialogViewModel> {

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(SelectLockTypeDialogViewModel), typeof(SelectLockTypeDialogView), new PropertyMetadata(null));

        public SelectLockTypeDialogView() {
            InitializeComponent();
            this.WhenActivated(d => {
                // This is a two-way binding to a nested path. The combo starts on the door's
                // current lock type, and a new choice updates the door directly.
                d(this.Bind(ViewModel, vm => vm.Door.LockType, v => v.cbLockTypes.SelectedValue));
                d(this.OneWayBind(ViewModel, vm => vm.LockTypeOptions, v => v.cbLockTypes.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                // As in the other dialogs, the explicit generic arguments name the command type
                // and the Button type.
                d(this.BindCommand<SelectLockTypeDialogView, SelectLockTypeDialogViewModel, ReactiveCommand<Unit, Unit>, System.Windows.Controls.Button>(ViewModel, vm => vm.AffirmativeCommand, v => v.AffirmativeButton));
                d(this.BindCommand<SelectLockTypeDialogView, SelectLockTypeDialogViewModel, ReactiveCommand<Unit, Unit>, System.Windows.Controls.Button>(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
            });
        }

        public SelectLockTypeDialogViewModel ViewModel {
            get { return (SelectLockTypeDialogViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel {
            get { return ViewModel; }
            set { ViewModel = (SelectLockTypeDialogViewModel)value; }
        }
    }
}

/*
 * Code-behind for a MahApps Metro dialog that edits a delivery schedule. When the dialog is
 * activated, it two-way binds the interval count, interval unit, delivery time and start date to
 * their controls, and binds the affirmative and cancel commands to the dialog buttons. All
 * bindings are released on deactivation through the activation disposable.
 */
using Sytaro.LandeLin.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using ReactiveUI;
using System.Reactive;

namespace Sytaro.LandeLin.Views
{
    public partial class DeliveryScheduleDialogView : BaseMetroDialog, IViewFor<DeliveryScheduleDialogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(DeliveryScheduleDialogViewModel), typeof(DeliveryScheduleDialogView), new PropertyMetadata(null));

        public DeliveryScheduleDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Interval, unit and start date bind through DeliverySchedule, while the delivery
                // time binds to a separate DeliveryDateTime property on the view model itself
                // rather than to a schedule field.
                d(this.Bind(ViewModel, vm => vm.DeliverySchedule.Interval, v => v.intervalUpDown.Value));
                d(this.Bind(ViewModel, vm => vm.DeliverySchedule.DeliveryScheduleInterval, v => v.comboTimeIntervals.SelectedItem));
                d(this.Bind(ViewModel, vm => vm.DeliveryDateTime, v => v.deliveryTime.SelectedDateTime));
                d(this.Bind(ViewModel, vm => vm.DeliverySchedule.StartDate, v => v.startingDate.SelectedDate));

                // BindCommand wires each button's click to its command and follows CanExecute, so
                // the affirmative button stays disabled while the command cannot run.
                d(this.BindCommand(ViewModel, vm => vm.AffirmativeCommand, v => v.AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));

            });
        }

        public DeliveryScheduleDialogViewModel ViewModel
        {
            get => (DeliveryScheduleDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (DeliveryScheduleDialogViewModel)value;
        }
    }
}

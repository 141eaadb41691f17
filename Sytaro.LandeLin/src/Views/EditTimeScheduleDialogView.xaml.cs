using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for EditTimeScheduleDialogView.xaml
    /// </summary>
    public partial class EditTimeScheduleDialogView : BaseMetroDialog, IViewFor<EditTimeScheduleDialogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(EditTimeScheduleDialogViewModel), typeof(EditTimeScheduleDialogView), new PropertyMetadata(null));

        public EditTimeScheduleDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                d(this.Bind(ViewModel, vm => vm.CurrentTimeSchedule.Name, v => v.txtName.Text));
                d(this.Bind(ViewModel, vm => vm.CurrentTimeSchedule.Notes, v => v.txtNotes.Text));
                d(this.OneWayBind(ViewModel, vm => vm.EnableOrganizations, v => v.lblOrganization.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.EnableOrganizations, v => v.comboOrganization.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableOrganizations, v => v.comboOrganization.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.CurrentTimeSchedule.OrganizationGuid, v => v.comboOrganization.SelectedValue));
                d(this.OneWayBind(ViewModel, vm => vm.IntervalOptions, v => v.comboIntervalOptions.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedTimeIntervalMinutes, v => v.comboIntervalOptions.SelectedValue));
                d(this.OneWayBind(ViewModel, vm => vm.TimeIntervalVMs, v => v.listTimeIntervals.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.ShowExtendedIntervalWarning, v => v.txtExtendedIntervalWarning.Visibility));

                // Only one of the two add buttons is enabled at a time: the extended one takes
                // over from four intervals on.
                d(this.BindCommand(ViewModel, vm => vm.AddTimeInterval, v => v.btnAddTimeInterval));
                d(this.BindCommand(ViewModel, vm => vm.AddExtendedTimeInterval, v => v.btnAddExtendedTimeInterval));
                d(this.BindCommand(ViewModel, vm => vm.DeleteCommand, v => v.btnDelete));
                d(this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.PART_AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.PART_NegativeButton));
            });
        }

        public EditTimeScheduleDialogViewModel ViewModel
        {
            get => (EditTimeScheduleDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (EditTimeScheduleDialogViewModel)value;
        }
    }
}

/*
 * Code-behind for a MahApps Metro dialog that edits a system schedule. When the dialog is
 * activated, it links the view model's title, the schedule's name, notes and enabled flag, a
 * nested cron generator view model, and the affirmative and cancel commands to the dialog's
 * controls. Each binding is registered with the activation disposable, so it is torn down when the
 * view deactivates.
 */
using System.Windows;
using Sytaro.LandeLin.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class AuditPullSystemScheduleDialogView : BaseMetroDialog, IViewFor<AuditPullSystemScheduleDialogViewModel>
    {
        /// <summary>
        /// Registered as a dependency property that defaults to null, so the view model can be set
        /// by WPF binding as well as from code, and ReactiveUI sees each change to it.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(AuditPullSystemScheduleDialogViewModel), typeof(AuditPullSystemScheduleDialogView), new PropertyMetadata(null));

        public AuditPullSystemScheduleDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                // These two-way bindings go through SystemSchedule, so edits in the text boxes and
                // the toggle are written straight into that schedule object's properties.
                d(this.Bind(ViewModel, vm => vm.SystemSchedule.SystemScheduleName, v => v.txtSystemScheduleName.Text));
                d(this.Bind(ViewModel, vm => vm.SystemSchedule.Notes, v => v.txtNotes.Text));
                d(this.Bind(ViewModel, vm => vm.SystemSchedule.Enabled, v => v.toggleEnabled.IsOn));
                // Hands the cron generator view model to the embedded child view, which then
                // performs its own bindings.
                d(this.OneWayBind(ViewModel, vm => vm.SystemScheduleCronGeneratorViewModel, v => v.vmCronGeneratorViewModel.ViewModel));

                d(this.BindCommand(ViewModel, vm => vm.AffirmativeCommand, v => v.AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
            });
        }

        public AuditPullSystemScheduleDialogViewModel ViewModel
        {
            get => (AuditPullSystemScheduleDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped IViewFor access used by ReactiveUI; assigning an object of any other type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (AuditPullSystemScheduleDialogViewModel)value;
        }
    }
}

/*
 * Code-behind for a MahApps Metro dialog where the user picks an item type and an item, and ticks
 * the audit categories an audit pull schedule filter covers. All wiring is done with ReactiveUI
 * bindings that are registered when the view activates and disposed when it deactivates. The
 * ViewModel dependency property is the one store that both the typed and the untyped IViewFor
 * accessors read and write.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for AuditPullScheduleFilterDialogView.xaml
    /// </summary>
    public partial class AuditPullScheduleFilterDialogView : BaseMetroDialog, IViewFor<AuditPullScheduleFilterDialogViewModel>
    {
        public AuditPullScheduleFilterDialogView()
        {
            // InitializeComponent must run first, because the bindings below reach the named
            // controls that it creates from the XAML.
            InitializeComponent();

            // This block runs on each activation, so the bindings are rebuilt against the current
            // ViewModel. Passing every binding to d makes ReactiveUI dispose it on deactivation.
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.ItemTypes, v => v.comboActionItemType.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedItemType, v => v.comboActionItemType.SelectedItem));
                // ShowItemTypes drives both the label and its combo, so the two always show or
                // hide together. ShowItems pairs lblItem and comboItems the same way below.
                d(this.OneWayBind(ViewModel, vm => vm.ShowItemTypes, v => v.lblActionItemType.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowItemTypes, v => v.comboActionItemType.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Items, v => v.comboItems.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.comboItems.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.ShowItems, v => v.lblItem.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowItems, v => v.comboItems.Visibility));
                // These seven check boxes bind two-way through the nested AuditPullScheduleFilter
                // object, so ticking a box sets the matching flag on the filter the view model
                // currently exposes.
                d(this.Bind(ViewModel, vm => vm.AuditPullScheduleFilter.CheckAnyAudit, v => v.cbCheckAnyAudit.IsChecked));
                d(this.Bind(ViewModel, vm => vm.AuditPullScheduleFilter.CheckAccessDeniedAudit, v => v.cbCheckAccessDeniedAudit.IsChecked));
                d(this.Bind(ViewModel, vm => vm.AuditPullScheduleFilter.CheckKeyOverrideAudit, v => v.cbCheckKeyOverrideAudit.IsChecked));
                d(this.Bind(ViewModel, vm => vm.AuditPullScheduleFilter.CheckLockdownAudit, v => v.cbCheckLockdownAudit.IsChecked));
                d(this.Bind(ViewModel, vm => vm.AuditPullScheduleFilter.CheckBlocklistedAudit, v => v.cbCheckBlocklistedAudit.IsChecked));
                d(this.Bind(ViewModel, vm => vm.AuditPullScheduleFilter.CheckDoorAlertAudit, v => v.cbCheckDoorAlertAudit.IsChecked));
                d(this.Bind(ViewModel, vm => vm.AuditPullScheduleFilter.CheckSystemEventAudit, v => v.cbCheckSystemEventAudit.IsChecked));

                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));
                // BindCommand ties each command to its button's click and lets the command's
                // CanExecute enable or disable the button.
                d(this.BindCommand(ViewModel, vm => vm.AffirmativeCommand, v=> v.AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
            });
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel", typeof(AuditPullScheduleFilterDialogViewModel), typeof(AuditPullScheduleFilterDialogView),
            new PropertyMetadata(null));

        public AuditPullScheduleFilterDialogViewModel ViewModel
        {
            get => (AuditPullScheduleFilterDialogViewModel)GetValue(ViewModelProperty);
            set =>
                SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set
            { 
                // The cast throws InvalidCastException for a view model of any other type. A null
                // passes through and clears the property.
                ViewModel = (AuditPullScheduleFilterDialogViewModel) value;
            }
        }
    }
}

using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// The controller's offline doors tab: the assigned doors and the others, with a scan.
    /// </summary>
    public partial class EditAssignedOfflineDoorsView : ReactiveUserControl<IEditAssignedOfflineDoorsViewModel>
    {
        public EditAssignedOfflineDoorsView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.AssignedOfflineDoors, v => v.gridAssigned.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableOfflineDoors, v => v.gridAvailable.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.HideOutOfRangeDoors, v => v.chkHideOutOfRange.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.ScanStatusMessage, v => v.lblScanStatus.Text));
                d(this.BindCommand(ViewModel, vm => vm.RefreshDoorsCommand, v => v.btnRefreshDoors));
                d(ViewModel.SaveConfirmation.RegisterHandler(interaction =>
                {
                    MessageBox.Show(interaction.Input);
                    interaction.SetOutput(true);
                }));
                d(ViewModel.ErrorMessage.RegisterHandler(interaction =>
                {
                    MessageBox.Show(interaction.Input);
                    interaction.SetOutput(true);
                }));
            });
        }
    }
}

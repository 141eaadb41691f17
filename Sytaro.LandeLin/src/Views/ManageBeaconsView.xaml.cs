using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// The beacons beside the controllers list: the status check-ins and the re-beacons, each
    /// shown while it has any.
    /// </summary>
    public partial class ManageBeaconsView : ReactiveUserControl<IManageBeaconsViewModel>
    {
        public ManageBeaconsView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.BeaconInfos, v => v.gridBeacons.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.ReBeaconInfos, v => v.gridReBeacons.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.BeaconVisible, v => v.gridBeacons.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ReBeaconVisible, v => v.gridReBeacons.Visibility));
            });
        }
    }
}

/*
 * Fills the camera list from the view model's ViCameras collection while the view is active.
 */
using System.Windows.Controls;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for DoorViCameraView.xaml
    /// </summary>
    public partial class DoorViCameraView : ReactiveUserControl<ViewModels.DoorViCamerasViewModel>
    {

        public DoorViCameraView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.ViCameras, v => v.CameraList.ItemsSource));
            });
        }
    }
}

/*
 * Shows a door's reader communication status: on activation the view model becomes the
 * DataContext, the reset button runs the view model's reset command and is shown or hidden by
 * CanReset, and the reader list is fed from the door's reader state notification.
 */
using ReactiveUI;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Sytaro.Client.Entities;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for DoorReaderCommsView.xaml
    /// </summary>
    public partial class DoorReaderCommsView : ReactiveUserControl<IReaderCommStatusViewModel>
    {
        public DoorReaderCommsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.BindCommand(ViewModel, vm => vm.ResetReaderCommsCommand, v => v.btnReset));
                d(this.OneWayBind(ViewModel, vm => vm.CanReset, v => v.btnReset.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.SimpleDoor.DoorReaderStateNotification.ReaderStates, v => v.readerStatuses.ItemsSource));
            });
        }
    }
}

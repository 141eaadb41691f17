/*
 * Hosts the editor for the doors assigned to a door group, connecting the view model's reload
 * commands and door list to the controls. All wiring sits inside WhenActivated, and each
 * subscription is handed to the disposal callback so it ends when the view deactivates. A
 * DoorGroup change and a reload-button click each reload both the assigned doors and the door
 * list.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Sytaro.Client.Entities;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    ///     Interaction logic for EditDoorGroupDoorsView.xaml
    /// </summary>
    public partial class EditDoorGroupDoorsView : IViewFor<IEditDoorGroupDoorsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IEditDoorGroupDoorsViewModel), typeof(EditDoorGroupDoorsView),
                new PropertyMetadata(null));

        public EditDoorGroupDoorsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                // WhenAnyValue emits the current DoorGroup on activation and again on every
                // change, so both lists load immediately and refresh whenever the group is
                // swapped.
                d(this.WhenAnyValue(x => x.ViewModel.DoorGroup).Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.ReloadAssignedDoors));

                d(this.WhenAnyValue(x => x.ViewModel.DoorGroup).Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.ReloadDoorKeyValueList));

                d(Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(
                        h => btnExecuteReload.Click += h, h => btnExecuteReload.Click -= h)
                    .Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.ReloadDoorKeyValueList));
                // This binds a second command to the same button, so one click runs
                // ReloadDoorKeyValueList through the click subscription above and
                // ReloadAssignedDoors through this binding.
                d(this.BindCommand(ViewModel, vm => vm.ReloadAssignedDoors, v => v.btnExecuteReload));

                d(this.OneWayBind(ViewModel, vm => vm.DoorKeyValueList, v => v.selectedDoor.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedDoorInput, v => v.selectedDoor.SelectedValue));

                // A null selection, such as an empty list, disables the add button.
                d(this.WhenAnyValue(x =>
                        x.selectedDoor.SelectedItem)
                    .Select(selectedItem => selectedItem != null)
                    .BindTo(this, x => x.btnAddDoorToDoorGroup.IsEnabled));
            });
        }

        public IEditDoorGroupDoorsViewModel ViewModel
        {
            get => (IEditDoorGroupDoorsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A null value passes through, but a value of any other type throws
            // InvalidCastException.
            set => ViewModel = (IEditDoorGroupDoorsViewModel)value;
        }
    }
}

/*
 * Shows a MahApps Metro dialog for choosing a device action and its options, using ReactiveUI
 * bindings to a DeviceActionDialogViewModel. The view model sits in a WPF dependency property and
 * is also exposed through the untyped IViewFor interface. When the dialog activates, the
 * constructor's block links each combo box's items and selection, the visibility of optional rows,
 * the title and the two buttons to view model members. It registers every binding with the
 * activation disposable, so all are removed when the view deactivates.
 */
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Common;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for DeviceActionDialogView.xaml
    /// </summary>
    public partial class DeviceActionDialogView : BaseMetroDialog, IViewFor<DeviceActionDialogViewModel>
    {
        /// <summary>
        /// Defaults to null, so nothing is bound until a view model is assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(DeviceActionDialogViewModel), typeof(DeviceActionDialogView), new PropertyMetadata(null));

        public DeviceActionDialogViewModel ViewModel
        {
            get { return (DeviceActionDialogViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The cast throws if an object of another type is assigned through the untyped interface.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (DeviceActionDialogViewModel)value; }

        public DeviceActionDialogView()
        {          
            // Creates the named controls that the bindings below refer to.
            InitializeComponent();

            // Each binding is passed to d so it is disposed on deactivation and re-created on the
            // next activation.
            this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.DeviceActionTypes, v => v.comboActionType.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedActionType, v => v.comboActionType.SelectedItem));

                d(this.OneWayBind(ViewModel, vm => vm.DeviceActionItemTypes, v => v.comboActionItemType.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedActionItemType, v => v.comboActionItemType.SelectedItem));

                // ReactiveUI converts these boolean flags into Visibility for the label and its
                // control.
                d(this.OneWayBind(ViewModel, vm => vm.ShowDeviceActionItemTypes, v => v.lblActionItemType.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowDeviceActionItemTypes, v => v.comboActionItemType.Visibility));

                d(this.OneWayBind(ViewModel, vm => vm.DeviceItems, v => v.comboItems.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedDeviceItem, v => v.comboItems.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.ShowDeviceItems, v => v.lblItem.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowDeviceItems, v => v.comboItems.Visibility));

                d(this.Bind(ViewModel, vm => vm.FilterTriggeredItem, v => v.cbFilterTriggerSource.IsChecked));
                d(this.OneWayBind(ViewModel, vm => vm.ShowFilterSourceTrigger, v => v.cbFilterTriggerSource.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowFilterSourceTrigger, v => v.lblFitlerTriggerSource.Visibility));

                d(this.OneWayBind(ViewModel, vm => vm.ShowAuxSelectionMenu, v => v.lblAuxSelection.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAuxSelectionMenu, v => v.comboControllerAuxPortItems.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAuxMissingMessage, v => v.lblAuxMissingMessage.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableControllerAuxPorts, v => v.comboControllerAuxPortItems.ItemsSource));
                // Unlike the other selections, this binds SelectedValue rather than SelectedItem.
                d(this.Bind(ViewModel, vm => vm.SelectedControllerAuxPort, v => v.comboControllerAuxPortItems.SelectedValue));

                d(this.OneWayBind(ViewModel, vm => vm.ActionAuxOutputTimingOptions, v => v.comboAuxOutTimeSelection.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedActionAuxOutputTiming, v => v.comboAuxOutTimeSelection.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAuxOutTimeSelection, v => v.comboAuxOutTimeSelection.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAuxOutTimeSelection, v => v.lblAuxOutTimeSelection.Visibility));

                d(this.OneWayBind(ViewModel, vm => vm.Title, v => v.lblTitle.Text));

                // Binding a command also lets its CanExecute enable or disable the button.
                d(this.BindCommand(ViewModel, vm => vm.AffirmativeCommand, v => v.AffirmativeButton));
                d(this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.NegativeButton));
            });
        }
    }
}

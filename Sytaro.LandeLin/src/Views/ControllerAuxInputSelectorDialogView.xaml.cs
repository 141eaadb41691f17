/*
 * Code-behind for a MahApps Metro dialog in which the user picks a controller, one of its aux
 * inputs and an input monitoring mode. The dialog keeps its view model in a dependency property
 * and exposes it through ReactiveUI's IViewFor, so ReactiveUI can find and set it. Each time the
 * view is activated it binds the named XAML elements to the view model: list sources one way,
 * selections two ways, visibility flags one way, and the dialog buttons to the OK and Cancel
 * commands.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ControllerAuxInputSelectorDialogView.xaml
    /// </summary>
    public partial class ControllerAuxInputSelectorDialogView : BaseMetroDialog, IViewFor<ControllerAuxInputSelectorDialogViewModel>
    {
        #region Dependency Properties

        /// <summary>
        /// Registers ViewModel as a WPF dependency property with a default of null, so it can also
        /// be set from XAML or by data binding.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(ControllerAuxInputSelectorDialogViewModel), typeof(ControllerAuxInputSelectorDialogView), new PropertyMetadata(null));

        public ControllerAuxInputSelectorDialogViewModel ViewModel
        {
            get => (ControllerAuxInputSelectorDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The non-generic setter casts the value, so a view model of another type throws
            // InvalidCastException, while null passes through.
            set => ViewModel = (ControllerAuxInputSelectorDialogViewModel)value;
        }

        #endregion


        public ControllerAuxInputSelectorDialogView()
        {
            InitializeComponent();

            // All bindings are created when the view is activated and handed to d, so they are
            // disposed when it is deactivated, and activating it again rebinds them.
            this.WhenActivated(d =>
            {
                this.OneWayBind(ViewModel,
                        vm => vm.Title,
                        v => v.lblTitle.Text)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel,
                        vm => vm.AvailableControllers,
                        v => v.comboControllers.ItemsSource)
                    .DisposeWith(d);

                // Two-way binding, so picking a controller in the combo box writes
                // SelectedControllerGuid, and setting that property in the view model changes the
                // selection shown.
                this.Bind(ViewModel,
                        vm => vm.SelectedControllerGuid,
                        v => v.comboControllers.SelectedValue)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel,
                        vm => vm.AvailableControllerAuxInputs,
                        v => v.comboAvailableControllerAuxInputs.ItemsSource)
                    .DisposeWith(d);

                this.Bind(ViewModel,
                        vm => vm.SelectedControllerAuxInputTriggerId,
                        v => v.comboAvailableControllerAuxInputs.SelectedValue)
                    .DisposeWith(d);

                // ShowAvailableControllerInputItems drives four elements: this label and combo
                // box, and the monitoring-mode label and combo box, so they show and hide
                // together.
                this.OneWayBind(ViewModel,
                        vm => vm.ShowAvailableControllerInputItems,
                        v => v.lblAvailableControllerAuxInputs.Visibility)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel,
                        vm => vm.ShowAvailableControllerInputItems,
                        v => v.comboAvailableControllerAuxInputs.Visibility)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel,
                        vm => vm.ShowMissingAuxInputWarningMessage,
                        v => v.lblAuxMissingMessage.Visibility)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel,
                        vm => vm.InputMonitoringModeOptions,
                        v => v.comboAuxInputMonitoringMode.ItemsSource)
                    .DisposeWith(d);

                this.Bind(ViewModel,
                        vm => vm.SelectedInputMonitoringMode,
                        v => v.comboAuxInputMonitoringMode.SelectedValue)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel,
                        vm => vm.ShowAvailableControllerInputItems,
                        v => v.lblAuxInputMonitoringMode.Visibility)
                    .DisposeWith(d);

                this.OneWayBind(ViewModel,
                        vm => vm.ShowAvailableControllerInputItems,
                        v => v.comboAuxInputMonitoringMode.Visibility)
                    .DisposeWith(d);

                // BindCommand sets each button's Command, so its enabled state follows the
                // command's CanExecute.
                this.BindCommand(ViewModel,
                        vm => vm.OkCommand,
                        v => v.AffirmativeButton)
                    .DisposeWith(d);

                this.BindCommand(ViewModel,
                        vm => vm.CancelCommand,
                        v => v.NegativeButton)
                    .DisposeWith(d);
            });
        }
    }
}

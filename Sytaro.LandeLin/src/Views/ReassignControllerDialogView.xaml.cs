/*
 * Code-behind for a MahApps Metro dialog for choosing a controller to reassign to. On activation,
 * it fills a combo box from the view model's available controllers, two-way binds the selected
 * value to SelectedControllerGuid, and wires the save and cancel buttons to their commands. The
 * bindings are disposed when the view deactivates.
 */
using System.Windows;
using Sytaro.LandeLin.ViewModels;
using Sytaro.Client.Entities;
using MahApps.Metro.Controls.Dialogs;
using ReactiveUI;
using Sytaro.Core;

namespace Sytaro.LandeLin.Views
{
    public partial class ReassignControllerDialogView : BaseMetroDialog, IViewFor<ReassignControllerDialogViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ReassignControllerDialogViewModel), typeof(ReassignControllerDialogView), new PropertyMetadata(null));

        public ReassignControllerDialogView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.BindCommand(ViewModel, vm => vm.SaveCommand, v => v.btnSave));
                d(this.BindCommand(ViewModel, vm => vm.CloseCommand, v => v.btnCancel));

                d(this.OneWayBind(ViewModel, vm => vm.AvailableControllers, v => v.comboControllers.ItemsSource));
                // SelectedValue is read from the chosen item through the combo's
                // SelectedValuePath, if one is set, which lets the view model hold a key rather
                // than the controller item; with no selection it is null.
                d(this.Bind(ViewModel, vm => vm.SelectedControllerGuid, v => v.comboControllers.SelectedValue));
            });
        }

        public ReassignControllerDialogViewModel ViewModel
        {
            get => (ReassignControllerDialogViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Casting setter used by ReactiveUI's untyped access; a null value passes through and
        /// clears the dependency property.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ReassignControllerDialogViewModel)value;
        }
    }
}

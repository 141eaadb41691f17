/*
 * Binds a checkbox and two combo boxes to the view model's Item so the user either keeps the
 * default value or picks a local one. The bindings are made on activation and disposed on
 * deactivation through the disposables callback.
 */
using Sytaro.LandeLin.ViewModels;
using System.Reactive.Disposables;

using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for DoorPostionSwitchOptionWithDefaultView.xaml
    /// </summary>
    public partial class DoorPostionSwitchOptionWithDefaultView : ReactiveUserControl<DoorPostionSwitchOptionWithDefaultViewModel>
    {
        public DoorPostionSwitchOptionWithDefaultView()
        {
            InitializeComponent();
            this.WhenActivated(disposables =>
            {
                disposables(this.Bind(this.ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                disposables(this.Bind(this.ViewModel, vm => vm.Item.LocalValue, v => v.comboLocal.SelectedItem));
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, BooleanToVisibilityHint.Inverse));
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));
                // This binding is one-way, so the default combo shows DefaultValue and a selection
                // made there is not written back.
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.DefaultValue, v => v.comboDefault.SelectedItem));

            });
        }
    }
}

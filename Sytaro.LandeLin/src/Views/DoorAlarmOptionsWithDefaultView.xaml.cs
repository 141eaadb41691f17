/*
 * Shows one option that either follows a default value or holds its own: the checkbox toggles
 * IsDefault, and the view swaps between an editable combo for the local value and a combo that
 * shows the default.
 */
using Sytaro.LandeLin.ViewModels;
using System.Reactive.Disposables;

using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for DoorAlarmOptionsWithDefaultView.xaml
    /// </summary>
    public partial class DoorAlarmOptionsWithDefaultView : ReactiveUserControl<DoorAlarmOptionsWithDefaultViewModel>
    {
        public DoorAlarmOptionsWithDefaultView()
        {
            InitializeComponent();

            this.WhenActivated(disposables =>
            {


                disposables(this.Bind(this.ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                disposables(this.Bind(this.ViewModel, vm => vm.Item.LocalValue, v => v.comboLocal.SelectedItem));
                // The Inverse hint hides the local combo while IsDefault is true, so the two
                // combos trade places as the checkbox changes.
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, BooleanToVisibilityHint.Inverse));
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.DefaultValue, v => v.comboDefault.SelectedItem));

            });
        }
    }
}

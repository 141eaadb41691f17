/*
 * Code-behind for an LED color setting that can either follow a default or hold a local value. The
 * IsDefault checkbox switches between two combos that share the view model's FilteredLEDColors
 * list: the read-only default combo shows while IsDefault is true, and the editable local combo
 * shows while it is false. Only the local combo's selection is written back to Item.LocalValue.
 */
using Sytaro.LandeLin.Converters;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for LEDColorMaskWithDefaultView.xaml
    /// </summary>
    public partial class LEDColorMaskWithDefaultView : ReactiveUserControl<LEDColorMaskWithDefaultViewModel>
    {
        public LEDColorMaskWithDefaultView()
        {
            this.InitializeComponent();

            this.WhenActivated(
                   d =>
                   {
                       d(this.Bind(ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                       d(this.Bind(ViewModel, vm => vm.Item.LocalValue, v => v.comboLocal.SelectedItem));
                       // The Inverse hint flips the flag, so the local combo is visible only while
                       // IsDefault is false, the opposite of comboDefault below.
                       d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, BooleanToVisibilityHint.Inverse));


                       // Default Setting Combo
                       d(this.OneWayBind(ViewModel, vm => vm.Item.DefaultValue, v => v.comboDefault.SelectedItem));
                       d(this.OneWayBind(ViewModel, vm => vm.FilteredLEDColors, v => v.comboDefault.ItemsSource));

                       // Local Setting Combo
                       d(this.OneWayBind(ViewModel, vm => vm.FilteredLEDColors, v => v.comboLocal.ItemsSource));

                       // Show/Hide selection combos.
                       d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));
                   });


        }


    }

}

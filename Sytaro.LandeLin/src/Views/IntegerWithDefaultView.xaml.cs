/*
 * Edits an integer setting that can fall back to a default. The IsDefault checkbox switches
 * between a numeric input for the local value and a text field that shows the default. The input's
 * Minimum, Maximum and Interval come from the view model and are bound two-way.
 */
using System.Reactive.Disposables;
using System.Windows;
using Sytaro.LandeLin.Converters;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for IntegerWithDefaultView.xaml
    /// </summary>
    public partial class IntegerWithDefaultView : ReactiveUserControl<IntegerWithDefaultViewModel>
    {
        public IntegerWithDefaultView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.Bind(ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                // The control's Value is a double while LocalValue is an int, so the custom
                // converter translates the value in both directions.
                d(this.Bind(ViewModel, vm => vm.Item.LocalValue, v => v.txtLocal.Value, new CustomIntToDoubleBindingTypeConverter()));
                d(this.Bind(ViewModel, vm => vm.Minimum, v => v.txtLocal.Minimum));
                d(this.Bind(ViewModel, vm => vm.Maximum, v => v.txtLocal.Maximum));
                d(this.Bind(ViewModel, vm => vm.ItemInterval, v => v.txtLocal.Interval));
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.txtLocal.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.txtDefault.Visibility));
                // The default is only displayed here: this one-way binding never writes the text
                // back into DefaultValue.
                d(this.OneWayBind(ViewModel, vm => vm.Item.DefaultValue, v => v.txtDefault.Text));
            });
        }
    }
}

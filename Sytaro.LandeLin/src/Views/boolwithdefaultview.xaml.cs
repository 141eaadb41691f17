/*
 * Binds a setting that can either follow a default or hold its own value. The IsDefault checkbox
 * is two-way, and that flag decides which of two checkboxes is visible.
 */
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    public partial class BoolWithDefaultView : ReactiveUserControl<BoolWithDefaultViewModel>
    {
        public BoolWithDefaultView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.Bind(ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Item.LocalValue, v => v.cbLocal.IsChecked));
                // When IsDefault is true the editable local checkbox is hidden and the checkbox
                // mirroring DefaultValue is shown, and when it is false the reverse holds.
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.cbLocal.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.cbDefault.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Item.DefaultValue, v => v.cbDefault.IsChecked));
            });
        }
    }
}

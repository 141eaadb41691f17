/*
 * Chooses a lock mode for an item, either its inherited default or a local override, depending on
 * the IsDefault checkbox. Both combo boxes take their choices from the view model's
 * FilteredLockModes. Bindings made on activation keep the selected values, the lists and the
 * visibility in step with the item.
 */
using System.Reactive.Disposables;
using System.Windows;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Converters;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for LockModeWithDefaultView.xaml
    /// </summary>
    public partial class LockModeWithDefaultView : ReactiveUserControl<LockModeWithDefaultViewModel>
    {
        public LockModeWithDefaultView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.Bind(ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Item.LocalValue, v => v.comboLocal.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Item.DefaultValue, v => v.comboDefault.SelectedItem));
                // Both combos use the same filtered list, so the default value and the local
                // choice are offered from one set of modes.
                d(this.OneWayBind(ViewModel, vm => vm.FilteredLockModes, v => v.comboDefault.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.FilteredLockModes, v => v.comboLocal.ItemsSource));
                // With the plain mapping, the default combo shows only while IsDefault is true,
                // which is the opposite of the local combo.
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));
            });
        }
    }
}

/*
 * Edits an overwrite policy that can either follow a default or be set locally. The IsDefault
 * checkbox is bound two-way and decides which of the two combo boxes is visible.
 */
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Converters;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for OverwritePolicyWithDefaultView.xaml
    /// </summary>
    public partial class OverwritePolicyWithDefaultView : ReactiveUserControl<OverwritePolicyWithDefaultViewModel>
    {
        public OverwritePolicyWithDefaultView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.Bind(ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                // Only the local selection writes back to the item. The default combo below is
                // bound one-way and just mirrors DefaultValue.
                d(this.Bind(ViewModel, vm => vm.Item.LocalValue, v => v.comboLocal.SelectedItem));
                // The inverse hint means a true IsDefault hides the local combo.
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.Item.DefaultValue, v => v.comboDefault.SelectedItem));
            });
        }
    }
}

/*
 * Binds one option item's default flag and values to a checkbox and two combo boxes.
 */
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for RelayOptionWithDefaultView.xaml
    /// </summary>
    public partial class RelayOptionWithDefaultView : ReactiveUserControl<RelayOptionWithDefaultViewModel>
    {
        public RelayOptionWithDefaultView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                // Checking the box sets Item.IsDefault, which decides the visible combo: true
                // shows comboDefault and hides comboLocal, and false does the reverse.
                d(this.Bind(ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                d(this.Bind(ViewModel, vm => vm.Item.LocalValue, v => v.comboLocal.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, ReactiveUI.BooleanToVisibilityHint.Inverse));
                d(this.OneWayBind(ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));
                // This combo is bound one way, so it shows DefaultValue but never writes a
                // selection back.
                d(this.OneWayBind(ViewModel, vm => vm.Item.DefaultValue, v => v.comboDefault.SelectedItem));
            });

        }
    }
}

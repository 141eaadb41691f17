/*
 * Pairs a two-way checkbox for IsDefault with two combo boxes: the local value combo is editable
 * and two-way bound, while the default combo only mirrors DefaultValue.
 */
using Sytaro.LandeLin.ViewModels;
using System.Reactive.Disposables;

using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for RequestToExitOptionWithDefaultView.xaml
    /// </summary>
    public partial class RequestToExitOptionWithDefaultView : ReactiveUserControl<RequestToExitOptionWithDefaultViewModel>
    {
        public RequestToExitOptionWithDefaultView()
        {
            InitializeComponent();
            // Bindings live only while the control is activated; each one is handed to disposables
            // so that deactivation tears it down and leaves no subscription on the view model.
            this.WhenActivated(disposables =>
            {
                disposables(this.Bind(this.ViewModel, vm => vm.Item.IsDefault, v => v.cbIsDefault.IsChecked));
                disposables(this.Bind(this.ViewModel, vm => vm.Item.LocalValue, v => v.comboLocal.SelectedItem));
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboLocal.Visibility, BooleanToVisibilityHint.Inverse));
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.IsDefault, v => v.comboDefault.Visibility));
                disposables(this.OneWayBind(this.ViewModel, vm => vm.Item.DefaultValue, v => v.comboDefault.SelectedItem));

            });
        }
    }
}

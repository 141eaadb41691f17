/*
 * Code-behind for a dashboard that shows tile groups as tabs, bound to its view model through
 * ReactiveUI. The view model is held in a dependency property. Activation binds the header, the
 * tab items and the selected tab. If nothing is selected yet, it then picks the first group.
 */
using System.Windows;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    public partial class CloudSubDashboardView : IViewFor<ICloudSubDashboardViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(ICloudSubDashboardViewModel), typeof(CloudSubDashboardView), new PropertyMetadata(null));

        public ICloudSubDashboardViewModel ViewModel
        {
            get => (ICloudSubDashboardViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (ICloudSubDashboardViewModel)value;
        }

        public CloudSubDashboardView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.TileGroups, v => v.TileGroupTabs.ItemsSource));
                // The selection binding is two-way, so clicking a tab sets SelectedItem, and
                // setting SelectedItem in code moves the tab control.
                d(this.Bind(ViewModel, vm => vm.SelectedItem, v => v.TileGroupTabs.SelectedItem));

                // This runs after the selection binding exists, so assigning the first group also
                // selects its tab. At this point ViewModel must be non-null, and TileGroups must
                // hold at least one group, or the index throws.
                if (ViewModel.SelectedItem == null)
                    ViewModel.SelectedItem = ViewModel.TileGroups[0];
            });
        }
    }
}

/*
 * Wires a filter-group view to its view model once activated: the group's filters, nested
 * sub-groups, the add command, the logical operator and whether the filter grid shows.
 */
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
	public partial class DoorAdvancedFilterGroupView
	{
		public DoorAdvancedFilterGroupView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				// Mirroring ViewModel into DataContext lets plain XAML bindings see the same
				// object as these bindings.
				d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
				d(this.OneWayBind(ViewModel, vm => vm.FilterVMs, v => v.filters.ItemsSource));
				d(this.BindCommand(ViewModel, vm => vm.AddFilter, v => this.btnAddFilter));
				d(this.Bind(ViewModel, vm => vm.FilterGroup.LogicalOperator, v => v.comboOperator.SelectedItem)); 
				d(this.OneWayBind(ViewModel, vm => vm.FilterGroupVMs, v => v.subFilterGroups.ItemsSource));
				d(this.OneWayBind(ViewModel, vm => vm.ShowFilters, v => v.gridFilters.Visibility));

			});
		}
	}
}

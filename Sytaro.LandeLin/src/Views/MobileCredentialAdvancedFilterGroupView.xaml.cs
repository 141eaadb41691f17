/*
 * Shows one filter group: its filters, its nested sub-groups and the logical operator joining
 * them, plus a command to add a filter. Bindings are made when the control activates and disposed
 * through d when it deactivates. The ShowFilters flag shows or hides the filters grid, and the
 * view model sits in a dependency property that the IViewFor members share.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

using ReactiveUI;

using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
	/// <summary>
	/// Interaction logic for MobileCredentialAdvancedFilterGroupView.xaml
	/// </summary>
	public partial class MobileCredentialAdvancedFilterGroupView : UserControl, IViewFor<CredentialAdvancedFilterGroupViewModel>
	{
		public MobileCredentialAdvancedFilterGroupView()
		{
			InitializeComponent();

			this.WhenActivated(d =>
			{
				d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
				d(this.OneWayBind(ViewModel, vm => vm.FilterVMs, v => v.filters.ItemsSource));
				d(this.BindCommand(ViewModel, vm => vm.AddFilter, v => v.btnAddFilter));
				// This binding is two-way, so changing the combo writes the operator straight onto
				// the FilterGroup model.
				d(this.Bind(ViewModel, vm => vm.FilterGroup.LogicalOperator, v => v.comboOperator.SelectedItem));
				d(this.OneWayBind(ViewModel, vm => vm.FilterGroupVMs, v => v.subFilterGroups.ItemsSource));
				d(this.OneWayBind(ViewModel, vm => vm.ShowFilters, v => v.gridFilters.Visibility));
			});
		}

		#region ViewModel Dependency Property
		public static readonly DependencyProperty ViewModelProperty =
			DependencyProperty.Register("ViewModel", typeof(CredentialAdvancedFilterGroupViewModel), typeof(MobileCredentialAdvancedFilterGroupView), new PropertyMetadata(null));

		public CredentialAdvancedFilterGroupViewModel ViewModel
		{
			get { return (CredentialAdvancedFilterGroupViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		object IViewFor.ViewModel
		{
			get { return ViewModel; }
			set { ViewModel = (CredentialAdvancedFilterGroupViewModel)value; }
		}
		#endregion
	}
}

/*
 * WPF user control that edits one advanced-search filter group: its filters, its nested sub-groups
 * and the logical operator that joins them. All bindings are made on activation and released on
 * deactivation, with the view model held in a dependency property and mirrored into DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class AuditLogAdvancedFilterGroupView  : UserControl, IViewFor<AuditLogAdvancedFilterGroupViewModel>
    {
        public AuditLogAdvancedFilterGroupView()
        {

            InitializeComponent();

            // Each binding is handed to d, so it is disposed when the view deactivates and rebuilt
            // if it is activated again.
            this.WhenActivated(d =>
            {
                // Copying ViewModel into DataContext lets plain XAML bindings and item templates
                // see the same view model as the typed bindings.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.FilterVMs, v => v.filters.ItemsSource));
                d(this.BindCommand(ViewModel, vm => vm.AddFilter, v => v.btnAddFilter));
                // Two-way: choosing an operator in the combo writes it straight onto the group
                // model's LogicalOperator.
                d(this.Bind(ViewModel, vm => vm.FilterGroup.LogicalOperator, v => v.comboOperator.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.FilterGroupVMs, v => v.subFilterGroups.ItemsSource));
                d(this.OneWayBind(ViewModel, (vm => vm.ShowFilters), v => v.gridFilters.Visibility));

            });

        }

        /// <summary>
        /// Backing store for ViewModel, so the view model can be assigned through WPF binding or a
        /// host; it defaults to null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel),
            typeof(AuditLogAdvancedFilterGroupViewModel),
            typeof(AuditLogAdvancedFilterGroupView),
            new PropertyMetadata(null));

        public AuditLogAdvancedFilterGroupViewModel ViewModel
        {
            get => (AuditLogAdvancedFilterGroupViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // The cast throws if a non-null object of another type is assigned.
            set => ViewModel = (AuditLogAdvancedFilterGroupViewModel)value;
        }
    }
}

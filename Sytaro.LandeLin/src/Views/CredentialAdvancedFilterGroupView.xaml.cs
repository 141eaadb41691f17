/*
 * A WPF user control that displays one filter group. It shows the group's filters, an add-filter
 * button, a logical-operator combo box, nested subgroups, and a filters grid whose visibility
 * follows the view model. Its ReactiveUI bindings are created each time the view activates and
 * disposed when it deactivates. The view model is stored in a dependency property, exposed both
 * typed and through the untyped IViewFor interface, and copied to DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    public partial class CredentialAdvancedFilterGroupView : UserControl, ReactiveUI.IViewFor<CredentialAdvancedFilterGroupViewModel>
    {
        public CredentialAdvancedFilterGroupView()
        {
            InitializeComponent();
            
            // Every binding handed to d is disposed on deactivation, so the bindings never outlive
            // the view's active period.
            this.WhenActivated(d => {
                // Bind the ViewModel to the View
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                // Bind the filter group VM's filter collection to the filter control
                d(this.OneWayBind(ViewModel, vm => vm.FilterVMs, v => v.filters.ItemsSource));
                // Bind add filter command
                d(this.BindCommand(ViewModel, vm => vm.AddFilter, v => v.btnAddFilter));
                // Bind the operator
                d(this.Bind(ViewModel, vm => vm.FilterGroup.LogicalOperator, v => v.comboOperator.SelectedItem));
                // Bind subgroups
                d(this.OneWayBind(ViewModel, vm => vm.FilterGroupVMs, v => v.subFilterGroups.ItemsSource));
                // Bind filters visibility
                d(this.OneWayBind(ViewModel, vm => vm.ShowFilters, v => v.gridFilters.Visibility));
            });
        }

        #region ViewFor implementation

        /// <summary>
        /// The default is null, so the bindings have no source until a view model is assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
          DependencyProperty.Register("ViewModel", typeof(CredentialAdvancedFilterGroupViewModel), typeof(CredentialAdvancedFilterGroupView), new PropertyMetadata(null));

        // Provide strongly-typed view model property.
        public CredentialAdvancedFilterGroupViewModel ViewModel {
            get => (CredentialAdvancedFilterGroupViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        // explicit interface implementation
        object ReactiveUI.IViewFor.ViewModel {
            get => ViewModel;
            // A null value passes the cast unchanged, but an object of any other type throws
            // InvalidCastException.
            set => ViewModel = (CredentialAdvancedFilterGroupViewModel)value;
        }

        #endregion
    }
}

/*
 * Connects one advanced filter row to its view model on activation: the chosen search property and
 * rule, three value inputs (text box, drop-down, date picker) whose visibility the view model
 * drives, and a remove button.
 */
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views
{
    public partial class DoorAdvancedFilterView
    {
        public DoorAdvancedFilterView()
        {
            InitializeComponent();
            
            // Each binding goes to d so it is disposed when the view deactivates.
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.Bind(ViewModel, vm => vm.Filter.SearchProperty, v => v.comboProperty.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableUsingRules, v => v.comboUsingRule.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.Filter.SelectedRule, v => v.comboUsingRule.SelectedValue));
                // Which value input appears comes from view-model flags, so the view holds no
                // logic for choosing it.
                d(this.OneWayBind(ViewModel, vm => vm.ShowDropDown, v => v.comboValueOptions.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowTextBox, v=>v.txtSearchValue.Visibility));
                d(this.BindCommand(ViewModel, vm => vm.RemoveFilter, v => this.btnRemoveFilter));
                d(this.OneWayBind(ViewModel, vm => vm.SelectedPropertyValueOptions, v => v.comboValueOptions.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedPropertyValueOption, v => v.comboValueOptions.SelectedItem));
                d(this.Bind(ViewModel, vm => vm.SelectedDate, v => v.dateSearchValue.SelectedDate));
                d(this.OneWayBind(ViewModel, vm => vm.ShowDatePicker,v=>v.dateSearchValue.Visibility));
                d(this.Bind(ViewModel, vm => vm.Filter.SearchValue, v => v.txtSearchValue.Text));
            });
        }
    }
}

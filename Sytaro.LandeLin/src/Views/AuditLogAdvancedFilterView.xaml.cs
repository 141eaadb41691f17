/*
 * WPF user control for one audit-log filter row: a property to search, a rule chosen from the
 * rules available for it, and a value entered through a dropdown, text box or date picker. The
 * view model decides which of the three value editors is visible, and this view only binds them.
 * It exposes a remove command, and all bindings live only while the control is activated.
 */
using System.Windows;
using System.Windows.Controls;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

#pragma warning disable 169

namespace Sytaro.LandeLin.Views
{
    public partial class AuditLogAdvancedFilterView : UserControl, IViewFor<AuditLogAdvancedFilterViewModel>
    {
        public AuditLogAdvancedFilterView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                // Mirroring ViewModel into DataContext keeps any DataContext-based XAML bindings
                // in step with the typed bindings below.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                
                // Two-way, so picking a property writes Filter.SearchProperty, which the view
                // model can use to refresh the available rules and value options.
                d(this.Bind(ViewModel, vm => vm.Filter.SearchProperty, v => v.comboProperty.SelectedItem));
                d(this.OneWayBind(ViewModel, vm => vm.AvailableUsingRules, v => v.comboUsingRule.ItemsSource));
                // Binds SelectedValue rather than SelectedItem, so what reaches
                // Filter.SelectedRule depends on the combo's SelectedValuePath.
                d(this.Bind(ViewModel, vm => vm.Filter.SelectedRule, v => v.comboUsingRule.SelectedValue));
                // The dropdown, text box and date picker each take their visibility from a
                // separate view-model flag, so these flags control which editor the user sees.
                d(this.OneWayBind(ViewModel, vm => vm.ShowDropDown, v => v.comboValueOptions.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowTextBox, v => v.txtSearchValue.Visibility));
                d(this.BindCommand(ViewModel, vm => vm.RemoveFilter, v => v.btnRemoveFilter));
                // The options list is bound before the selected option so that the selection can
                // be matched against items already in the combo.
                d(this.OneWayBind(ViewModel, vm => vm.SelectedPropertyValueOptions, v => v.comboValueOptions.ItemsSource));
                d(this.Bind(ViewModel, vm => vm.SelectedPropertyValueOption, v => v.comboValueOptions.SelectedItem));
                d(this.Bind(ViewModel, vm => vm.SelectedDate, v => v.dateSearchValue.SelectedDate));
                d(this.OneWayBind(ViewModel, vm => vm.ShowDatePicker, v => v.dateSearchValue.Visibility));
                // The text box writes directly into Filter.SearchValue, while dropdown and date
                // values go through separate view-model properties.
                d(this.Bind(ViewModel, vm => vm.Filter.SearchValue, v => v.txtSearchValue.Text));

            });
        }

        /// <summary>
        /// Backing store for ViewModel so a host or binding can set it; null until assigned.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                nameof(ViewModel), 
                typeof(AuditLogAdvancedFilterViewModel), 
                typeof(AuditLogAdvancedFilterView), 
                new PropertyMetadata(null));

        public AuditLogAdvancedFilterViewModel ViewModel
        {
            get => (AuditLogAdvancedFilterViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (AuditLogAdvancedFilterViewModel)value;
        }
    }
}
#pragma warning restore 169

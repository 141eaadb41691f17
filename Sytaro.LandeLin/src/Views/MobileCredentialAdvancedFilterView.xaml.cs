/*
 * A WPF control for one advanced-filter row that ties a credential filter view model to its
 * property and rule combos, its value editors and its remove button through ReactiveUI bindings.
 * The view model lives in a dependency property. On activation it is also copied into DataContext.
 * Each binding's disposable goes to the activation scope, so all bindings are torn down when the
 * control deactivates. Each of the three value editors (dropdown, text box, date picker) has its
 * Visibility bound to its own Show flag on the view model.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;

namespace Sytaro.LandeLin.Views;

public partial class MobileCredentialAdvancedFilterView : UserControl, IViewFor<CredentialAdvancedFilterViewModel>
{
    /// <summary>
    /// Registers ViewModel as a dependency property so XAML or a view host can set it. Its default
    /// is null.
    /// </summary>
    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(nameof (ViewModel), typeof (CredentialAdvancedFilterViewModel), 
            typeof (MobileCredentialAdvancedFilterView), new PropertyMetadata(null));

    public CredentialAdvancedFilterViewModel ViewModel
    {
        get => (CredentialAdvancedFilterViewModel) GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    /// <summary>
    /// Non-generic IViewFor access used by ReactiveUI. The cast throws if the value is not a
    /// CredentialAdvancedFilterViewModel.
    /// </summary>
    object IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (CredentialAdvancedFilterViewModel) value;
    }

    public MobileCredentialAdvancedFilterView()
    {
        InitializeComponent();
        this.WhenActivated(d =>
        {
            // Mirrors ViewModel into DataContext so plain XAML bindings inside the control resolve
            // against the same view model.
            d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
            
            // This is a two-way binding, so picking a property in the combo writes straight into
            // Filter.SearchProperty.
            d(this.Bind(ViewModel, vm => vm.Filter.SearchProperty, v => v.comboProperty.SelectedItem));
            d(this.OneWayBind(ViewModel, vm => vm.AvailableUsingRules, v => v.comboUsingRule.ItemsSource));
            d(this.Bind(ViewModel, vm => vm.Filter.SelectedRule, v => v.comboUsingRule.SelectedValue));
            d(this.OneWayBind(ViewModel, vm => vm.ShowDropDown, v => v.comboValueOptions.Visibility));
            d(this.OneWayBind(ViewModel, vm => vm.ShowTextBox, v => v.txtSearchValue.Visibility));
           
            d(this.BindCommand(ViewModel, vm => vm.RemoveFilter, v => v.btnRemoveFilter));

            d(this.OneWayBind(ViewModel, vm => vm.SelectedPropertyValueOptions, v => v.comboValueOptions.ItemsSource));
            d(this.Bind(ViewModel, vm => vm.SelectedPropertyValueOption, v => v.comboValueOptions.SelectedItem));
            
            d(this.Bind(ViewModel, vm => vm.SelectedDate, v => v.dateSearchValue.SelectedDate));
            d(this.OneWayBind(ViewModel, vm => vm.ShowDatePicker, v => v.dateSearchValue.Visibility));
            // Two-way: each change to the text box's Text updates Filter.SearchValue.
            d(this.Bind(ViewModel, vm => vm.Filter.SearchValue, v => v.txtSearchValue.Text));
        });   
    }
}

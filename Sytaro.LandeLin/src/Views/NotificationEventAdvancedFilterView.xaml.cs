/*
 * Code-behind for a ReactiveUI view that edits one filter row of an advanced search: the property
 * to search, the rule to apply, a value entered through a text box, dropdown or date picker, and a
 * button that removes the row. All wiring happens when the view is activated. Each binding is
 * registered with the activation disposable, so it is torn down on deactivation and rebuilt on the
 * next activation. Which of the three value editors is shown follows the view model's ShowTextBox,
 * ShowDropDown and ShowDatePicker values.
 */
using Sytaro.Core.Common;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System.Reactive.Disposables;
using System.Windows;

namespace Sytaro.LandeLin.Views
{
    public partial class NotificationEventAdvancedFilterView : IViewFor<NotificationEventAdvancedFilterViewModel>
    {
        /// <summary>
        /// Backs ViewModel with a dependency property, so a view host or XAML binding can assign
        /// the view model; the registered name must stay "ViewModel" to match the CLR wrapper.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
           DependencyProperty.Register("ViewModel", typeof(NotificationEventAdvancedFilterViewModel), typeof(NotificationEventAdvancedFilterView), new PropertyMetadata(null));

        public NotificationEventAdvancedFilterViewModel ViewModel
        {
            get { return (NotificationEventAdvancedFilterViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// The hard cast means assigning an object of another type through IViewFor throws
        /// InvalidCastException, while null passes through.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (NotificationEventAdvancedFilterViewModel)value; }


        public NotificationEventAdvancedFilterView()
        {
            InitializeComponent();

            // The block runs on every activation, and each d(...) call hands a binding to
            // ReactiveUI for disposal on deactivation.
            this.WhenActivated(d =>
            {
                // Copying ViewModel into DataContext keeps any plain XAML bindings pointed at the
                // same object, including when ViewModel is replaced later.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                #region Bind Search Filter View Model
                //
                // Bind: SearchProperty Combo <= SearchFilter.SearchProperty
                // 
                d(this.Bind(ViewModel, vm => vm.Filter.SearchProperty, v => v.comboProperty.SelectedItem));
                //
                // Bind: UsingRule Combo <= SearchFilter.SelectedRule
                // 
                d(this.OneWayBind(ViewModel, vm => vm.AvailableUsingRules, v => v.comboUsingRule.ItemsSource));
                // The rule list is bound before the selection so the combo already holds its items
                // when the selected rule arrives; this combo binds SelectedValue while the others
                // bind SelectedItem.
                d(this.Bind(ViewModel, vm => vm.Filter.SelectedRule, v => v.comboUsingRule.SelectedValue));

                //
                // Bind: Value Options Combo <= ShowDropDown
                // 
                d(this.OneWayBind(ViewModel, vm => vm.ShowDropDown, v => v.comboValueOptions.Visibility));

                //
                // Bind: Value Text Box <= ShowTextBox
                // 
                d(this.OneWayBind(ViewModel, vm => vm.ShowTextBox, v => v.txtSearchValue.Visibility));

                //
                // Bind: Remove Filter Button <= Command
                // 
                d(this.BindCommand(ViewModel, vm => vm.RemoveFilter, v => v.btnRemoveFilter));

                //
                // Bind: SelectedOptions <= Selected Pair
                // 
                d(this.OneWayBind(ViewModel, vm => vm.SelectedPropertyValueOptions, v => v.comboValueOptions.ItemsSource));
                // As with the rule combo, the options list is bound before the selected option so
                // that the selection can be found among the items.
                d(this.Bind(ViewModel, vm => vm.SelectedPropertyValueOption, v => v.comboValueOptions.SelectedItem));

                //
                // Bind: Selected Date Value <= Selected Date
                // 
                d(this.Bind(ViewModel, vm => vm.SelectedDate, v => v.dateSearchValue.SelectedDate));

                //
                // Bind: Selected Date Picker <= ShowDatePicker
                // 
                d(this.OneWayBind(ViewModel, vm => vm.ShowDatePicker, v => v.dateSearchValue.Visibility));


                //
                // Bind: Text Box <= Search Value Text
                // 
                d(this.Bind(ViewModel, vm => vm.Filter.SearchValue, v => v.txtSearchValue.Text));
                #endregion
            });
        }
    }
}

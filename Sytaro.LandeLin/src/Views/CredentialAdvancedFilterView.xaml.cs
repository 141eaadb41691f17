using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.Core.Common;
using Sytaro.Core.Enums.AdvancedFilter;
using Sytaro.LandeLin.ViewModels;

namespace Sytaro.LandeLin.Views
{
    public partial class CredentialAdvancedFilterView : UserControl, ReactiveUI.IViewFor<CredentialAdvancedFilterViewModel>
    {
        public CredentialAdvancedFilterView()
        {
            InitializeComponent();
            
            // Everything passed to d is disposed on deactivation, which ends the two-way bindings
            // into Filter. comboUsingRule shows Item1 of each entry and selects by Item2, so
            // Filter.SelectedRule receives Item2, not the whole pair.
            this.WhenActivated(d => {
                // Bind the ViewModel to the View
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                // Bind the selected searchable property
                d(this.Bind(ViewModel, vm => vm.Filter.SearchProperty, v => v.comboProperty.SelectedItem));
                // Bind the available using rules
                d(this.OneWayBind(ViewModel, vm => vm.AvailableUsingRules, v => v.comboUsingRule.ItemsSource));
                // Bind the selected using rule
                d(this.Bind(ViewModel, vm => vm.Filter.SelectedRule, v => v.comboUsingRule.SelectedValue));
                // Bind the visibility of the drop-down
                d(this.OneWayBind(ViewModel, vm => vm.ShowDropDown, v => v.comboValueOptions.Visibility));
                // ShowDropDown, ShowTextBox and ShowDatePicker alone decide which value editors
                // appear. Nothing here hides one editor when another is shown.
                d(this.OneWayBind(ViewModel, vm => vm.ShowTextBox, v => v.txtSearchValue.Visibility));
                // Bind the remove command
                d(this.BindCommand(ViewModel, vm => vm.RemoveFilter, v => v.btnRemoveFilter));
                // Bind the fill in values of the drop-down (if applicable)
                d(this.OneWayBind(ViewModel, vm => vm.SelectedPropertyValueOptions, v => v.comboValueOptions.ItemsSource));
                // The drop-down choice and the date stay on the view model. Only the text box
                // writes straight into Filter.SearchValue.
                d(this.Bind(ViewModel, vm => vm.SelectedPropertyValueOption, v => v.comboValueOptions.SelectedItem));
                // Bind the selected date
                d(this.Bind(ViewModel, vm => vm.SelectedDate, v => v.dateSearchValue.SelectedDate));
                // Bind the visibility of the date picker
                d(this.OneWayBind(ViewModel, vm => vm.ShowDatePicker, v => v.dateSearchValue.Visibility));
                d(this.Bind(ViewModel, vm => vm.Filter.SearchValue, v => v.txtSearchValue.Text));
            });
        }

        #region ViewFor implementation

        public static readonly DependencyProperty ViewModelProperty =
          DependencyProperty.Register("ViewModel", typeof(CredentialAdvancedFilterViewModel), typeof(CredentialAdvancedFilterView), new PropertyMetadata(null));

        // Provide strongly-typed view model property.
        public CredentialAdvancedFilterViewModel ViewModel {
            get => (CredentialAdvancedFilterViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        // explicit interface implementation
        object ReactiveUI.IViewFor.ViewModel {
            get => this.ViewModel;
            // The cast throws for another view model type, while null passes.
            set => ViewModel = (CredentialAdvancedFilterViewModel)value;
        }

        #endregion
    }
}

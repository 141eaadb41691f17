/*
 * Binds a filter-group view model to this WPF control through ReactiveUI while it is active:
 * filters, sub-groups, an add-filter button, the group's logical operator and filter visibility.
 * All bindings are handed to the activation disposer and are released on deactivation. DataContext
 * mirrors ViewModel for plain XAML bindings.
 */
namespace Sytaro.LandeLin.Views
{
    using System.Reactive;
    using System.Windows;
    using System.Windows.Controls;
    using MahApps.Metro.Controls;
    using Sytaro.Core.Localization;
    using ReactiveUI;
    using Sytaro.LandeLin.ViewModels;
    using MahApps.Metro.Controls.Dialogs;

    ///<summary>
    /// NotificationEventAdvancedFilterGroupView.xaml
    ///</summary>
    public partial class NotificationEventAdvancedFilterGroupView : UserControl, IViewFor<NotificationEventAdvancedFilterGroupViewModel>
    {

        /// <summary>
        /// View model dependency registration
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(NotificationEventAdvancedFilterGroupViewModel), typeof(NotificationEventAdvancedFilterGroupView), new PropertyMetadata(default(PropertyChangedCallback)));
        /// <summary>
        /// NotificationEventAdvancedFilterGroupView Constructor
        /// </summary>
        public NotificationEventAdvancedFilterGroupView()
        {
            // Runs before activation so the named controls (filters, comboOperator,
            // subFilterGroups and the rest) exist when bound.
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(this.ViewModel, vm => vm.FilterVMs, v => v.filters.ItemsSource));
                d(this.BindCommand(this.ViewModel, vm => vm.AddFilter, v => v.btnAddFilter));
                // This is a two-way binding through the nested path FilterGroup.LogicalOperator,
                // so a combo selection writes straight into the group model.
                d(this.Bind(this.ViewModel, vm => vm.FilterGroup.LogicalOperator, v => v.comboOperator.SelectedItem));
                // Child filter groups are shown through their own items source, separate from the
                // filters above.
                d(this.OneWayBind(this.ViewModel, vm => vm.FilterGroupVMs, v => v.subFilterGroups.ItemsSource));
                // Visibility of the filters area follows ShowFilters for as long as the binding is
                // active.
                d(this.OneWayBind(this.ViewModel, vm => vm.ShowFilters, v => v.gridFilters.Visibility));

            });
        }

        /// <summary>
        /// View model
        /// </summary>
        public NotificationEventAdvancedFilterGroupViewModel ViewModel
        {
            get => (NotificationEventAdvancedFilterGroupViewModel)this.GetValue(ViewModelProperty);
            set => this.SetValue(ViewModelProperty, value);
        }
        /// <summary>
        /// This is the untyped accessor ReactiveUI uses. Assigning any other type throws
        /// InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (NotificationEventAdvancedFilterGroupViewModel)value!; }
    }
}

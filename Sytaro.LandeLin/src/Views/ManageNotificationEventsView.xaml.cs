/*
 * WPF user control that shows notification events in a grid and wires the grid, buttons and an
 * advanced-search panel to its view model through ReactiveUI bindings. The view model is held in a
 * dependency property, and every change to it is copied into DataContext. While the control is
 * active, each non-null view model triggers RefreshCommand to load events. The export button
 * writes the grid's contents to CSV.
 */
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.Views
{
    using ReactiveUI;
    using System;
    using System.Reactive;
    using System.Reactive.Disposables;
    using System.Reactive.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ManageNotificationEventsView
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
      Justification = "This is a Rx View it's highly coupled due to Binding boilerplate")]
    public partial class ManageNotificationEventsView :
      UserControl, IViewFor<ViewModels.IManageNotificationEventsViewModel>
    {
        /// <summary>
        /// Registered with a null default; OnViewModelChanged copies each new value into
        /// DataContext.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
          DependencyProperty.Register(nameof(ViewModel),
            typeof(ViewModels.IManageNotificationEventsViewModel),
            typeof(ManageNotificationEventsView),
            new PropertyMetadata(null, OnViewModelChanged));
        public ManageNotificationEventsView()
        {
            this.InitializeComponent();
            // Every binding passed to d is disposed when the control deactivates and recreated on
            // the next activation.
            this.WhenActivated(d =>
            {
                // Keeps DataContext in step with ViewModel while active, in addition to the
                // property-changed callback.
                d(this.WhenAnyValue(x => x.ViewModel)
                  .BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel,
                  vm => vm.Header,
                  v => v.header.ViewModel));

                d(this.OneWayBind(ViewModel,
                  vm => vm.NotificationEvents,
                  v => v.gridEvents.ItemsSource));

                // Two-way binding: selecting a row updates SelectedNotificationEvent, and setting
                // it in the view model selects the row.
                d(this.Bind(ViewModel,
                  vm => vm.SelectedNotificationEvent,
                  v => v.gridEvents.SelectedItem));

                d(this.BindCommand(ViewModel,
                  vm => vm.RefreshCommand,
                  v => v.btnExecuteReload));

                // The same RefreshCommand is also bound to keyRefresh, so refresh works from the
                // button or from that input.
                d(this.BindCommand(ViewModel,
                  vm => vm.RefreshCommand,
                  v => v.keyRefresh));

                d(this.BindCommand(ViewModel,
                  vm => vm.ViewAdvancedSearch,
                  v => v.btnViewAdvancedSearch));

                // With the Inverse hint, a true ShowAdvancedSearch hides the open button, while
                // the close button below becomes visible.
                d(this.OneWayBind(ViewModel,
                  vm => vm.ShowAdvancedSearch,
                  v => v.btnViewAdvancedSearch.Visibility,
                  BooleanToVisibilityHint.Inverse));

                d(this.BindCommand(ViewModel,
                  vm => vm.CloseAdvancedSearch,
                  v => v.btnCloseAdvancedSearch));

                d(this.OneWayBind(ViewModel,
                  vm => vm.ShowAdvancedSearch,
                  v => v.btnCloseAdvancedSearch.Visibility));

                d(this.BindCommand(ViewModel,
                  vm => vm.SaveAdvancedSearchCriteria,
                  v => v.btnSaveAdvancedSearchCriteria));

                d(this.OneWayBind(ViewModel,
                  vm => vm.SavedAdvancedSearchCriteriaList,
                  v => v.listSavedAdvancedSearchCriteria.ItemsSource));

                d(this.OneWayBind(ViewModel,
                  vm => vm.ShowAdvancedSearch,
                  v => v.gridAdvancedSearchActions.Visibility));

                // Standard and advanced action grids swap visibility on the same flag, so only one
                // set shows at a time.
                d(this.OneWayBind(ViewModel,
                  vm => vm.ShowAdvancedSearch,
                  v => v.gridStandardActions.Visibility,
                  BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(ViewModel,
                  vm => vm.AdvancedSearchVM,
                  v => v.advancedSearchVM.ViewModel));

                d(this.BindCommand(ViewModel,
                  vm => vm.SubmitAdvancedSearch,
                  v => v.btnSubmitAdvancedSearch));


                d(this.BindCommand(ViewModel,
                  vm => vm.LoadMore,
                  v => v.btnLoadMore));

                // WhenAnyValue emits the current value on subscription, so this refreshes on each
                // activation with a view model and again whenever a new non-null one is assigned.
                d(this.WhenAnyValue(x => x.ViewModel)
                  .Where(x => x != null)
                  .Select(_ => Unit.Default)
                  .InvokeCommand(this, x => x.ViewModel.RefreshCommand));

                d(this.OneWayBind(ViewModel,
                  vm => vm.NotificationEventDetailsViewModel,
                  v => v.assistanceActionDetailsHost.ViewModel));


            });

            // Attached outside WhenActivated, so the handler stays attached for the control's
            // whole lifetime.
            btnExport.Click += btnExport_Click;

            Focus();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            int[] columnsToExclude = { 0, 1 };

            // Spaces are stripped from the title for the file name, e.g. "Event Log" becomes
            // "EventLog"; grid columns 0 and 1 are left out of the export.
            GridExport.ExportToCSV(ViewModel.ExportTitle.Replace(" ", ""), gridEvents, columnsToExclude);
        }

        public ViewModels.IManageNotificationEventsViewModel ViewModel
        {
            get => (ViewModels.IManageNotificationEventsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        private static void OnViewModelChanged(
          DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Static callback; the as-cast and null check skip any object that is not this view.
            var vm = d as ManageNotificationEventsView;
            if (vm != null)
            {
                vm.DataContext = e.NewValue;
            }
        }

        /// <summary>
        /// Explicit IViewFor member lets ReactiveUI set the view model as object; a value of
        /// another type throws InvalidCastException on the cast.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel =
              (ViewModels.IManageNotificationEventsViewModel)value;
        }
    }
}

/*
 * Shows a grid of audit logs with refresh, load-more, CSV export and an advanced search panel, all
 * driven by the view model. On activation the view model becomes the DataContext, and the header,
 * grid, saved-criteria list and advanced search sub-view are bound, with buttons and a key binding
 * wired to view model commands. ShowAdvancedSearch switches between the standard and advanced
 * action groups, showing one and collapsing the other. Assigning a view model triggers a refresh
 * so the grid loads without user action, while export reads rows straight from the grid.
 */
using System;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using ReactiveUI;
using Sytaro.LandeLin.ViewModels;
using System.Reactive;
using System.Data;
using Sytaro.LandeLin.Support;
using Splat;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageLogsView.xaml
    /// </summary>
    public partial class ManageLogsView : UserControl, IViewFor<IManageLogsViewModel>, IEnableLogger
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IManageLogsViewModel), typeof(ManageLogsView), new PropertyMetadata(null));

        public ManageLogsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                d(this.OneWayBind(ViewModel, vm => vm.AuditLogs, v => v.gridAuditLogs.ItemsSource));

                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));
                // The same RefreshCommand is bound to a key binding, so refresh is reachable from
                // the keyboard as well as the button.
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.keyRefresh));
                d(this.BindCommand(ViewModel, vm => vm.ViewAdvancedSearch, v => v.btnViewAdvancedSearch));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.btnViewAdvancedSearch.Visibility, BooleanToVisibilityHint.Inverse)); //Hide advanced search if the advanced search screen is "shown'
                d(this.BindCommand(ViewModel, vm => vm.CloseAdvancedSearch, v => v.btnCloseAdvancedSearch));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.btnCloseAdvancedSearch.Visibility)); // Show close only when advanced search view is shown
                d(this.BindCommand(ViewModel, vm => vm.SaveAdvancedSearchCriteria, v => v.btnSaveAdvancedSearchCriteria));

                d(this.OneWayBind(ViewModel, vm => vm.SavedAdvancedSearchCriteriaList, v => v.listSavedAdvancedSearchCriteria.ItemsSource));

                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.gridAdvancedSearchActions.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.ShowAdvancedSearch, v => v.gridStandardActions.Visibility, BooleanToVisibilityHint.Inverse));

                d(this.OneWayBind(ViewModel, vm => vm.AuditLogAdvancedSearchVM, v => v.advancedSearchVM.ViewModel));
                d(this.BindCommand(ViewModel, vm => vm.SubmitAdvancedSearch, v => v.btnSubmitAdvancedSearch));

                d(this.BindCommand(ViewModel, vm => vm.LoadMoreAuditLogs, v => v.btnLoadMore));

                // Index 0 stands for local time and any other index for not local; for example
                // ShowLocalTime false selects index 1, and picking index 0 sets it back to true.
                d(this.Bind(ViewModel, vm => vm.ShowLocalTime, v => v.cmbTimeZone.SelectedIndex, b => b ? 0 : 1, i => i == 0));

                // Runs on every non-null ViewModel assignment, including a swap from one view
                // model to another; InvokeCommand only executes when the command can currently
                // execute.
                d(this.WhenAnyValue(x => x.ViewModel)
                .Where(x => x != null)
                .Select(_ => Unit.Default)
                .InvokeCommand(this, x => x.ViewModel.RefreshCommand));

                // Any value other than true collapses the video column.
                d(this.WhenAnyValue(x => x.ViewModel.EnableVideoIntegration)
                .Subscribe(x => VideoColumn.Visibility = x == true ? Visibility.Visible : Visibility.Collapsed));

            });

            // Wired outside WhenActivated with a plain event handler, so it stays attached for the
            // life of the control rather than per activation.
            btnExport.Click += btnExport_Click;

            this.Focus();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // Spaces are removed from ExportTitle before it is passed on, and the current
            // local-time and offset settings go with the grid.
            GridExport.ExportAuditLogsToCSV(this.ViewModel.ExportTitle.Replace(" ", ""), this.gridAuditLogs, ViewModel.ShowLocalTime, ViewModel.ShowTimeZoneOffset, null, null);
        }

        public IManageLogsViewModel ViewModel
        {
            get { return (IManageLogsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The untyped setter casts, so assigning an object that is not an IManageLogsViewModel
        /// throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IManageLogsViewModel)value; }
        }
    }
}

/*
 * A ReactiveUI view that lists audit logs, with date filtering, paging and CSV export. On
 * activation it binds the grid to AuditLogs, two-way binds the start and end date pickers, and
 * wires the filter, clear, refresh, reload-key and load-more commands. RefreshCommand runs
 * whenever a non-null view model is set, and also on a three-second timer. The video column's
 * visibility follows EnableVideoIntegration, and the time zone combo selects local or non-local
 * display. The export handler reads the current view model state when the button is clicked.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.IconPacks;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Splat;
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ViewUserLogsView.xaml
    /// </summary>
    public partial class ViewUserLogsView : UserControl, IViewFor<IViewUserLogsViewModel>, IEnableLogger
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel),
            typeof(IViewUserLogsViewModel),
            typeof(ViewUserLogsView),
            new PropertyMetadata(null));

        public IViewUserLogsViewModel ViewModel
        {
            get { return (IViewUserLogsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IViewUserLogsViewModel)value; }
        }

        public ViewUserLogsView()
        {
            InitializeComponent();

            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, v => v.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.AuditLogs, v => v.gridAuditLogs.ItemsSource));

                d(this.Bind(ViewModel, vm => vm.FilterStartDate, view => view.dateFilterStartDate.SelectedDateTime ));
                d(this.Bind(ViewModel, vm => vm.FilterEndDate, view => view.dateFilterEndDate.SelectedDateTime ));
                d(this.BindCommand(ViewModel, vm => vm.ApplyDateFilter, v => v.btnFilterDates ));
                d(this.BindCommand(ViewModel, vm => vm.ClearDateFilter, v => v.btnClearDates ));

                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));
                d(this.BindCommand(ViewModel, vm => vm.RefreshCommand, v => v.keyRefresh));
                d(this.BindCommand(ViewModel, vm => vm.LoadMoreAuditLogs, v => v.btnLoadMore));

                d(this.WhenAnyValue(x => x.ViewModel)
                        .Where(x => x != null)
                        .Select(_ => Unit.Default)
                        .InvokeCommand(this, x => x.ViewModel.RefreshCommand));

                // The first tick arrives immediately and one more follows every 3 seconds while
                // the view is active. Disposing the subscription through d stops the polling on
                // deactivation.
                d(Observable
                    .Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(3))
                    .Select(x => Unit.Default)
                    .Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.RefreshCommand));

                d(this.WhenAnyValue(x => x.ViewModel.EnableVideoIntegration).Subscribe(x =>
                {
                    VideoColumn.Visibility = x ? Visibility.Visible : Visibility.Collapsed;
                }));
                
                // Index 0 of cmbTimeZone maps to ShowLocalTime true, and any other index maps to
                // false. For example, selecting index 1 sets ShowLocalTime to false, and
                // ShowLocalTime false selects index 1.
                d(this.Bind(ViewModel, vm => vm.ShowLocalTime, v => v.cmbTimeZone.SelectedIndex, b => b ? 0 : 1, i => i == 0));
                this.Focus();
            });

            // The click handler is attached outside WhenActivated, so it is wired once per control
            // instance, not on each activation.
            btnExport.Click += btnExport_Click;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
             // Spaces are removed from Title to form the name argument, so a title of "User Logs"
             // gives "UserLogs". The grid, the time display settings and the credential name cache
             // are passed along with it.
             GridExport.ExportAuditLogsToCSV(ViewModel.Title.Replace(" ",""), gridAuditLogs, ViewModel.ShowLocalTime, ViewModel.ShowTimeZoneOffset, null, ViewModel.CredentialNameCache);
        }
    }
}

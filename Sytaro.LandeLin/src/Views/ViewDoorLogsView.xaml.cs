/*
 * Lists door audit logs from a ReactiveUI view model, with date filtering, paging, reload, remote
 * log pulls and CSV export. On activation it binds controls to view model properties and commands
 * and answers the view model's clear-logs-after-pull interaction with a localized yes/no dialog.
 * It also triggers RefreshCommand for each new non-null view model and on a three-second timer.
 * While the current door status holds a non-empty lock message id, it polls the latest tracker
 * item for that id every 600 ms. Activation subscriptions are disposed on deactivation, while the
 * export click handler is attached once in the constructor.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.ServiceModel;
using Sytaro.LandeLin.Support;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using Splat;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Sytaro.LandeLin.Views
{
    public partial class ViewDoorLogsView : UserControl, IViewFor<IViewDoorLogsViewModel>, IEnableLogger
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(IViewDoorLogsViewModel), typeof(ViewDoorLogsView), new PropertyMetadata(null));

        public IViewDoorLogsViewModel ViewModel
        {
            get => (IViewDoorLogsViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IViewDoorLogsViewModel)value;
        }

        public ViewDoorLogsView()
        {
            InitializeComponent();
            this.WhenActivated(d =>
            {
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                d(this.OneWayBind(ViewModel, vm => vm.AuditLogs, v => v.gridAuditLogs.ItemsSource));
                d(this.Bind(this.ViewModel, vm => vm.FilterStartDate, v => v.dateFilterStartDate.SelectedDateTime));
                d(this.Bind(this.ViewModel, vm => vm.FilterEndDate, v => v.dateFilterEndDate.SelectedDateTime));
                d(this.BindCommand(this.ViewModel, vm => vm.ApplyDateFilter, v => v.btnFilterDates));
                d(this.BindCommand(this.ViewModel, vm => vm.ClearDateFilter, v => v.btnClearDates));
                d(this.BindCommand(this.ViewModel, vm => vm.RefreshCommand, v => v.btnExecuteReload));
                // The same RefreshCommand drives both the reload button and keyRefresh.
                d(this.BindCommand(this.ViewModel, vm => vm.RefreshCommand, v => v.keyRefresh));
                d(this.BindCommand(this.ViewModel, vm => vm.LoadMoreAuditLogs, v => v.btnLoadMore));
                d(this.BindCommand(this.ViewModel, vm => vm.RemotePullLogs, v => v.btnPullLogs));
                // The boolean is turned into Visibility by ReactiveUI's default converter, so the
                // pull button is shown only while a bridge is available.
                d(this.OneWayBind(ViewModel, vm => vm.IsBridgeAvailable, v => v.btnPullLogs.Visibility));
                d(this.BindCommand(this.ViewModel, vm => vm.RequestExternalEventUpdate, v => v.btnPullExternalLogs));
                d(this.OneWayBind(ViewModel, vm => vm.HasExternalLogs, v => v.btnPullExternalLogs.Visibility));

                // Clear logs after pull dialog
                d(this.WhenAnyValue(x => x.ViewModel)
                    .Where(vm => vm != null)
                    .Select(vm => Observable.Create<Unit>(o => vm.ClearLogsAfterPullPrompt.RegisterHandler(async interaction =>
                {
                    // The dialog is shown over the application's main window, cast to the
                    // MetroWindow type that DialogManager works with.
                    var myWindow = Application.Current.MainWindow as MetroWindow;

                    var settings = new MetroDialogSettings()
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Yes", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("No", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    // Title, message and button texts are all looked up in the current UI culture.
                    var result = await DialogManager.ShowMessageAsync(
                        myWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("ClearLogsDialogTitle", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("ClearLogsDialogText", Sytaro.Core.Localization.TranslationSource.Instance.CurrentCulture),
                        MessageDialogStyle.AffirmativeAndNegative,
                        settings
                    );
                    // Yes sets the output to true, and No or dismissal sets it to false.
                    // Observable.Create returns the handler registration, so when Switch moves to
                    // a newer view model the old handler is unregistered.
                    interaction.SetOutput(result == MessageDialogResult.Affirmative);
                })))
                    .Switch()
                    .Subscribe());
                // Refreshes once each time a non-null view model is assigned.
                d(this.WhenAnyValue(x => x.ViewModel)
                    .Where(x => x != null)
                    .Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.RefreshCommand));

                // The timer fires immediately and then every 3 seconds. InvokeCommand runs a
                // command only while it can execute, so a tick that arrives during a running
                // refresh is skipped rather than queued.
                d(Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(3))
                    .Select(x => Unit.Default)
                    .Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.RefreshCommand));

                // The interval is cold, so each subscription made through Switch starts its own
                // 600 ms count from zero.
                var intervalObservable = Observable.Interval(TimeSpan.FromMilliseconds(600));

                // Watch for changes in the ViewModel's CurrentLockMessageUuid property
                d(this.WhenAnyValue(x => x.ViewModel.CurrentDoorStatusVM.CurrentLockMessageUuid)
                    .Select(x =>
                    {
                        // Guid.Empty means there is no lock message to track, so Never stops
                        // polling. Any change of id makes Switch drop the previous interval and
                        // start a new one.
                        if (x == Guid.Empty)
                        {
                            return Observable.Never<long>();
                        }
                        else
                        {
                            return intervalObservable;
                        }
                    })
                    .Switch()
                    .Select(_ => Unit.Default)
                    .InvokeCommand(this, x => x.ViewModel.CurrentDoorStatusVM.GetLatestLockMessageTrackerItemForUuidCommand));

                // The video column is visible only while video integration is enabled, and
                // collapsed otherwise.
                d(this.WhenAnyValue(x => x.ViewModel.EnableVideoIntegration).Subscribe(x => { VideoColumn.Visibility = x ? Visibility.Visible : Visibility.Collapsed; }));

                // true maps to index 0 and false to index 1. Going back, only index 0 gives true,
                // so index 1 or -1 for no selection both give false.
                d(this.Bind(this.ViewModel, vm => vm.ShowLocalTime, v => v.cmbTimeZone.SelectedIndex, b => b ? 0 : 1, i => (i == 0)));

                // Focus is taken once the activation bindings are in place.
                this.Focus();
            });

            // This is attached outside WhenActivated, so repeated activations do not add the
            // handler again.
            btnExport.Click += btnExport_Click;
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The title with every space removed is passed as the export name, together with the
            // grid and the view model's local-time and offset flags.
            GridExport.ExportAuditLogsToCSV(ViewModel.Title.Replace(" ", ""), gridAuditLogs, ViewModel.ShowLocalTime, ViewModel.ShowTimeZoneOffset);
        }
    }
}

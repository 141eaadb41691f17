/*
 * Shows the controller grid alongside embedded beacon and pending-controller views, all bound to
 * the view model while the view is active. On activation it binds the grid, the reload button and
 * the refresh key, answers the delete confirmation with a Yes/No Metro dialog, and starts two
 * polling timers. Deactivation deselects all controllers and stops the timers. The activation
 * registration is kept so Dispose can end it and clear the view model, and an export button writes
 * the grid to CSV.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using Sytaro.LandeLin.Views.Extensions;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Sytaro.Client.Entities;
using System.Reactive.Concurrency;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ManageControllersDynamicView.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
    public partial class ManageControllersDynamicView : IViewFor<IManageControllersDynamicViewModel>, IDisposable
    {
        /// <summary>
        /// Holds the WhenActivated registration so Dispose can end it.
        /// </summary>
        private CompositeDisposable disposables;
        public ManageControllersDynamicView()
        {
            InitializeComponent();
            disposables = new CompositeDisposable();
            this.HandleDisposableViewModel();
            var activeDisp = this.WhenActivated(d =>
            {
                d(this.OneWayBind(ViewModel, vm => vm.Controllers, v => v.gridControllers.ItemsSource));
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, v => v.DataContext));                
                d(this.BindCommand(ViewModel, vm => vm.ReloadCommand, v => v.btnExecuteReload));
                d(this.BindCommand(ViewModel, vm => vm.ReloadCommand, v => v.keyRefresh));

                // Two-way bindings pass the child view models into the embedded beacon and
                // pending-controller views.
                d(this.Bind(ViewModel, vm => vm.ManageBeaconsViewModel, v => v.beaconView.ViewModel));
                d(this.Bind(ViewModel, vm => vm.ManagePendingControllersViewModel, v => v.pendingView.ViewModel));

                d(ViewModel.ConfirmDelete.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;

                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Core.Properties.Resources.ResourceManager.GetString("Yes", TranslationSource.Instance.CurrentCulture),
                        NegativeButtonText = Core.Properties.Resources.ResourceManager.GetString("No", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    var r = await DialogManager.ShowMessageAsync(
                        metroWindow,
                        Core.Properties.Resources.ResourceManager.GetString("ControllerDeleteConfirm", TranslationSource.Instance.CurrentCulture),
                        Core.Properties.Resources.ResourceManager.GetString("ControllerDeleteConfirmDesc", TranslationSource.Instance.CurrentCulture),
                        MessageDialogStyle.AffirmativeAndNegative, settings);

                    // Only the Yes button confirms; any other way of closing the dialog counts as
                    // no.
                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));

                // Runs on deactivation, so leaving the view clears the controller selection.
                d(Disposable.Create(() =>
                {
                    ViewModel.DeselectAll.Execute();
                }));
                d(this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel));
                // Refreshes controllers at once and then every 3 seconds; InvokeCommand skips
                // ticks while the command cannot execute.
                d(Observable.Timer(
                        TimeSpan.FromSeconds(0),
                        TimeSpan.FromSeconds(3))
                    .Select(_ => Unit.Default)
                    .InvokeCommand(ViewModel, x => x.RefreshControllersCommand));

                // Refreshes beacons after 1 second and then every 2 seconds until deactivation.
                d(Observable.Timer(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2))
                        .Select(x => Unit.Default)
                        .Select(_ => Unit.Default)
                        .InvokeCommand(ViewModel, x => x.ManageBeaconsViewModel.RefreshCommand));

                // Takes keyboard focus on each activation.
                this.Focus();
            });
            // Disposing this registration stops activation handling, including the bindings and
            // timers set up above.
            disposables.Add(activeDisp);
            btnExport.Click += btnExport_Click;
        }

        /// <summary>
        /// Builds the file name from the view model's title with spaces removed, so "Manage
        /// Controllers" gives "ManageControllers", and passes column indexes 0 and 1 as hidden
        /// fields.
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            //exports the datagrid's list to a .csv file
            int[] hiddenFields = { 0, 1 };
            GridExport.ExportToCSV(ViewModel.Title.Replace(" ", ""), gridControllers, hiddenFields);
        }

        /// <summary>
        /// Backed by a dependency property so the view model can be set through XAML bindings.
        /// </summary>
        public IManageControllersDynamicViewModel ViewModel
        {
            get { return (IManageControllersDynamicViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
        /// <summary>
        /// Untyped ReactiveUI access; the setter's cast throws if the value is not an
        /// IManageControllersDynamicViewModel.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }
            set { ViewModel = (IManageControllersDynamicViewModel)value; }
        }

        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(IManageControllersDynamicViewModel), typeof(ManageControllersDynamicView), new PropertyMetadata(null));

        private void DataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Ends the activation registration, then sets ViewModel to null so the view releases its
        /// view model.
        /// </summary>
        public void Dispose()
        {
            if (disposables != null)
            {
                disposables.Dispose();
                ViewModel = null;
            }
        }
    }
}

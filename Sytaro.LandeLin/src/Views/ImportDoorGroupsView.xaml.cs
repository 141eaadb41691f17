/*
 * Runs the door group CSV import screen, binding load, import and save commands, loading
 * indicators and an error list to an IImportDoorGroupsViewModel. Each time the view model reports
 * a loaded CSV, the results grid's columns are rebuilt from template resources, the visible
 * properties of a sample import object and the custom field names. When the view model asks to
 * confirm an import, a message dialog shows the result text, can trigger a CSV export, and answers
 * whether OK was chosen.
 */
using DynamicData;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ImportDoorGroupsView.xaml
    /// </summary>
    public partial class ImportDoorGroupsView : UserControl, IViewFor<IImportDoorGroupsViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(nameof(ViewModel), typeof(IImportDoorGroupsViewModel), typeof(ImportDoorGroupsView), new PropertyMetadata(null));

        public IImportDoorGroupsViewModel ViewModel
        {
            get { return (IImportDoorGroupsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        object? IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (IImportDoorGroupsViewModel?)value;
        }

        /// <summary>
        /// Rebuilds every column from scratch, so repeated loads leave no stale columns; with no
        /// view model nothing changes, and with no results the grid ends up empty. Order is
        /// Actions, Status, property columns, then custom fields.
        /// </summary>
        private void UpdateDataGridColumns()
        {
            var vm = this.ViewModel;
            if (vm is null)
                return;

            // Clear columns
            gridImportDoors.Columns.Clear();

            // Build template columns if there are imported results
            var hasColumns = vm.ImportResults != null && vm.ImportResults.Any();
            if (hasColumns)
            {

                // The Actions and Status cells come from templates in the grid's own resources, so
                // their content is defined in XAML rather than here.
                var actionsTemplate = (DataTemplate)gridImportDoors.Resources["ActionsColumnTemplate"];
                var statusSummaryTemplate = (DataTemplate)gridImportDoors.Resources["StatusColumnTemplate"];

                var actionsColumn = new DataGridTemplateColumn
                {
                    Header = "Actions",
                    CellTemplate = actionsTemplate,
                };
                gridImportDoors.Columns.Add(actionsColumn);

                var statusSummaryColumn = new DataGridTemplateColumn
                {
                    Header = "Status",
                    CellTemplate = statusSummaryTemplate,
                };
                gridImportDoors.Columns.Add(statusSummaryColumn);

                // Sample an item to derive non-custom columns
                var sample = vm.ImportResults.LastOrDefault();
                // Property columns come from the runtime type of the last result's ImportObject
                // only; each binding path is prefixed with ImportObject because the grid rows are
                // the import results themselves.
                if (sample is not null)
                {
                    var properties = sample.ImportObject.GetType().GetProperties();
                    foreach (var prop in properties)
                    {
                        // A property gets a column only if ColumnVisibility holds its name with
                        // true; names missing from the dictionary are skipped, so it works as an
                        // allow list.
                        if (vm.ColumnVisibility.TryGetValue(prop.Name, out var visible) && visible)
                        {
                            // These names, compared case-insensitively, match ReactiveUI's
                            // ReactiveObject change-notification members and are excluded even
                            // when marked visible.
                            if (prop.Name.ToLower() != "changing" && prop.Name.ToLower() != "changed" && prop.Name.ToLower() != "thrownexceptions")
                            {
                                var col = new DataGridTextColumn
                                {
                                    Header = prop.Name,
                                    Binding = new Binding($"ImportObject.{prop.Name}"),
                                    Visibility = visible ? Visibility.Visible : Visibility.Collapsed,
                                };
                                gridImportDoors.Columns.Add(col);
                            }
                        }
                    }

                    // Add CustomFields columns
                    var cfColumns = vm.CustomFieldColumns
                        .Select(y => new DataGridTextColumn
                        {
                            Header = y,
                            IsReadOnly = true,
                            Binding = new Binding
                            {
                                Path = new PropertyPath("ImportObject.CustomFields[" + y + "]"),
                                Mode = BindingMode.OneWay
                            }
                        })
                        .Where(col => gridImportDoors.Columns.FirstOrDefault(x => Equals(x.Header, col.Header)) == null)
                        .ToList();

                    // Custom field columns are read-only, one-way and index
                    // ImportObject.CustomFields by name; a name equal to an existing column's
                    // header is dropped. Example: custom fields Zone and Name alongside a Name
                    // property column add only a Zone column.
                    gridImportDoors.Columns.AddRange(cfColumns);

                    gridImportDoors.Items.Refresh();
                    gridImportDoors.UpdateLayout();
                }
            }
        }

        public ImportDoorGroupsView()
        {
            InitializeComponent();

            // The existing comment's rebuild waits for HasCSVLoaded to be true, then throttles 100
            // ms on the main scheduler, so a burst of changes yields one rebuild on the UI thread.
            this.WhenActivated(d =>
            {
                // Rebuild columns once a CSV has been loaded
                d(this.WhenAnyValue(x => x.ViewModel.HasCSVLoaded).Where(x => x).Throttle(TimeSpan.FromMilliseconds(100), RxApp.MainThreadScheduler).ObserveOn(RxApp.MainThreadScheduler).Subscribe(x => UpdateDataGridColumns()));


                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));
                this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel);
                d(this.BindCommand(ViewModel, vm => vm.LoadCsvCommand, v => v.btnLoad));
                d(this.OneWayBind(ViewModel, vm => vm.ImportResults, v => v.gridImportDoors.ItemsSource));

                d(this.BindCommand(ViewModel, vm => vm.ImportCommand, v => v.btnImport));
                d(this.BindCommand(ViewModel, vm => vm.SaveCSVCommand, v => v.btnSaveCSV));
                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.lblLoading.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.progressBar.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.gridImportDoors.IsEnabled, x => !x));
                d(this.OneWayBind(ViewModel, vm => vm.ImportErrors, v => v.listErrors.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.HasImportErrors, v => v.expanderErrors.Visibility));

                // Reads ViewModel directly at activation, so a view model must already be set by
                // then.
                d(ViewModel.ImportConfirmation.RegisterHandler(async interaction =>
                {
                    var metroWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        FirstAuxiliaryButtonText = Core.Properties.Resources.ResourceManager.GetString("SaveResults", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };

                    MessageDialogResult r = await DialogManager.ShowMessageAsync(
                        metroWindow,
                        Core.Properties.Resources.ResourceManager.GetString("ImportSucceeded", TranslationSource.Instance.CurrentCulture),
                        interaction.Input,
                        MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary,
                        settings);

                    // The auxiliary button exports results and then still answers the interaction
                    // with false, as the negative button does; only OK answers true.
                    if (r == MessageDialogResult.FirstAuxiliary)
                    {
                        ViewModel.ExportToCsv();
                    }

                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }
    }
}

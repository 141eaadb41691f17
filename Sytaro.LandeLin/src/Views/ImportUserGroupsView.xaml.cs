/*
 * Shows a CSV import of user groups and wires the view model's commands, results, loading state
 * and errors to the controls each time the control is activated. When the view model reports a
 * loaded CSV, the grid's columns are rebuilt: two template columns, then one column per visible
 * property of the last result's import object, found by reflection, then one read-only column per
 * custom field name. A handler for the view model's import confirmation interaction shows a
 * message dialog, can start a CSV export, and reports back whether the user chose the affirmative
 * button.
 */
using DynamicData;
using Sytaro.LandeLin.ViewModels;
using ReactiveUI;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using Sytaro.Core.Localization;
using Sytaro.Client.Entities;

namespace Sytaro.LandeLin.Views
{
    /// <summary>
    /// Interaction logic for ImportUserGroupsView.xaml
    /// </summary>
    public partial class ImportUserGroupsView : UserControl, IViewFor<IImportUserGroupsViewModel>
    {
        public ImportUserGroupsView()
        {
            InitializeComponent();

            // Disposables passed to d are released on deactivation. The column rebuild runs only
            // on true values of HasCSVLoaded, so a later false leaves the existing columns in
            // place. The 100 ms throttle means a burst of true values causes one rebuild, after
            // 100 ms without a new one.
            this.WhenActivated(d =>
            {
                // Update columns when data is loaded
                d(this.WhenAnyValue(x => x.ViewModel.HasCSVLoaded)
                    .Where(x => x)
                    .Throttle(TimeSpan.FromMilliseconds(100), RxApp.MainThreadScheduler)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(x => UpdateDataGridColumns()));

                // Mirrors ViewModel into DataContext so bindings that go through DataContext see
                // the same object as the typed bindings below.
                d(this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext));

                this.OneWayBind(ViewModel, vm => vm.Header, v => v.header.ViewModel);

                d(this.BindCommand(ViewModel, vm => vm.LoadCsvCommand, v => v.btnLoad));
                d(this.OneWayBind(ViewModel, vm => vm.ImportResults, v => v.gridImportUserGroups.ItemsSource));
                d(this.BindCommand(ViewModel, vm => vm.ImportCommand, v => v.btnImport));
                d(this.BindCommand(ViewModel, vm => vm.SaveCSVCommand, v => v.btnSaveCSV));

                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.lblLoading.Visibility));
                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.progressBar.Visibility));
                // The converter inverts IsLoading, so the grid is disabled while a load is running
                // and enabled otherwise.
                d(this.OneWayBind(ViewModel, vm => vm.IsLoading, v => v.gridImportUserGroups.IsEnabled, x => !x));
                d(this.OneWayBind(ViewModel, vm => vm.ImportErrors, v => v.listErrors.ItemsSource));
                d(this.OneWayBind(ViewModel, vm => vm.HasImportErrors, v => v.expanderErrors.Visibility));

                // interaction.Input becomes the dialog's message text. The output is true only for
                // the affirmative (Ok) button. The auxiliary button exports the results first and
                // then answers false, as the negative button does.
                d(ViewModel.ImportConfirmation.RegisterHandler(async interaction =>
                {
                    // The as-cast yields null when the main window is not a MetroWindow.
                    var mainWindow = Application.Current.MainWindow as MetroWindow;
                    var settings = new MetroDialogSettings
                    {
                        AffirmativeButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Ok", TranslationSource.Instance.CurrentCulture),
                        FirstAuxiliaryButtonText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("SaveResults", TranslationSource.Instance.CurrentCulture),
                        ColorScheme = MetroDialogColorScheme.Theme
                    };
                    var r = await DialogManager.ShowMessageAsync(
                        mainWindow,
                        Sytaro.Core.Properties.Resources.ResourceManager.GetString("ImportSucceeded", TranslationSource.Instance.CurrentCulture),
                        interaction.Input,
                        MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary,
                        settings
                    );

                    // Export happens inside the handler before SetOutput, so the waiting caller
                    // resumes only after ExportToCsv returns.
                    if (r == MessageDialogResult.FirstAuxiliary)
                    {
                        ViewModel.ExportToCsv();
                    }

                    interaction.SetOutput(r == MessageDialogResult.Affirmative);
                }));
            });
        }

        /// <summary>
        /// Registered as a dependency property so ViewModel can be set through WPF binding; it
        /// defaults to null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(IImportUserGroupsViewModel), typeof(ImportUserGroupsView), new PropertyMetadata(null));

        public IImportUserGroupsViewModel ViewModel
        {
            get { return (IImportUserGroupsViewModel)GetValue(ViewModelProperty); }

            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The explicit cast in the setter throws InvalidCastException for a non-null value of
        /// another type, while null passes through.
        /// </summary>
        object IViewFor.ViewModel
        {
            get { return ViewModel; }

            set { ViewModel = (IImportUserGroupsViewModel)value; }
        }

        /// <summary>
        /// Clears every column first, so repeated calls rebuild from scratch instead of appending.
        /// A null view model leaves the grid untouched, and empty or null results leave it with no
        /// columns. Columns are added in a fixed order: Actions, Status, property columns, then
        /// custom fields.
        /// </summary>
        private void UpdateDataGridColumns()
        {
            var vm = this.ViewModel;
            if (vm == null) return;

            this.gridImportUserGroups.Columns.Clear();
            if (vm.ImportResults != null && vm.ImportResults.Any())
            {
                // Both cell templates are looked up by key in the grid's own resource dictionary.
                var actionsTemplate = (DataTemplate)this.gridImportUserGroups.Resources["ActionsColumnTemplate"];
                var statusTemplate = (DataTemplate)this.gridImportUserGroups.Resources["StatusColumnTemplate"];

                var actionColumn = new DataGridTemplateColumn
                {
                    Header = "Actions",
                    CellTemplate = actionsTemplate
                };
                this.gridImportUserGroups.Columns.Add(actionColumn);

                var statusColumn = new DataGridTemplateColumn
                {
                    Header = "Status",
                    CellTemplate = statusTemplate
                };
                this.gridImportUserGroups.Columns.Add(statusColumn);

                // Use the last result's object as template for the columns
                var taskList = vm.ImportResults.LastOrDefault()?.ImportObject.GetType().GetProperties();
                // Properties come from the runtime type of the last result's import object only,
                // so every column binds by that type's property names.
                if (taskList != null)
                {
                    // Create a column for each visible property
                    foreach (var property in taskList)
                    {
                        // TryGetValue leaves isVisible false when the name is missing. So only
                        // properties mapped to true get a column: with {Name: true, Id: false},
                        // Name is shown, while Id and any unmapped property are not.
                        vm.ColumnVisibility.TryGetValue(property.Name, out bool isVisible);
                        if (isVisible)
                        {
                            // Skips ReactiveObject's notification members (Changing, Changed,
                            // ThrownExceptions), compared case-insensitively.
                            if (property.Name.ToLower() != "changing"
                                && property.Name.ToLower() != "changed"
                                && property.Name.ToLower() != "thrownexceptions")
                            {
                                var newColumn = new DataGridTextColumn
                                {
                                    Header = property.Name,
                                    Binding = new System.Windows.Data.Binding("ImportObject." + property.Name),
                                    Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed
                                };
                                this.gridImportUserGroups.Columns.Add(newColumn);
                            }
                        }
                    }
                    // Each custom field binds one-way through the indexer path
                    // ImportObject.CustomFields[name]. The Where drops a field whose header equals
                    // an existing column header, using case-sensitive string equality. For
                    // example, a field named Status is skipped, but one named status is kept.
                    var customFieldColumns = vm.CustomFieldColumns
                                           .Select(y => new DataGridTextColumn
                                           {
                                               Header = y,
                                               Binding = new System.Windows.Data.Binding
                                               {
                                                   Path = new PropertyPath($"ImportObject.CustomFields[{y}]"), // Dynamically generate the path
                                                   Mode = System.Windows.Data.BindingMode.OneWay
                                               },
                                               IsReadOnly = true
                                           })
                                           .Where(col => this.gridImportUserGroups.Columns.FirstOrDefault(x => Equals(x.Header, col.Header)) == null).ToList();


                    this.gridImportUserGroups.Columns.AddRange(customFieldColumns);

                    // Refresh regenerates the row views so the new columns show values for
                    // existing items, and UpdateLayout forces the layout pass right away.
                    this.gridImportUserGroups.Items.Refresh();
                    this.gridImportUserGroups.UpdateLayout();
                }
            }
        }
    }
}

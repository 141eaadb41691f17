using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;
using DynamicData;
using ReactiveUI;
using Splat;
using Sytaro.Client.Entities;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.Properties;
using Sytaro.LandeLin.Support;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// What the user and user group import screens share: a CSV file read into rows ready for
    /// import (a row without an external id gets a new one), each row imported through the
    /// provider with the status it returns, and the imported and skipped rows saved as CSV.
    /// </summary>
    public abstract class CsvImportViewModel<T> : ReactiveObject, IRoutableViewModel where T : class
    {
        private readonly SourceList<ImportResults<T>> _importResultCache = new SourceList<ImportResults<T>>();
        private readonly SourceList<ImportIssue> _importErrorCache = new SourceList<ImportIssue>();
        private readonly SelectionController<T> _selectionController = new SelectionController<T>();
        private readonly ReadOnlyObservableCollection<ImportResults<T>> _importResults;
        private readonly ReadOnlyObservableCollection<ImportIssue> _importErrors;
        private readonly ReadOnlyObservableCollection<T> _selectedItems;
        private readonly ObservableAsPropertyHelper<bool> _hasImportErrors;
        private readonly ObservableAsPropertyHelper<bool> _isLoading;
        private HeaderViewModel _header;
        private string _filePath;
        private bool _hasCSVLoaded;
        private string[] _customFieldColumns = new string[0];

        protected CsvImportViewModel(IScreen screen, string backText)
        {
            HostScreen = screen;
            Header = new HeaderViewModel(screen) { Breadcrumbs = Breadcrumbs, BackText = backText };
            ColumnVisibility = typeof(T).GetProperties().ToDictionary(p => p.Name, p => p.Name != "CustomFields");

            _importResultCache.Connect().ObserveOn(RxApp.MainThreadScheduler).Bind(out _importResults).Subscribe();
            _importErrorCache.Connect().ObserveOn(RxApp.MainThreadScheduler).Bind(out _importErrors).Subscribe();
            _selectionController.SelectedItems.Connect().ObserveOn(RxApp.MainThreadScheduler).Bind(out _selectedItems).Subscribe();
            _hasImportErrors = _importErrorCache.CountChanged.Select(count => count > 0).ToProperty(this, x => x.HasImportErrors);

            LoadCsvCommand = ReactiveCommand.Create(() =>
            {
                var dialog = new Microsoft.Win32.OpenFileDialog { DefaultExt = ".csv", Filter = "CSV (*.csv)|*.csv" };
                return dialog.ShowDialog().GetValueOrDefault() ? dialog.FileName : null;
            });
            LoadCsvCommand.Where(path => !string.IsNullOrEmpty(path)).Subscribe(path => FilePath = path);
            ReadCsvCommand = ReactiveCommand.CreateFromTask<string, Unit>(async path =>
            {
                HasCSVLoaded = false;
                var rows = await Task.Run(() => ReadRows(path));
                _importResultCache.Edit(list =>
                {
                    list.Clear();
                    list.AddRange(rows.Select(row => new ImportResults<T>(row, ImportStatus.ReadyForImport)));
                });
                HasCSVLoaded = true;
                return Unit.Default;
            });
            this.WhenAnyValue(x => x.FilePath).Where(path => !string.IsNullOrEmpty(path)).InvokeCommand(ReadCsvCommand);

            ImportCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                var results = new CustomObservableCollection<ImportResults<T>>();
                foreach (var row in _importResultCache.Items.Where(x => x.ImportStatus == ImportStatus.ReadyForImport).ToList())
                {
                    results.Add(await ImportAsync(row.ImportObject));
                }
                _importResultCache.Edit(list =>
                {
                    list.Clear();
                    list.AddRange(results);
                });
                await ImportConfirmation.Handle(string.Format(Resources.ResourceManager.GetString("ImportResultsMessage", TranslationSource.Instance.CurrentCulture) ?? "{0} / {1}",
                    results.Count(x => x.ImportStatus == ImportStatus.Imported || x.ImportStatus == ImportStatus.Updated), results.Count));
                return results;
            }, this.WhenAnyValue(x => x.ImportResults.Count, count => count > 0));
            _isLoading = ReadCsvCommand.IsExecuting.CombineLatest(ImportCommand.IsExecuting, (read, import) => read || import).ToProperty(this, x => x.IsLoading);

            SaveCSVCommand = ReactiveCommand.Create(ExportToCsv);
            RemoveRowCommand = ReactiveCommand.Create<ImportResults<T>, Unit>(row =>
            {
                _importResultCache.Remove(row);
                return Unit.Default;
            });

            foreach (var command in new IHandleObservableErrors[] { LoadCsvCommand, ReadCsvCommand, ImportCommand, SaveCSVCommand })
            {
                command.ThrownExceptions.Subscribe(ex =>
                {
                    _importErrorCache.Add(new ImportIssue { ErrorText = ex.Message });
                    this.Log().ErrorException("Error importing " + typeof(T).Name, ex);
                });
            }
        }

        /// <summary>
        /// The import of one row by the section's provider.
        /// </summary>
        protected abstract Task<ImportResults<T>> ImportAsync(T row);

        /// <summary>
        /// The row's external id (a new one when the file leaves it empty).
        /// </summary>
        protected abstract void EnsureExternalId(T row);

        /// <summary>
        /// The class map of the rows, for the file's columns that are no property of the row.
        /// </summary>
        protected virtual ClassMap CreateClassMap(string[] customFieldColumns) => null;

        public abstract string Title { get; }

        public IEnumerable<string> Breadcrumbs => new List<string> { Title };

        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }

        public ReadOnlyObservableCollection<ImportResults<T>> ImportResults => _importResults;

        public ReadOnlyObservableCollection<ImportIssue> ImportErrors => _importErrors;

        protected ReadOnlyObservableCollection<T> SelectedItems => _selectedItems;

        public IAttachedSelector Selector => _selectionController;

        public string[] CustomFieldColumns
        {
            get => _customFieldColumns;
            private set => this.RaiseAndSetIfChanged(ref _customFieldColumns, value);
        }

        public Dictionary<string, bool> ColumnVisibility { get; set; }

        public string FilePath
        {
            get => _filePath;
            private set => this.RaiseAndSetIfChanged(ref _filePath, value);
        }

        public bool HasCSVLoaded
        {
            get => _hasCSVLoaded;
            private set => this.RaiseAndSetIfChanged(ref _hasCSVLoaded, value);
        }

        public bool HasImportErrors => _hasImportErrors.Value;

        public bool IsLoading => _isLoading.Value;

        public Interaction<string, bool> ImportConfirmation { get; } = new Interaction<string, bool>();

        public ReactiveCommand<Unit, string> LoadCsvCommand { get; }

        public ReactiveCommand<string, Unit> ReadCsvCommand { get; }

        public ReactiveCommand<Unit, CustomObservableCollection<ImportResults<T>>> ImportCommand { get; }

        public ReactiveCommand<Unit, Unit> SaveCSVCommand { get; }

        protected ReactiveCommand<ImportResults<T>, Unit> RemoveRowCommand { get; }

        public IScreen HostScreen { get; }

        public abstract string UrlPathSegment { get; }

        /// <summary>
        /// Saves the rows with their import status to a CSV file the operator picks.
        /// </summary>
        public void ExportToCsv()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = string.Format("{0}_{1:yyyy-MM-dd-HHmmss}", Resources.ResourceManager.GetString("ImportResultsFileName", TranslationSource.Instance.CurrentCulture), DateTime.Now),
                AddExtension = true,
                DefaultExt = ".csv",
            };
            if (!dialog.ShowDialog().GetValueOrDefault())
                return;
            using (var writer = new StreamWriter(dialog.FileName))
            using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture))
            {
                csv.WriteRecords(_importResultCache.Items.Select(x => new { x.ImportStatus, Row = x.ImportObject }));
            }
        }

        private List<T> ReadRows(string path)
        {
            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                HeaderValidated = null,
                MissingFieldFound = null,
                ReadingExceptionOccurred = ex =>
                {
                    _importErrorCache.Add(new ImportIssue { ErrorText = ex.Exception.Message });
                    return false;
                },
            };
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            using (var csv = new CsvReader(reader, config))
            {
                csv.Read();
                csv.ReadHeader();
                var properties = typeof(T).GetProperties().Select(p => p.Name).ToList();
                CustomFieldColumns = csv.HeaderRecord.Where(x => !properties.Contains(x) && !x.Contains("*")).ToArray();
                var map = CreateClassMap(CustomFieldColumns);
                if (map != null)
                    csv.Context.RegisterClassMap(map);
                var rows = csv.GetRecords<T>().ToList();
                rows.ForEach(EnsureExternalId);
                return rows;
            }
        }
    }
}

/*
 * Drives a door-import screen: the user picks a CSV file, its rows are parsed into ImportDoorDTO
 * records, each record is checked against the doors already held by the door provider, and the
 * rows ready for import are sent to the provider one at a time. Setting FilePath starts the read
 * pipeline, which fills a keyed source cache that the grid binds to through ImportResults, while
 * row-level parse errors go to a separate list that drives HasImportErrors. ColumnVisibility and
 * CustomFieldColumns are rebuilt on every read so the grid can hide columns missing from the file
 * and show extra custom columns. After an import, the provider is refreshed, a confirmation
 * message is shown through an interaction, and the router replaces this screen with the door
 * management view.
 */
using DynamicData;
using DynamicData.Binding;
using CsvHelper;
using CsvHelper.Configuration;

using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using Sytaro.Client.Entities;
using Sytaro.Client.Entities.DTO;
using Sytaro.LandeLin.ViewModels.CsvImport;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Windows.Media.Animation;

namespace Sytaro.LandeLin.ViewModels
{
  internal class ImportDoorsViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger, IImportDoorsViewModel, IContainsHeader
  {
    #region Backing Fields

    /// <summary>
    /// Exposed through Selector so the view can attach its grid selection to this controller.
    /// </summary>
    readonly SelectionController<ImportDoorDTO> _selectionController = new SelectionController<ImportDoorDTO>();
    private HeaderViewModel _header;
    private string _filePath;
    private bool _hasCSVLoaded;
    private readonly ReadOnlyObservableCollection<ImportDoorDTO> _selectedDoors;
    private readonly ReadOnlyObservableCollection<ImportResults<ImportDoorDTO>> _importResults;
    /// <summary>
    /// Extra CSV headers found on the last read, that is, headers that match no ImportDoorDTO
    /// property and contain no asterisk; empty until a file is read.
    /// </summary>
    private string[] _customFieldColumns = new string[] { };
    #endregion

    private IDoorProvider _doorProvider;

    /// <summary>
    /// Filled only by the ImportCommand result handler when an import returns at least one result,
    /// and read by ExportToCsv; it stays null until then.
    /// </summary>
    private CustomObservableCollection<ImportResults<ImportDoorDTO>> _importResultsList;

    /// <summary>
    /// Rows of the import grid, keyed by ExternalId, so a later row with the same ExternalId
    /// replaces the earlier one instead of adding a second row.
    /// </summary>
    SourceCache<ImportResults<ImportDoorDTO>, string> importResultCache;

    /// <summary>
    /// Messages for CSV rows that failed to parse; cleared at the start of each CSV read.
    /// </summary>
    SourceList<ImportIssue> importErrorCache;

    private readonly ReadOnlyObservableCollection<ImportIssue> _importErrors;

    private readonly ObservableAsPropertyHelper<bool> _hasImportErrors;

    /// <summary>
    /// Maps a column name to whether the grid shows it; entries are changed in place while reading,
    /// and that raises no property change, because only assigning a new dictionary goes through
    /// RaiseAndSetIfChanged.
    /// </summary>
    private Dictionary<string, bool> _columnVisibility;

    private readonly ObservableAsPropertyHelper<bool> _isLoading;

    ReactiveCommand<Door, GenericSaveEventArgs> SaveCommand;

    ReactiveCommand<Unit, Unit> ReadCsv;

    Interaction<string, bool> _importConfirmation;

    /// <summary>
    /// Looked up on every read, so the title follows the current UI culture.
    /// </summary>
    public string Title => Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorsImportDoors", TranslationSource.Instance.CurrentCulture);

    public IEnumerable<string> Breadcrumbs => new List<string> { Title };
    public HeaderViewModel Header
    {
      get => _header;
      set => this.RaiseAndSetIfChanged(ref _header, value);
    }

    /// <summary>
    /// Path to import file
    /// </summary>
    public string FilePath
    {
      get => _filePath;
      set => this.RaiseAndSetIfChanged(ref _filePath, value);
    }

    public bool HasCSVLoaded
    {
      get => _hasCSVLoaded;
      set => this.RaiseAndSetIfChanged(ref _hasCSVLoaded, value);
    }

    public ReadOnlyObservableCollection<ImportDoorDTO> SelectedDoors => _selectedDoors;

    public IAttachedSelector Selector => _selectionController;

    /// <summary>
    /// Command to open the csv import file dialog
    /// </summary>
    public ReactiveCommand<Unit, string> LoadCsvCommand { get; private set; }

    /// <summary>
    /// Command to save the grid view to csv
    /// </summary>
    public ReactiveCommand<Unit, Unit> SaveCSVCommand { get; private set; }

    /// <summary>
    /// Command to import the doors into the database
    /// </summary>
    public ReactiveCommand<Unit, CustomObservableCollection<ImportResults<ImportDoorDTO>>> ImportCommand { get; private set; }

    /// <summary>
    /// Command to refresh the doors from the database and
    /// update the provider value
    /// </summary>
    public ReactiveCommand<Unit, Unit> RefreshDoorData { get; private set; }

    /// <summary>
    /// Command to edit a Door on the import column list
    /// </summary>
    public ReactiveCommand<ImportDoorDTO, Unit> EditDoorCommand { get; private set; }

    /// <summary>
    /// Command to remove a Door from the import column list
    /// </summary>
    public ReactiveCommand<ImportResults<ImportDoorDTO>, Unit> RemoveDoorCommand { get; private set; }

    public ReadOnlyObservableCollection<ImportResults<ImportDoorDTO>> ImportResults => _importResults;

    public Interaction<string, bool> ImportConfirmation => _importConfirmation;

    public string[] CustomFieldColumns
    {
      get => _customFieldColumns;
      set => this.RaiseAndSetIfChanged(ref _customFieldColumns, value);
    }

    public ReadOnlyObservableCollection<ImportIssue> ImportErrors => _importErrors;

    /// <summary>
    /// Did import have any errors
    /// </summary>
    public bool HasImportErrors => _hasImportErrors.Value;

    /// <summary>
    /// Dynamic column visibility
    /// </summary>
    public Dictionary<string, bool> ColumnVisibility
    {
      get => _columnVisibility;
      set => this.RaiseAndSetIfChanged(ref _columnVisibility, value);
    }

    /// <summary>
    /// Indicates if any work is being loaded
    /// </summary>
    public bool IsLoading => _isLoading.Value;

    #region Constructors

    public ImportDoorsViewModel(IScreen screen,  IDoorProvider doorProvider)
    {
      // Uses the Splat locator as a fallback when no provider is passed in.
      _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();

      Header = new HeaderViewModel(screen);
      Header.Breadcrumbs = Breadcrumbs;
      Header.BackText = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Doors", TranslationSource.Instance.CurrentCulture);

      HostScreen = screen;
      ColumnVisibility = new Dictionary<string, bool>();

      // Every public ImportDoorDTO property starts out visible; CustomFields is then hidden
      // because extra columns are shown separately through CustomFieldColumns.
      foreach (var prop in typeof(ImportDoorDTO).GetProperties())
      {
        ColumnVisibility[prop.Name] = true;
      }
      ColumnVisibility["CustomFields"] = false;
      
      // Setup source cache list that binds to the grid

      // Setup Import Results Collection
      importResultCache = new SourceCache<ImportResults<ImportDoorDTO>, string>(x => x.ImportObject.ExternalId);

      // One connection feeds the grid binding below; ObserveOn moves cache changes made on
      // background threads onto the UI thread before they reach the bound collection.
      var importResults = importResultCache.Connect();

      importResults.ObserveOn(RxApp.MainThreadScheduler)
        .Bind(out _importResults)
        .DisposeMany()
        .Subscribe();

      // Setup Import Error Collection
      importErrorCache = new SourceList<ImportIssue>();

      // The same connection is used twice: once for the bound error list and once to derive
      // HasImportErrors from the item count.
      var importErrors = importErrorCache.Connect();

      importErrors.ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out _importErrors)
                    .DisposeMany()
                    .Subscribe();

      // Determine if there are any import errors
      _hasImportErrors = importErrors.Count()
        .Select(x => x > 0)
        .ObserveOn(RxApp.MainThreadScheduler)
        .ToProperty(this, x => x.HasImportErrors);

      // Logs each change of HasImportErrors; it has no effect on state.
      this.WhenAnyValue(x => x.HasImportErrors)
        .Subscribe(x =>
        {
          LogHost.Log(this).Info($"HasImportErrors? {x}");
        });

      // Shows the file dialog and stores the chosen path; an empty path from a cancelled dialog is
      // filtered out before ReadCsv runs.
      LoadCsvCommand = ReactiveCommand.CreateFromTask(async _ =>
      {
        var fileName = await OpenFileAsync();
        FilePath = fileName;
        return fileName;
      });



      LoadCsvCommand.Subscribe(x =>
      {
        Console.WriteLine("LoadCsvCommand complete");
      });

      // Failures while picking the file are shown to the user in a localized message box and
      // logged.
      LoadCsvCommand.ThrownExceptions
        .Subscribe(ex =>
          {
            System.Windows.Forms.MessageBox.Show(
            string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("ImportErrorLoad", TranslationSource.Instance.CurrentCulture), ex.Message));

            LogHost.Log(this).ErrorException("Error loading csv", ex);
          });

      SaveCSVCommand = ReactiveCommand.Create(() =>
      {
        SaveImportGridToCsv();
      });

      SaveCSVCommand.Subscribe();

      // Reading runs through a command so its IsExecuting stream feeds IsLoading and its
      // exceptions reach ThrownExceptions.
      ReadCsv = ReactiveCommand.CreateFromTask(async _ =>
      {
        await ReadCSV();
      });

      // Marks the grid as loaded only after a read finishes without throwing.
      ReadCsv.Subscribe(a =>
        {
          HasCSVLoaded = true;
        });

      // Any exception rethrown from ProcessCsv lands here, is shown in a message box and is
      // logged; HasCSVLoaded then stays false.
      ReadCsv.ThrownExceptions
        .Subscribe(ex =>
          {
            System.Windows.Forms.MessageBox.Show(
            string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("ImportErrorRead", TranslationSource.Instance.CurrentCulture), ex.Message));

            LogHost.Log(this).ErrorException("Error reading csv", ex);
          });

      // Read CSV only if the filepath is updated and not empty and convert to item source
      this.WhenAnyValue(x => x.FilePath)
        .Where(x => x != null && x != string.Empty)
        .Select(_ => Unit.Default)
        .InvokeCommand(this, x => x.ReadCsv);

      // Interaction to show status message on import completion
      _importConfirmation = new Interaction<string, bool>();

      // Can execute import command only if CSV imported
      var canImport = this.WhenAnyValue(x => x.ImportResults.Count, x => x > 0);

      // Available only while the grid has rows. Rows are sent to the provider one after another,
      // each await finishing before the next starts, and only rows with status ReadyForImport are
      // sent; Skipped or other rows are left out of the returned collection.
      ImportCommand = ReactiveCommand.CreateFromTask(async () =>
      {
        // The settings are read here but not otherwise used in this command.
        var settingsProvider = Locator.Current.GetService<ISettingsProvider>();

        var settings = settingsProvider.GetApplicationConfiguration();

        var importResultsList = new CustomObservableCollection<ImportResults<ImportDoorDTO>>();
        
        foreach (var item in importResultCache.Items)
        {
          if (item.ImportStatus == ImportStatus.ReadyForImport)
          {
            var importResults = await _doorProvider.ImportDoorAsync(item.ImportObject);

            importResultsList.Add(importResults);
          }
        }

        return importResultsList;
      }, canImport);

      // Import failures are logged only; no message box is shown for them.
      ImportCommand.ThrownExceptions.Subscribe(ex =>
      {
        LogHost.Log(this).ErrorException("Error importing Door", ex);
      });

      //  Refresh and show confirmation after import
      RefreshDoorData = ReactiveCommand.CreateFromTask(async _ =>
      {
        // Reloads the provider's door data so later lookups, such as CheckItem's, see the newly
        // imported doors.
        return await _doorProvider.RefreshAsync();
      });

      RefreshDoorData.Subscribe(a =>
      {
        LogHost.Log(this).Debug("Refreshing Door Data");
      });

      // Each completed import is mapped to Unit and starts RefreshDoorData.
      ImportCommand
        .Select(_ => Unit.Default)
        .InvokeCommand(RefreshDoorData);

      // Counts the provider's results and chooses a message. For example, results Imported,
      // Skipped, Imported and null give imported 2, skipped 1, with the null ignored; the skip
      // clears completeImportComplete, so the longer summary message is shown. Statuses other than
      // the three counted are still added to _importResultsList but change no counter and leave
      // the flag as it is.
      ImportCommand.Subscribe(async result =>
      {
        LogHost.Log(this).Debug($"Imported {result} doors");

        if (result.Count > 0)
        {

          _importResultsList = new CustomObservableCollection<ImportResults<ImportDoorDTO>>();

          int imported = 0, updated = 0, skipped = 0;

          // Stays true only if no result was Skipped or Updated, which picks the short "imported"
          // message.
          bool completeImportComplete = true;

          foreach (var item in result)
          {
            if (item != null)
            {
              _importResultsList.Add(item);

              if (item.ImportStatus == ImportStatus.Skipped)
              {
                skipped++;
                completeImportComplete = false;
              }
              else if (item.ImportStatus == ImportStatus.Updated)
              {
                updated++;
                completeImportComplete = false;
              }
              else if (item.ImportStatus == ImportStatus.Imported)
              {
                imported++;
              }
            }
          }

          if (completeImportComplete)
          {
            // The await holds navigation until the view's interaction handler has finished
            // handling the message.
            await _importConfirmation
              .Handle(
                string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorImportImported", TranslationSource.Instance.CurrentCulture), imported));
            // Drops the top entry of the navigation stack before navigating, so the door
            // management view replaces it instead of being pushed above it.
            HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
            HostScreen.Router.Navigate.Execute(new ManageDoorsDynamicViewModel(HostScreen, doorProvider, "Access")).Subscribe();
          }
          else
          {
            // The counts are passed as {0} imported, {1} updated and {2} skipped; a literal
            // backslash-n in the resource text is turned into a real line break.
            var importConfirm = string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorImportImportSkipped", TranslationSource.Instance.CurrentCulture), imported, updated, skipped).Replace(@"\n", Environment.NewLine);

            await _importConfirmation
              .Handle(importConfirm);

            HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
            HostScreen.Router.Navigate.Execute(new ManageDoorsDynamicViewModel(HostScreen, doorProvider, "Access")).Subscribe();
          }
        }
        else
        {
          // Reached when no row was ReadyForImport, so the provider was never called; the same
          // navigation follows the message.
          await _importConfirmation
              .Handle(
                string.Format(Sytaro.Core.Properties.Resources.ResourceManager.GetString("DoorImportNoDoors", TranslationSource.Instance.CurrentCulture)));
          HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
          HostScreen.Router.Navigate.Execute(new ManageDoorsDynamicViewModel(HostScreen, doorProvider, "Access")).Subscribe();
        }
      });
      // Wraps the provider's SaveDoorAsync as a command that takes a Door.
      SaveCommand = ReactiveCommand.CreateFromTask<Door, GenericSaveEventArgs>(Door =>
      {
        return _doorProvider.SaveDoorAsync(Door);
      });

      // Setup Edit command on import grid
      EditDoorCommand = ReactiveCommand.Create<ImportDoorDTO, Unit>(param =>
      {
        var d = param;

        // A null parameter is logged as an error, and the command still completes normally with
        // Unit.
        if (d == null)
        {
          LogHost.Log(this).Error("Error editing Door. Door parameter was null");

          return Unit.Default;
        }

        return Unit.Default;
      });

      EditDoorCommand.ThrownExceptions
        .Subscribe(ex =>
        {
          LogHost.Log(this).ErrorException("Error editing Door", ex);
        });

      // Setup remove Connection command on import grid
      RemoveDoorCommand = ReactiveCommand.Create<ImportResults<ImportDoorDTO>, Unit>(importResult =>
      {
        // Removal uses the cache's key, the row's ExternalId, so the row disappears from the bound
        // ImportResults collection.
        importResultCache.Remove(importResult);

        return Unit.Default;
      });

      // The debug log is written on the UI thread after each removal.
      RemoveDoorCommand.ObserveOn(RxApp.MainThreadScheduler)
        .Subscribe(result =>
        {
          LogHost.Log(this).Debug("Remove Door was called on Import");
        });

      RemoveDoorCommand.ThrownExceptions
        .Subscribe(ex =>
        {
          LogHost.Log(this).ErrorException("Error on delete Door", ex);
        });

      // Is the import grid loading
      _isLoading = LoadCsvCommand.IsExecuting
        .CombineLatest(ReadCsv.IsExecuting, ImportCommand.IsExecuting, (x, y, z) => x || y || z)
        .ToProperty(this, x => x.IsLoading);
    }

    private void Testing( int test)
    {
      Console.Write(test);
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Decides a row's status: a blank ExternalId gives MissingExternalId; an ExternalId already
    /// held by the provider gives Skipped unless the row sets ForceUpdate, which makes it
    /// ReadyForImport; any other row is ReadyForImport. The lookup scans the provider's current
    /// items, so its result depends on the last provider refresh.
    /// </summary>
    private ImportStatus CheckItem(ImportDoorDTO csvDoor)
    {
      if (string.IsNullOrWhiteSpace(csvDoor.ExternalId))
      {
        return ImportStatus.MissingExternalId;
      }

      // check if there's a match based on external id

      if (!string.IsNullOrWhiteSpace(csvDoor.ExternalId))
      {
        var match = _doorProvider.All.Items
          .Where(x => x.ExternalId == csvDoor.ExternalId)
          .FirstOrDefault();

        if (match != null)
        {
          if (csvDoor.ForceUpdate)
          {
            return ImportStatus.ReadyForImport;
          }

          return ImportStatus.Skipped;
        }
      }

      // no matches, it's good to go
      return ImportStatus.ReadyForImport;
    }

    private Task<IEnumerable<GenericSaveEventArgs>> SaveDoorsAsync(IEnumerable<ImportDoorDTO> doors)
    {
      return Task.Run(() =>
      {
        return SaveDoorsAsync(doors);
      });
    }
    #endregion

    #region IRoutableViewModel Members
    /// <summary>
    /// Route segment used by the ReactiveUI router for this view model.
    /// </summary>
    public string UrlPathSegment => "importdoors";
    public IScreen HostScreen { get; protected set; }
    #endregion

    #region File Loading

    /// <summary>
    /// Shows a Windows Forms open dialog inside Task.Run and returns the chosen path, or an empty
    /// string for any result other than OK.
    /// </summary>
    private Task<string> GetCsvFilename()
    {
      return Task.Run(() => 
      {
        var dirDialog = new System.Windows.Forms.OpenFileDialog();            

        DialogResult result = dirDialog.ShowDialog();

        if (result == System.Windows.Forms.DialogResult.OK)
        {
          return dirDialog.FileName;

        }

        else return string.Empty;              
      });
    }

    /// <summary>
    /// Async function for opening Open File dialog
    /// </summary>
    private Task<string> OpenFileAsync()
    {
      // The dialog is shown on the calling thread and the path is returned as an already completed
      // task.
      var dlg = new Microsoft.Win32.OpenFileDialog
      {
        DefaultExt = ".xml"
      };

      // Show open file dialog box
      var result = dlg.ShowDialog();

      // A null dialog result is treated as accepted, so the dialog's FileName is returned in that
      // case too.
      if (result.GetValueOrDefault(true))
      {
        return Task.FromResult(dlg.FileName);
      }
      else
      {
        return Task.FromResult(string.Empty);
      }
    }

    /// <summary>
    /// Parses the CSV into DTOs and returns them with the extra header names. Callbacks set on the
    /// configuration log missing headers and hide their columns, note whether ExternalId is absent,
    /// and turn bad rows into ImportIssue entries instead of exceptions. Any other reading
    /// exception is logged and rethrown to the caller.
    /// </summary>
    private ImportDoorDTOContext ProcessCsv(string filePath)
    {
      // Errors from a previous file are cleared before this file's rows are checked.
      importErrorCache.Clear();

      bool missingExternalId = false;

      // Capture columns that are missing and add it to the column visibility dictionary so we can selectively hide/show it
      var config = new CsvConfiguration(CultureInfo.InvariantCulture)
      {
        PrepareHeaderForMatch = args => args.Header.Trim(),
        Encoding = Encoding.UTF8
      };

      // Runs when headers are checked against the class map; each required header missing from the
      // file is logged and its column hidden in ColumnVisibility.
      config.HeaderValidated =
        x =>
        {
          foreach (var invalidHeader in x.InvalidHeaders)
          {
            foreach (var name in invalidHeader.Names)
            {
              LogHost.Log(this).Warn($"Skipping Missing Header - {name}");
              ColumnVisibility[name] = false;
            }
          }
        };

      // Runs for fields missing from a row; if ExternalId is among them, the flag makes every
      // record get a generated ExternalId below.
      config.MissingFieldFound =
        x =>
        {
          foreach (var header in x.HeaderNames)
          {
            LogHost.Log(this).Warn($"Skipping Missing Field - {header}");

            if (header == "ExternalId")
            {
              missingExternalId = true;
            }
          }
        };

      // Returning false tells CsvHelper not to throw for the bad row, so it is left out of the
      // records and only its message is kept in importErrorCache.
      config.ReadingExceptionOccurred =
        ex =>
        {
          LogHost.Log(this).ErrorException($"Invalid value detected. Row is being skipped", ex.Exception);

          importErrorCache.Add(new ImportIssue
          {
            ErrorText = ex.Exception.Message
          });
          return false;
        };

      IEnumerable<ImportDoorDTO> records = null;
      string[] dynamicHeader = new string[] { };

      // Opens FilePath with FileShare.ReadWrite so the file can be read while another program
      // still has it open for writing.
      using (FileStream fs = new FileStream(FilePath, FileMode.Open,
               FileAccess.Read, FileShare.ReadWrite))
      {

        using (StreamReader reader = new StreamReader(fs))
        {
          using (CsvReader csv = new CsvReader(reader, config))
          {
            // The header has to be read first, because HeaderRecord is filled only after
            // ReadHeader and the dynamic class map below is built from it.
            csv.Read();
            csv.ReadHeader();

            // Get a list of the door headers that we'll exclude
            List<string> headersToExclude = new ImportDoorDTO()
              .GetType()
              .GetProperties()
              .Select(p => p.Name)
              .ToList();

            // compare the incoming csv and get any other headers and create a dynamic class map
            dynamicHeader = csv.HeaderRecord
              .Where(x => !headersToExclude.Contains(x) && !x.Contains("*"))
              .ToArray();

            //add custom column mapping dynamically

            csv.Context.RegisterClassMap(new ImportDoorDTOClassMap(dynamicHeader));

            // If reading throws here, the error is logged and passed on to the caller.
            try
            {
              // GetRecords is lazy; ToList forces all parsing inside the try and before the reader
              // is disposed.
              var result = csv.GetRecords<ImportDoorDTO>();

              records = result.ToList();

              // Rows need a non-empty ExternalId because it is the source cache key. For example,
              // a file without an ExternalId column gets a new GUID for every row, so no two rows
              // collide and all of them pass the blank check in CheckItem.
              if (missingExternalId)
              {
                foreach (var item in records)
                {
                  item.ExternalId = Guid.NewGuid().ToString();
                }
              }
              else
              {
                // Catch cases where the file has a proper header but some of the records have empty/whitespaced externalids
                foreach (var rec in records)
                {
                  if (string.IsNullOrWhiteSpace(rec.ExternalId)) rec.ExternalId = Guid.NewGuid().ToString();
                }
              }
            }
            // catch field validation exceptions
            catch (Exception ex)
            {

              LogHost.Log(this).Debug(ex.Message);

              LogHost.Log(this).ErrorException("There was an error reading the CSV file", ex);

              throw;
            }

          }
        }
      }

      // DynamicHeaders stays empty if reading threw before the headers were known, but in that
      // case the exception leaves the method before this point.
      var context = new ImportDoorDTOContext
      {
        ImportDoors = records,
        DynamicHeaders = dynamicHeader
      };

      return context;
    }

    /// <summary>
    /// Moves parsing and file I/O off the calling thread.
    /// </summary>
    private Task<ImportDoorDTOContext> ProcessCsvAsync(string filePath)
    {
      return Task.Run(() =>
      {
        return ProcessCsv(filePath);
      });
    }

    /// <summary>
    /// Runs one read: reset column visibility, parse on a background thread, publish the custom
    /// columns, then add each record with its CheckItem status to the source cache. The cache is
    /// not cleared, so rows from an earlier file stay unless a new row has the same ExternalId.
    /// </summary>
    private async Task ReadCSV()
    {
      var props = typeof(ImportDoorDTO).GetProperties();

      foreach (var prop in props)
      {
        ColumnVisibility[prop.Name] = true;
      }
      ColumnVisibility["CustomFields"] = false;

      // Cleared before parsing so the grid reports not loaded while a read is running.
      HasCSVLoaded = false;

      var result = await ProcessCsvAsync(FilePath);

      CustomFieldColumns = result.DynamicHeaders;

      // Clearing the path lets the user pick the same file again: the next assignment is a real
      // change, so WhenAnyValue fires and ReadCsv runs once more, while the empty value is
      // filtered out.
      FilePath = String.Empty;

      foreach (var cdoor in result.ImportDoors)
      {
        importResultCache.AddOrUpdate(new ImportResults<ImportDoorDTO>(cdoor, CheckItem(cdoor)));
      }
    }

    /// <summary>
    /// Saves the grid to a user-chosen CSV file named with the current minute. When the grid has
    /// rows, their ImportResults wrappers are written; otherwise a single sample door row is
    /// written as a template.
    /// </summary>
    public void SaveImportGridToCsv()
    {
      var data = new List<ImportDoorDTO>();

      var importDoorDTO = new ImportDoorDTO
      {
        ExternalId = Guid.NewGuid().ToString(),
        Name = "Sample Door",
      };

      data.Add(importDoorDTO);

      Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog()
      {
        FileName = string.Format("{0}_{1:yyyy-MM-dd-HHmm}",
                    "SytaroDoorImport",
                    DateTime.Now),
        AddExtension = true,
        DefaultExt = ".csv",
      };

      if (saveFileDialog.ShowDialog().GetValueOrDefault())
      {
        // Disposing the CsvWriter and then the StreamWriter flushes and closes the file at the end
        // of the block.
        using (StreamWriter sw = new StreamWriter(saveFileDialog.FileName))

        using (CsvHelper.CsvWriter cw = new CsvHelper.CsvWriter(sw, CultureInfo.InvariantCulture, false))
        {
          var importResults = importResultCache.Items.ToList();

          if (importResults != null && importResults.Count > 0) cw.WriteRecords(importResults);
          else
          {
            cw.WriteRecords(data);
          };

        }
      }
    }

    /// <summary>
    /// Builds a plain text list with a localized header, the names of imported doors, a second
    /// localized header, then the names of skipped doors; a null name is written as an empty line.
    /// It needs _importResultsList, which exists only after an import that returned results.
    /// </summary>
    public void ExportToCsv()
    {
      var csv = new StringBuilder();

      csv.AppendLine(Sytaro.Core.Properties.Resources.ResourceManager.GetString("ExportCSVHeader", TranslationSource.Instance.CurrentCulture));

      foreach (var c in _importResultsList)
      {
        if (c.ImportStatus == ImportStatus.Imported)
        {
          var d = c.ImportObject;

          var Name = d.Name ?? "";

          csv.AppendLine(Name);
        }
      }

      csv.AppendLine(Sytaro.Core.Properties.Resources.ResourceManager.GetString("ExportSkippedDoors", TranslationSource.Instance.CurrentCulture));

      foreach (var c in _importResultsList)
      {
        if (c.ImportStatus == ImportStatus.Skipped)
        {
          var d = c.ImportObject;

          var Name = d.Name ?? "";

          csv.AppendLine(Name);
        }
      }

      Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog()
      {
        FileName = String.Format("{0}_{1:yyyy-MM-dd-HHmmss}",
                    Sytaro.Core.Properties.Resources.ResourceManager.GetString("ImportResultsFileName", TranslationSource.Instance.CurrentCulture),
                    DateTime.Now),
        AddExtension = true,
        DefaultExt = ".csv",
      };

      if (saveFileDialog.ShowDialog().GetValueOrDefault())
      {
        // AppendAllText adds to the end of an existing file with the chosen name instead of
        // overwriting it.
        File.AppendAllText(saveFileDialog.FileName, csv.ToString(), Encoding.UTF8);
      }
    }
    #endregion
  }
}

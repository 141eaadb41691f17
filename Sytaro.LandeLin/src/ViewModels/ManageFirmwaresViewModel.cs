/*
 * Backs a firmware management screen: it lists the firmware files held by a provider, filtered by
 * search text and sorted by version, tracks which ones are selected, and offers commands to
 * refresh, upload and delete them. All wiring happens in the constructor, and only when the
 * permission service reports the door module as enabled; otherwise the header, collections,
 * interactions and commands stay unset. The provider's observable cache flows through a throttled
 * search filter and a descending version sort into a collection bound on the UI thread. The
 * selection controller's items feed both a selected-count text and a second bound collection,
 * which decides whether delete-selected can run. Delete confirmation, hash entry and the
 * invalid-hash notice go through ReactiveUI interactions the view must handle, and each command
 * logs its outcome and its exceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using Microsoft.Win32;
using Sytaro.Client.Entities;
using Sytaro.Core.Firmware;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;
using ReactiveUI;
using Splat;
using Sytaro.Core.Enums;
using Sytaro.Core.Properties;
using Sytaro.Firmware.Common;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// When this object is disposed, the Disposing handler registered in the constructor disposes
    /// the firmware list binding and the upload and refresh commands.
    /// </summary>
    public class ManageFirmwaresViewModel : DisposableReactiveObject, IManageFirmwaresViewModel
    {
        private HeaderViewModel _header;
        private IFirmwareProvider _firmwareProvider;
        private readonly Interaction<string, bool> _confirmDelete;
        private readonly Interaction<string, string> _uploadValidateHash;
        private readonly Interaction<string, bool> _confirmInvalidHash;
        private readonly Interaction<FirmwareProcessed<FirmwareFile>, bool> _confirmUploadCompleteOrError;
        private bool _allSelected;
        private readonly ReadOnlyObservableCollection<FirmwareFile> _firmwareFiles;
        private readonly ReadOnlyObservableCollection<FirmwareFile> _selectedFirmwareFiles;
        /// <summary>
        /// Holds the user's selection; the view reaches it through Selector, and its SelectedItems
        /// cache drives both the selection text and SelectedFirmwareFiless.
        /// </summary>
        private readonly SelectionController<FirmwareFile> _selectionFirmwareFile = new SelectionController<FirmwareFile>();
        private readonly IDisposable _cleanUp;
        private readonly ObservableAsPropertyHelper<string> _selectedItemsText;
        private string _searchText;
        private bool _onlineFilter;
        private bool _offlineFilter;
        private static ConditionalWeakTable<ManageFirmwaresViewModel, object> _viewsModels = new ConditionalWeakTable<ManageFirmwaresViewModel, object>();
        
        /// <summary>
        /// Looked up in the resources with the current culture on every read; it is also the single
        /// breadcrumb entry.
        /// </summary>
        public string Title => Resources.ResourceManager.GetString("Firmware", TranslationSource.Instance.CurrentCulture);
        
        /// <summary>
        /// Builds a new one-item list on every access.
        /// </summary>
        public IEnumerable<string> Breadcrumbs => new List<string>
        {
            Title
        };
        public HeaderViewModel Header
        {
            get => _header;
            set => this.RaiseAndSetIfChanged(ref _header, value);
        }
        
        /// <summary>
        /// Each interaction needs a handler registered by the view; Handle awaits that handler's
        /// output, e.g. true when the user confirms a deletion.
        /// </summary>
        public Interaction<string, bool> ConfirmDelete => _confirmDelete;
        public Interaction<string, string> UploadValidateHash => _uploadValidateHash;
        public Interaction<string, bool> ConfirmInvalidHash => _confirmInvalidHash;
        public Interaction<FirmwareProcessed<FirmwareFile>, bool> ConfirmUploadCompleteOrError => _confirmUploadCompleteOrError;

        public bool AllSelected
        {
            get => _allSelected;
            set => this.RaiseAndSetIfChanged(ref _allSelected, value);
        }
        
        public ReadOnlyObservableCollection<FirmwareFile> FirmwareFiles => _firmwareFiles;
        /// <summary>
        /// Bound on the UI thread from the published selection stream; its Count decides whether
        /// DeleteSelectedControllerFirmwaresCommand can execute.
        /// </summary>
        public ReadOnlyObservableCollection<FirmwareFile> SelectedFirmwareFiless => _selectedFirmwareFiles;


        public IAttachedSelector Selector => _selectionFirmwareFile;

        /// <summary>
        /// Returns the value last produced by the selection-count query set up in the constructor.
        /// </summary>
        public string SelectedItemsText => _selectedItemsText.Value;

        public string SearchText
        {
            get => _searchText;
            set => this.RaiseAndSetIfChanged(ref _searchText, value);
        }

        public bool OnlineFilter
        {
            get => _onlineFilter;
            set => this.RaiseAndSetIfChanged(ref _onlineFilter, value);
        }

        public bool OfflineFilter
        {
            get => _offlineFilter;
            set => this.RaiseAndSetIfChanged(ref _offlineFilter, value);
        }

        public IScreen HostScreen { get; protected set; }

        public string UrlPathSegment => "managecontrollerfirmwares";


        #region Commands

        public ReactiveCommand<Unit, Unit> RefreshCommand { get; private set; }
        public ReactiveCommand<Unit, FirmwareProcessed<FirmwareFile>> UploadControllerFirmwareCommand { get; private set; }
        public ReactiveCommand<FirmwareFile, string> DeleteControllerFirmwareCommand { get; private set; }
        public ReactiveCommand<Unit, IEnumerable<string>> DeleteSelectedControllerFirmwaresCommand { get; private set; }

        #endregion

        /// <summary>
        /// Builds the screen only when the door module permission check passes. A null
        /// controllerFirmwareProvider falls back to the provider registered with the Splat locator.
        /// </summary>
        public ManageFirmwaresViewModel(IScreen screen, IFirmwareProvider controllerFirmwareProvider = null, string navigationSource = "Access")
        {
            var permissionSvc = Locator.Current.GetService<IPermissionService>();
            if (!permissionSvc.CheckPermission(helper => helper.DoorModuleEnabled))
            {
                //Do nothing
            }
            else
            {
                // The navigationSource argument is replaced here by the localized Access text, so
                // the header back text is that text whatever was passed in.
                navigationSource = Resources.ResourceManager.GetString("Access", TranslationSource.Instance.CurrentCulture);
                var viewModel = new object();
                GC.Collect();
                _viewsModels.Add(this, viewModel);

                // Dependency Injection
                HostScreen = screen;
                Header = new HeaderViewModel(screen);
                Header.Breadcrumbs = Breadcrumbs;
                Header.BackText = navigationSource;

                _firmwareProvider = controllerFirmwareProvider ??
                            Locator.Current.GetService<IFirmwareProvider>();

                // Tasks
                var initialTask = _firmwareProvider.GetAllFirmwareListAsync();

                // Populate Controller
                var firmwareFilter =
                    this.WhenAnyValue(x => x.SearchText)
                        .Throttle(TimeSpan.FromMilliseconds(250))
                        .Select(BuildStringFilter);
                
                // Orders files by RawVersion from highest to lowest, e.g. V3.2 is listed before
                // V3.1.
                var sort = SortExpressionComparer<FirmwareFile>.Descending(x => x.RawVersion);
                

                // Each SearchText change rebuilds the filter predicate once 250 ms pass without a
                // further change, and the cache is filtered again. Results are sorted, moved to
                // the UI thread and bound into FirmwareFiles. A change set of more than 25 changes
                // resets the collection instead of patching it. DisposeMany disposes removed items
                // that implement IDisposable.
                var cleanUpFirmwareFiles =
                    _firmwareProvider.AllObjects.Connect()
                        .Filter(firmwareFilter)
                        .Sort(sort)
                        .ObserveOn(RxApp.MainThreadScheduler)
                        .Bind(out _firmwareFiles, 25)
                        .DisposeMany()
                        .Subscribe();
                
                // Publish shares one subscription to the selection cache between the count text
                // and the bound collection; nothing flows until Connect is called below.
                var selected = _selectionFirmwareFile.SelectedItems.Connect().Publish();
                // Until the first query result arrives, SelectedItemsText holds the localized
                // selected label without a count.
                _selectedItemsText = selected
                    .QueryWhenChanged(query =>
                    {
                        if (query.Count == 0)
                            return Resources.ResourceManager.GetString("FirmwareNoControllerSelected", TranslationSource.Instance.CurrentCulture);
                        // Example: three selected files give the localized selected label followed
                        // by ': 3'.
                        return string.Format(Resources.ResourceManager.GetString("FirmwareSelectedControllerFirmware", TranslationSource.Instance.CurrentCulture) + ": {0}", query.Count);
                    })
                    .ToProperty(this, viewmodel => viewmodel.SelectedItemsText, Resources.ResourceManager.GetString("FirmwareSelectedControllerFirmware", TranslationSource.Instance.CurrentCulture));

                // Starts the shared selection stream; disposing the returned handle stops it.
                var cleanUpSelect = selected.Connect();
                var cleanUpSelectedFirmwareFiles = selected
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Bind(out _selectedFirmwareFiles, 25)
                    .DisposeMany()
                    .Subscribe();

                _uploadValidateHash = new Interaction<string, string>();
                _confirmInvalidHash = new Interaction<string, bool>();
                _confirmUploadCompleteOrError = new Interaction<FirmwareProcessed<FirmwareFile>, bool>();
                
                // Returns null when the dialog is cancelled or an entered hash doesn't match;
                // otherwise returns the provider's upload result.
                UploadControllerFirmwareCommand = ReactiveCommand
                .CreateFromTask(async (_) =>
                {
                    // The dialog shows only .proxcf and .proxdf files.
                    var ofd = new OpenFileDialog
                    {
                        Filter = "Sytaro Firmware Files (*.proxcf, .proxdf)|*.proxdf;*.proxcf"
                    };

                    // ShowDialog returns a nullable bool, so only an explicit true counts as
                    // confirmation.
                    var userClickedOk = ofd.ShowDialog();
                    var firmwareType = FirmwareType.Controller;

                    if (userClickedOk == true)
                    {
                        // Load the file
                        var filePath = ofd.FileName;
                        var fileExtension = System.IO.Path.GetExtension(filePath).ToLower();

                        // The whole file is read into memory. The media type defaults to
                        // controller firmware and switches to lock firmware for .proxdf; the
                        // extension is lowered first, so .PROXDF matches too.
                        Media media = new Media
                        {
                            Content = System.IO.File.ReadAllBytes(filePath),
                            MediaType = MediaType.CONTROLLER_FIRMWARE
                        };
                        if (fileExtension == ".proxdf")
                        {
                            media.MediaType = MediaType.LOCK_FIRMWARE;
                        }

                        // Only .proxcf files are hash-checked. A blank or null answer from
                        // UploadValidateHash skips the check, and the upload goes ahead.
                        if (fileExtension == ".proxcf")
                        {
                            var hash = await UploadValidateHash.Handle(null);
                            if (!string.IsNullOrWhiteSpace(hash))
                            {
                                hash = hash.Trim();
                                // The trimmed entry must equal FirmwareHelper's hash of the file
                                // bytes exactly, case included. On a mismatch the view is told
                                // through ConfirmInvalidHash, its answer is ignored and the upload
                                // is abandoned.
                                if (!hash.Equals(FirmwareHelper.GetHashFromBinary(media.Content)))
                                {

                                    await ConfirmInvalidHash.Handle(hash);
                                    return null;
                                }
                            }

                           
                        }

                        return await _firmwareProvider.UploadFirmwareAsync(media);
                    }

                    return null;
                });

                // Subscribe to report
                UploadControllerFirmwareCommand
                    .Subscribe(result =>
                    {
                        // A null result covers both a cancelled dialog and a rejected hash, so
                        // both are logged as a cancellation.
                        if (result != null)
                        {
                            // The operator name is read from the current principal's identity when
                            // the result arrives.
                            var operatorName = IdentityManager.Instance.CurrentPrincipal.Identity.Name;
                            this.Log()
                                .Info(string.Format("Controller firmware '{0}' was uploaded by operator '{1}'.",
                                    result, operatorName));
                        }
                        else
                        {
                            this.Log()
                                .Debug($"Upload controller firmware was canceled'.");
                        }

                    });
                // Because ThrownExceptions is subscribed, command failures are only logged and do
                // not reach ReactiveUI's default exception handler.
                UploadControllerFirmwareCommand.ThrownExceptions
                    .Subscribe(ex => this.Log().ErrorException("Error uploading controller firmware", ex));

                // Refresh list command
                RefreshCommand = ReactiveCommand.CreateFromTask((a) => _firmwareProvider.RefreshAsync());
                // Refresh passes straight through to the provider; only its failures and
                // completion are logged here.
                RefreshCommand.ThrownExceptions
                    .Subscribe(ex => this.Log().ErrorException("Error refreshing controller firmware list", ex));
                // Subscribe to report
                RefreshCommand
                    .Subscribe(a =>
                    {
                        this.Log()
                            .Debug("Refreshed Controller Firmware List");
                    });
                
                _confirmDelete = new Interaction<string, bool>();
                // Yields the deleted firmware's RawVersion, or an empty string when the user
                // declines.
                DeleteControllerFirmwareCommand =
                    ReactiveCommand.CreateFromTask(
                        async (FirmwareFile simpleControllerFirmware) =>
                        {
                            return await deleteControllerFirmwareAsync(simpleControllerFirmware);
                        });
                // Subscribe to report
                DeleteControllerFirmwareCommand
                    .Subscribe(result =>
                    {
                        // An empty result is logged as a cancellation.
                        if (!string.IsNullOrEmpty(result))
                        {
                            var operatorName = IdentityManager.Instance.CurrentPrincipal.Identity.Name;
                            this.Log()
                                .Info(string.Format("Controller firmware '{0}' was removed by operator '{1}'.",
                                    result, operatorName));
                        }
                        else
                        {
                            this.Log()
                                .Debug($"Remove controller firmware was canceled'.");
                        }
                    });
                DeleteControllerFirmwareCommand.ThrownExceptions
                    .Subscribe(ex => this.Log().ErrorException("Error removing controller firmware", ex));

                // Delete Selected has to be run when the collection change value.
                // This just sets IsEnabled when the collection has something to delete.
                var whenSelectedFirmwareFiles =
                    this
                        .WhenAny(x => x.SelectedFirmwareFiless.Count, x => x.Value > 0);

                // CanExecute follows whenSelectedFirmwareFiles, which is true only while
                // SelectedFirmwareFiless holds at least one item. The command hands that live
                // collection to the delete helper.
                DeleteSelectedControllerFirmwaresCommand =
                    ReactiveCommand.CreateFromTask(
                        async (_) =>
                        {
                            return await deleteSelectedControllerFirmwaresAsync(SelectedFirmwareFiless);
                        }, whenSelectedFirmwareFiles);
                // Subscribe to report
                DeleteSelectedControllerFirmwaresCommand
                    .Subscribe(result =>
                    {
                        // An empty result means the user declined, so nothing is logged.
                        if (!result.Any())
                            return;
                        // Collect the names
                        var names = Resources.ResourceManager.GetString("FirmwareDeletedMessage", TranslationSource.Instance.CurrentCulture) + " ";
                        // Each version is appended with a comma after it: versions 1.0 and 1.1
                        // give the localized message followed by ' 1.0,1.1,'.
                        foreach (var s in result)
                        {
                            names += $"{s},";
                        }

                        // Log the names
                        this.Log()
                            .Info($"{names}");
                    });

                // Subscribe to AllSelected property
                this.WhenAnyValue(x => x.AllSelected)
                    .Subscribe(selected =>
                    {
                        if (FirmwareFiles is null)
                            return;
                        if (FirmwareFiles.Count > 0)
                        {
                            // Each lambda assigns the flag and returns the assigned value, so All
                            // keeps going while true and Any keeps going while false. Either way
                            // every file currently in the filtered FirmwareFiles is visited and
                            // set.
                            if (selected)
                                FirmwareFiles.All(x => x.IsSelected = true);
                            else
                                FirmwareFiles?.Any(x => x.IsSelected = false);
                        }
                    });

                // Cleanup
                _cleanUp = new CompositeDisposable(
                    cleanUpFirmwareFiles,
                    RefreshCommand,
                    UploadControllerFirmwareCommand
                );
                // Disposes the firmware list binding and the refresh and upload commands when this
                // object is disposed.
                Disposing += (o, args) => { _cleanUp.Dispose(); };
            }
        }
        
        private void ControllerFirmwares_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Returns a predicate for the filter pipeline. Null or empty text accepts every file;
        /// otherwise a file matches when its RawVersion is non-empty and contains the text,
        /// ignoring case, e.g. 'v2' matches 'V2.10'.
        /// </summary>
        private Func<FirmwareFile, bool> BuildStringFilter(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
                return entry => true;
            return entry =>
            {
                return !string.IsNullOrEmpty(entry.RawVersion) && entry.RawVersion.Contains(searchText, StringComparison.OrdinalIgnoreCase);
            };
        }

        /// <summary>
        ///     Deletes a controller firmware after the user has confirmed the deletion.
        /// </summary>
        /// <param name="controllerFirmware">The controller firmware to delete.</param>
        /// <returns>The version of the deleted firmware, or an empty string if the deletion was canceled.</returns>
        private async Task<string> deleteControllerFirmwareAsync(FirmwareFile controllerFirmware)
        {
            // The version is read first because it serves both as the confirmation prompt text and
            // as the result.
            var rawVersion = controllerFirmware.RawVersion;
            var messageResult = await ConfirmDelete.Handle(rawVersion);
            var confirm = messageResult;

            if (confirm)
            {
                // Deletion goes by ControllerFirmwareId rather than by version.
                _firmwareProvider.DeleteControllerFirmware(controllerFirmware.ControllerFirmwareId);
            }
            else
            {
                rawVersion = string.Empty;
            }

            return rawVersion;
        }

        /// <summary>
        /// Prompts once for the whole set with the versions joined by commas, e.g. '1.0,1.1'. On
        /// confirmation all their ids are passed to the provider in one call.
        /// </summary>
        private async Task<IEnumerable<string>> deleteSelectedControllerFirmwaresAsync(
            IEnumerable<FirmwareFile> controllerFirmwares)
        {
            var names = new List<string>();
            // Get the names
            var namesStr = "";
            foreach (var controllerFirmware in controllerFirmwares)
            {
                namesStr += $"{controllerFirmware.RawVersion},";
                names.Add(controllerFirmware.RawVersion);
            }
            // Drops the comma after the last version; an empty input gives an empty prompt.
            namesStr = namesStr.TrimEnd(',');

            // Request user confirmation
            var messageResult = await ConfirmDelete.Handle(namesStr);
            var confirm = messageResult;

            if (confirm)
            {
                // ids is a deferred query over controllerFirmwares, evaluated when the provider
                // enumerates it.
                var ids = controllerFirmwares.Select(x => x.ControllerFirmwareId);
                _firmwareProvider.DeleteControllerFirmwares(ids);
            }
            else
            {
                names.Clear();
            }

            // Returns the collected versions, or an empty list if the user declined.
            return names;
        }
    }
}

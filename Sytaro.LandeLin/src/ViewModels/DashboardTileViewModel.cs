/*
 * Backs one dashboard tile. It holds the tile's text, icon-pack flags and brush keys, and turns
 * the brush keys into brushes through the application resources. It also exposes commands to
 * navigate to the tile's section, add the tile to or remove it from the dashboard, and fetch or
 * read a license. The constructor sets the properties, resolves services from the Splat locator,
 * then wires commands, license commands, icon flags and color subscriptions, in that order. Every
 * command and subscription goes into one CompositeDisposable, which Dispose releases. License
 * results reach the view through ValidationMessages and the LicenseConfirmation interaction, whose
 * answer decides whether the server license is fetched again.
 */
using Microsoft.Win32;

using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Support;

using ReactiveUI;

using Splat;

using System;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using NavigationEnums = Sytaro.LandeLin.Support.NavigationEnums;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Implements IEnableLogger so this.Log() writes through Splat's logging, and IDisposable so
    /// its subscriptions can be released through Dispose.
    /// </summary>
    public class DashboardTileViewModel : ReactiveObject, IEnableLogger, IDisposable
    {
        #region Privates

        /// <summary>
        /// Collects the commands and subscriptions created by the constructor's helpers; disposing
        /// it stops color updates, license handling and the LicenseFilePath trigger together.
        /// </summary>
        private readonly     CompositeDisposable      _disposables = new CompositeDisposable();
        /// <summary>
        /// The tile provider may be passed in; otherwise it, like the other two, comes from the
        /// Splat locator. Dispose sets all three to null, so commands that use them need the object
        /// undisposed.
        /// </summary>
        private              DashboardTileReferenceProvider _dashboardTileReferenceProvider;
        private              IClientStateProvider     _clientStateProvider;
        private              ILicenseProvider         _licenseProvider;
        /// <summary>
        /// Guards Dispose so a second call returns at once.
        /// </summary>
        private              bool                     _disposed = false;
        private              string                   _licenseFilePath;

        #endregion

        #region Observable Properties

        private string _tileTitle;
        public string TileTitle { get => _tileTitle; set => this.RaiseAndSetIfChanged(ref _tileTitle, value); }
        private string _tileCodeName;
        public string TileCodeName { get => _tileCodeName; set => this.RaiseAndSetIfChanged(ref _tileCodeName, value); }
        /// <summary>
        /// Get-only and set once in the constructor, so the three icon flags derived from it are
        /// computed once and never change.
        /// </summary>
        public IconPackType TileIconPackType { get; }
        private string _iconName;
        public string IconName { get => _iconName; set => this.RaiseAndSetIfChanged(ref _iconName, value); }
        /// <summary>
        /// Filled by InitializeIconTypeProperties; reading the flag before that call would hit a
        /// null helper.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _isMaterialIcon;

        public bool IsMaterialIcon => _isMaterialIcon.Value;
        private ObservableAsPropertyHelper<bool> _isModernIcon;

        public bool IsModernIcon => _isModernIcon.Value;
        private ObservableAsPropertyHelper<bool> _isFontAwesomeIcon;

        public bool IsFontAwesomeIcon => _isFontAwesomeIcon.Value;
        private bool _enabled;
        public bool Enabled { get => _enabled; set => this.RaiseAndSetIfChanged(ref _enabled, value); }
        /// <summary>
        /// Resource keys looked up in the application resources; each non-null change rebuilds the
        /// matching brush below.
        /// </summary>
        private string _tileBackgroundColorResourceKey;
        public string TileBackgroundColorResourceKey { get => _tileBackgroundColorResourceKey; set => this.RaiseAndSetIfChanged(ref _tileBackgroundColorResourceKey, value); }
        private string _tileForegroundColorResourceKey;
        public string TileForegroundColorResourceKey { get => _tileForegroundColorResourceKey; set => this.RaiseAndSetIfChanged(ref _tileForegroundColorResourceKey, value); }
        /// <summary>
        /// Set only by the color subscriptions; stays null until a key resolves to text that parses
        /// as a color.
        /// </summary>
        private SolidColorBrush _tileBackgroundColor;
        public SolidColorBrush TileBackgroundColor { get => _tileBackgroundColor; set => this.RaiseAndSetIfChanged(ref _tileBackgroundColor, value); }
        private SolidColorBrush _tileForegroundColor;
        public SolidColorBrush TileForegroundColor { get => _tileForegroundColor; set => this.RaiseAndSetIfChanged(ref _tileForegroundColor, value); }
        private int _sortOrder;
        public int SortOrder { get => _sortOrder; set => this.RaiseAndSetIfChanged(ref _sortOrder, value); }
        /// <summary>
        /// Not set by the constructor, so it starts false; only AddToDashboard and
        /// RemoveFromDashboard change it in this class.
        /// </summary>
        private bool _existsOnDashboard;
        public bool ExistsOnDashboard { get => _existsOnDashboard; set => this.RaiseAndSetIfChanged(ref _existsOnDashboard, value); }

        /// <summary>
        /// Reads the file at LicenseFilePath and validates it through the license provider; a
        /// subscription in InitializeLicenseCommands reports the result.
        /// </summary>
        public ReactiveCommand<Unit, LicenseValidation> ReadLicenseFileCommand { get; private set; }

        #endregion

        #region Interactions

        /// <summary>
        /// Round trip to the view: the input is a message to show, and the boolean answer tells
        /// LicenseCommand whether to fetch the server license again.
        /// </summary>
        private Interaction<string, bool> _licenseConfirmation;
        public Interaction<string, bool> LicenseConfirmation => _licenseConfirmation;

        #endregion

        #region Public Properties

        /// <summary>
        /// Assigning a non-blank path starts ReadLicenseFileCommand; null, empty or whitespace
        /// values are ignored. A path set while a read is still running is also ignored, since
        /// InvokeCommand checks CanExecute.
        /// </summary>
        public string LicenseFilePath
        {
            get { return _licenseFilePath; }
            set { this.RaiseAndSetIfChanged(ref _licenseFilePath, value); }
        }

        #region ValidationMessages

        /// <summary>
        /// Created in the constructor before the commands. The license flows clear it when they
        /// finish, so entries stay only until then, which includes the wait for a confirmation.
        /// </summary>
        private DynamicData.Binding.ObservableCollectionExtended<string> _validationMessages;

        public DynamicData.Binding.ObservableCollectionExtended<string> ValidationMessages
        {
            get { return _validationMessages; }
            set { this.RaiseAndSetIfChanged(ref _validationMessages, value); }
        }


        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// Fetches the license from the server, reports problems through ValidationMessages and
        /// LicenseConfirmation, and returns the last fetched result, which may be null.
        /// </summary>
        public ReactiveCommand<Unit, LicenseValidation> LicenseCommand { get; private set; }

        #endregion

        #region Navigation

        /// <summary>
        /// Navigate can run only while Enabled is true; the other three commands have no guard.
        /// </summary>
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> Navigate { get; set; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> OpenInNewWindow { get; set; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> AddToDashboard { get; set; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> RemoveFromDashboard { get; set; }

        /// <summary>
        /// Set from the constructor's screen argument and cleared by Dispose.
        /// </summary>
        public IScreen HostScreen                          { get; protected set; }

        /// <summary>
        /// Passed to the shell's NavigateToSection when Navigate runs.
        /// </summary>
        public NavigationEnums.NavigateSectionReference Section { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// borderBrushResourceKey becomes the foreground key, so the brush it names ends up as
        /// TileForegroundColor.
        /// </summary>
        public DashboardTileViewModel(IScreen screen, 
                                      NavigationEnums.NavigateSectionReference section, 
                                      string title,
                                      string codeName,
                                      IconPackType tileIconPackType,
                                      string iconKind, 
                                      Type modelType, 
                                      bool enabled, 
                                      string backgroundBrushResourceKey, 
                                      string borderBrushResourceKey,
                                      DashboardTileReferenceProvider dashboardTileReferenceProvider = null,
                                      int sortOrder = 0)
        {
            // Diagnostic trace with a millisecond time stamp, paired with the one at the end of
            // the constructor and those in Dispose.
            Console.WriteLine($"[MEMORY] Creating DashboardTileViewModel: {title} ({codeName}) - {System.DateTime.Now:HH:mm:ss.fff}");
            MemoryLeakMonitor.LogMemoryUsage($"DashboardTileViewModel Creation Start: {title}");

            HostScreen = screen;
            Section = section;

            // These setters raise change notifications before any subscription exists. The color
            // subscriptions set up later still see the keys, because WhenAnyValue emits the
            // current value first.
            TileTitle                       = title;
            TileCodeName                    = codeName;
            TileIconPackType                = tileIconPackType;
            IconName                        = iconKind;
            Enabled                         = enabled;
            TileBackgroundColorResourceKey  = backgroundBrushResourceKey;
            TileForegroundColorResourceKey  = borderBrushResourceKey;


            // Resolved before the command helpers run, because their lambdas read these fields
            // when executed.
            _dashboardTileReferenceProvider = dashboardTileReferenceProvider ?? Locator.Current.GetService<DashboardTileReferenceProvider>();
            _clientStateProvider            = Locator.Current.GetService<IClientStateProvider>();
            _licenseProvider                = Locator.Current.GetService<ILicenseProvider>();

            // Track disposables for proper cleanup  
            MemoryLeakMonitor.TrackObject(this, $"DashboardTileViewModel: {title} ({codeName})");
            
            // Add cleanup for the ValidationMessages subject - this is critical!
            this._validationMessages = new DynamicData.Binding.ObservableCollectionExtended<string>();
            // Registered in _disposables so disposing it clears the list. Dispose nulls
            // ValidationMessages first, so on that path this check finds null and does nothing.
            _disposables.Add(Disposable.Create(() => {
                if (ValidationMessages != null)
                {
                    ValidationMessages.Clear();
                    ValidationMessages = null;
                }
            }));

            // The license commands need _validationMessages and the providers set above. Navigate
            // refers to LicenseCommand only when executed, by which time InitializeLicenseCommands
            // has created it.
            InitializeCommands();
            InitializeLicenseCommands();
            InitializeIconTypeProperties();
            InitializeColorSubscriptions();
            
            MemoryLeakMonitor.LogMemoryUsage($"DashboardTileViewModel Creation Complete: {title}");
            Console.WriteLine($"[MEMORY] DashboardTileViewModel created successfully: {title} ({codeName}) - {System.DateTime.Now:HH:mm:ss.fff}");
        }

        #endregion

        #region Subscriptions

        /// <summary>
        /// Looks up each brush key in the application resources, parses the value's text as a Color
        /// and publishes a new SolidColorBrush; for example, text reading #FF0000 gives a red
        /// brush. A missing key, no current Application, or text that is not a color throws; the
        /// error is logged and the previous brush stays.
        /// </summary>
        private void InitializeColorSubscriptions()
        {
            // Null keys are skipped, so clearing a key keeps the old brush.
            this.WhenAnyValue(x => x.TileBackgroundColorResourceKey)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    try
                    {
                        // Only the resource's ToString text is parsed, so that text must read as a
                        // color.
                        object serializedPartialResources = System.Windows.Application.Current.Resources[x];
                        var converted = new SolidColorBrush();
                        converted.Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(serializedPartialResources.ToString());

                        TileBackgroundColor = converted;
                    }
                    catch (Exception e)
                    {
                        this.Log().ErrorException("Unable to load tile color", e);
                    }
                }).DisposeWith(_disposables);

            // Same steps as the background subscription, applied to the foreground key.
            this.WhenAnyValue(x => x.TileForegroundColorResourceKey)
                .Where(x => x != null)
                .Subscribe(x =>
                {
                    try
                    {
                        object serializedPartialResources = System.Windows.Application.Current.Resources[x];
                        var converted = new SolidColorBrush();
                        converted.Color = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(serializedPartialResources.ToString());

                        TileForegroundColor = converted;
                    }
                    catch (Exception e)
                    {
                        this.Log().ErrorException("Unable to load tile color", e);
                    }
                }).DisposeWith(_disposables);
        }

        #endregion

        #region Commands

        private void InitializeCommands()
        {
            // Emits the current Enabled value and every change, so Navigate's CanExecute follows
            // it.
            var tileEnabled = this.WhenAnyValue(x => x.Enabled);

            // Without a valid license, LicenseCommand is started first, but navigation follows at
            // once without waiting for it. The shell is looked up on each execution, and
            // navigation is skipped if none is registered.
            Navigate = ReactiveCommand.Create(() =>
                                              {
                                                  // check if license is valid and ask for a new one before continuing
                                                  if (!_clientStateProvider.HasValidLicense)
                                                      LicenseCommand.Execute().Subscribe().DisposeWith(_disposables);

                                                  var shellViewModel = Splat.Locator.Current.GetService<ShellViewModel>();
                                                  shellViewModel?.NavigateToSection.Execute(Section).Subscribe().DisposeWith(_disposables);
                                              }, tileEnabled)
                                      .DisposeWith(_disposables);

            AddToDashboard = ReactiveCommand.Create(() =>
                                                    {
                                                        // Only the code name and a sort order are sent;
                                                        // Remove later uses the same code name.
                                                        _dashboardTileReferenceProvider.AddOrUpdate(
                                                                                                    new TileReference
                                                                                                    {
                                                                                                        TileCodeName = TileCodeName,
                                                                                                        SortOrder = 1000, // always put it at the end
                                                                                                    });
                                                        ExistsOnDashboard = true;
                                                    })
                                            .DisposeWith(_disposables);
            RemoveFromDashboard = ReactiveCommand.Create(() =>
                                                         {
                                                             _dashboardTileReferenceProvider.Remove(TileCodeName);
                                                             ExistsOnDashboard = false;
                                                         })
                                                .DisposeWith(_disposables);
            OpenInNewWindow = ReactiveCommand.Create(() =>
                                                     {
                                                     })
                                                .DisposeWith(_disposables);
        }

        private void InitializeLicenseCommands()
        {
            _licenseConfirmation = new Interaction<string, bool>();

            LicenseCommand = ReactiveCommand.CreateFromTask<LicenseValidation>(async _ =>
                                                   {
                                                       // Clears results from a previous run before the new
                                                       // fetch.
                                                       ValidationMessages.Clear();
                                                       var license = await _clientStateProvider.UpdateServerLicenseAsync();

                                                       // Null and invalid results both show messages, then
                                                       // ask the view through LicenseConfirmation. Each
                                                       // true answer fetches the server license again, and
                                                       // the loop ends on the first false answer. The
                                                       // result fetched inside the loop is returned as it
                                                       // stands.
                                                       if (license == null)
                                                       {
                                                           ValidationMessages.Add(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseWasNull", TranslationSource.Instance.CurrentCulture));

                                                           while (await _licenseConfirmation.Handle(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseWasInvalid", TranslationSource.Instance.CurrentCulture)))
                                                           {
                                                               license = await _clientStateProvider.UpdateServerLicenseAsync();
                                                           }
                                                       }
                                                       else if (!license.IsValid)
                                                       {
                                                           foreach (var validationFailure in license.ValidationFailures)
                                                           {
                                                               // Example: a failure with Message "Expired" and
                                                               // HowToResolve "Renew" becomes "Expired\nRenew\n\n",
                                                               // one entry per failure.
                                                               string errorMessage = $"{validationFailure.Message}\n{validationFailure.HowToResolve}\n\n";
                                                               ValidationMessages.Add(errorMessage);
                                                           }

                                                           while (await _licenseConfirmation.Handle(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseWasInvalid", TranslationSource.Instance.CurrentCulture)))
                                                           {
                                                               license = await _clientStateProvider.UpdateServerLicenseAsync();
                                                           }
                                                       }
                                                       else
                                                       {
                                                           // license is valid, store it
                                                           _clientStateProvider.UpdateWithLicense(license);
                                                           // Only this branch stores the license with the
                                                           // client state provider.
                                                           ValidationMessages.Add(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseIsValid", TranslationSource.Instance.CurrentCulture));
                                                       }
                                                       // Reached on every path that completes without
                                                       // throwing, so messages remain only while the
                                                       // confirmation is awaited.
                                                       ValidationMessages.Clear();

                                                       return license;
                                                   }).DisposeWith(_disposables);

            // Any exception thrown while the command runs is logged, and the command is started
            // again, repeating the whole flow including the server fetch.
            LicenseCommand.ThrownExceptions.Subscribe(ex =>
                                                      {
                                                          this.Log().ErrorException("Error validating license", ex);

                                                          // The restart is added to _disposables, so Dispose
                                                          // also releases a restart still in progress.
                                                          LicenseCommand.Execute().Subscribe().DisposeWith(_disposables);
                                                      })
                          .DisposeWith(_disposables);

            // Initialize the ReadLicenseFileCommand 
            ReadLicenseFileCommand = ReactiveCommand.CreateFromTask<LicenseValidation>(async _ =>
                                                                    {
                                                                        // Reads the whole file synchronously. A bad path or
                                                                        // unreadable file throws, and the error goes to
                                                                        // ThrownExceptions below rather than to the result
                                                                        // subscription.
                                                                        return await _licenseProvider.ProcessLicenseAsync(File.ReadAllBytes(LicenseFilePath));
                                                                    }).DisposeWith(_disposables);

            // Runs for each successful result. The lambda is async, so the subscription does not
            // wait for it; the messages added here stay until the confirmation handler returns,
            // then are cleared.
            ReadLicenseFileCommand.Subscribe(async result =>
                                            {
                                                if (result == null)
                                                {
                                                    ValidationMessages.Add(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseWasNull", TranslationSource.Instance.CurrentCulture));

                                                    // The handler's answer is ignored here, unlike in
                                                    // LicenseCommand, so reading a file never retries.
                                                    await _licenseConfirmation.Handle("");
                                                }
                                                else if (!result.IsValid)
                                                {
                                                    foreach (var validationFailure in result.ValidationFailures)
                                                    {
                                                        string errorMessage = $"{validationFailure.Message}\n{validationFailure.HowToResolve}\n\n";
                                                        ValidationMessages.Add(errorMessage);
                                                    }

                                                    await _licenseConfirmation.Handle("");
                                                }
                                                else
                                                {
                                                    // A valid result only adds a message, which is
                                                    // cleared right after.
                                                    ValidationMessages.Add(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseIsValid", TranslationSource.Instance.CurrentCulture));
                                                }
                                                ValidationMessages.Clear();
                                            })
                          .DisposeWith(_disposables);

            // Errors, including a failed file read, are logged with a localized text, and the
            // command is not restarted.
            ReadLicenseFileCommand.ThrownExceptions.Subscribe(ex =>
                                                             {
                                                                 this.Log().ErrorException(Sytaro.Core.Properties.Resources.ResourceManager.GetString("LicenseErrorReading", TranslationSource.Instance.CurrentCulture), ex);
                                                             })
                                  .DisposeWith(_disposables);

            // Subscribe to LicenseFilePath changes and invoke ReadLicenseFileCommand
            this.WhenAnyValue(x => x.LicenseFilePath)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(a => Unit.Default)
                .InvokeCommand(ReadLicenseFileCommand)
                .DisposeWith(_disposables);
        }

        private void InitializeIconTypeProperties()
        {
            // Since TileIconPackType cannot change after construction, each flag is computed once.
            // For IconPackType.Material only IsMaterialIcon is true, and a pack type matching none
            // of the three leaves all false.
            _isModernIcon        = this.WhenAnyValue(x => x.TileIconPackType)
                                       .Where(x => true)
                                       .Select(x => x == IconPackType.Modern)
                                       .ToProperty(this,             x => x.IsModernIcon)
                                       .DisposeWith(_disposables);

            _isMaterialIcon      = this.WhenAnyValue(x => x.TileIconPackType)
                                       .Where(x => true)
                                       .Select(x => x == IconPackType.Material)
                                       .ToProperty(this,             x => x.IsMaterialIcon)
                                       .DisposeWith(_disposables);

            _isFontAwesomeIcon   = this.WhenAnyValue(x => x.TileIconPackType)
                                       .Where(x => true)
                                       .Select(x => x == IconPackType.FontAwesome)
                                       .ToProperty(this,             x => x.IsFontAwesomeIcon)
                                       .DisposeWith(_disposables);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a file picker limited to .lic files and returns the chosen path, or string.Empty
        /// when the dialog returns false. A null dialog result is treated like true. The task
        /// completes synchronously once the dialog closes, and the path is not assigned to
        /// LicenseFilePath here.
        /// </summary>
        public Task<string> LoadLicenseFileAsync()
        {
            var openFileDialog = new OpenFileDialog { DefaultExt = ".lic", Filter = "License Files|*.lic" };

            return openFileDialog.ShowDialog() ?? true ? Task.FromResult(openFileDialog.FileName) : Task.FromResult(string.Empty);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases two icon helpers, the confirmation interaction and the messages first. It then
        /// disposes _disposables with the remaining subscriptions and commands, and finally drops
        /// the service references. TileTitle and TileCodeName stay readable for the closing trace.
        /// </summary>
        public void Dispose()
        {
            if (_disposed) return;
            
            Console.WriteLine($"[MEMORY] Disposing DashboardTileViewModel: {this.TileTitle} ({this.TileCodeName}) - {System.DateTime.Now:HH:mm:ss.fff}");
            MemoryLeakMonitor.LogMemoryUsage($"DashboardTileViewModel Disposal Start: {this.TileTitle}");
            
            // Dispose ObservableAsPropertyHelpers properly
            MemoryLeakMonitor.SafeDispose(_isMaterialIcon, "IsMaterialIcon ObservableAsPropertyHelper");
            // The IsFontAwesomeIcon helper is released with _disposables below, since all three
            // helpers were added to it.
            MemoryLeakMonitor.SafeDispose(_isModernIcon, "IsModernIcon ObservableAsPropertyHelper");
            
            // Clear Reactive Command interactions  
            this._licenseConfirmation = null;
            
            // Clear ValidationMessages and its subjects
            if (this.ValidationMessages != null)
            {
                // Clear the collection first
                this.ValidationMessages.Clear();
                // DynamicData objects don't typically need explicit disposal, but clear references
                this.ValidationMessages = null;
            }
            
            // Dispose CompositeDisposable (includes all reactive subscriptions)
            MemoryLeakMonitor.SafeDispose(_disposables, "DashboardTileViewModel CompositeDisposable");
            
            // Clear service references
            this._dashboardTileReferenceProvider = null;
            // The commands that read these fields were already disposed with _disposables above.
            this._clientStateProvider = null;
            this._licenseProvider = null;
            this.HostScreen = null;

            // Set only after the cleanup steps have run.
            _disposed = true;
            
            // Closing trace for the disposal, paired with the one logged at its start.
            MemoryLeakMonitor.LogMemoryUsage($"DashboardTileViewModel Disposal Complete: {this.TileTitle}");
            Console.WriteLine($"[MEMORY] DashboardTileViewModel disposed successfully: {this.TileTitle} ({this.TileCodeName}) - {System.DateTime.Now:HH:mm:ss.fff}");
        }

        #endregion
    }
}

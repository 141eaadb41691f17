/*
 * Edits the digital ID part of the application configuration: the configuration comes from the
 * settings provider, and users with management permission can save it or pick a logo image file.
 * Each Configuration change, including the initial null value at construction, fetches the logo
 * from the provider and renders it into DigitalIdLogo on the synchronization context. Saving needs
 * only the permission flag. Adding a logo also needs a loaded configuration with
 * DigitalIdSettings. Configuration is filled only when a caller executes GetApplicationSettings;
 * the constructor does not run it.
 */
using Microsoft.Win32;
using Sytaro.Client.Entities;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditDigitalIdSettingsViewModel : TabReactiveObject, IEditDigitalIdSettingsViewModel
    {
        #region Private Vars

        private ISettingsProvider _settingsProvider;

        private readonly Interaction<string, bool> _saveConfirmation;

        private bool _hasManagementPermissions = false;

        #endregion Private Vars

        #region Public Properties/Commands

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }

        public ReactiveCommand<Unit, Media> AddDigitalIdLogoCommand { get; protected set; }

        public ReactiveCommand<Unit, Media> LoadDigitalIdLogoCommand { get; protected set; }

        public ReactiveCommand<Unit, SytaroConfiguration> GetApplicationSettings { get; private set; }

        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        private SytaroConfiguration _configuration;
        public SytaroConfiguration Configuration
        {
            get
            {
                return _configuration;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _configuration, value);
            }
        }

        public bool HasManagementPermissions
        {
            get
            {
                return _hasManagementPermissions;
            }
            private set
            {
                this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
            }
        }

        /// <summary>
        /// Returns a new array holding every declared DigitalIdHeaderType value on each read.
        /// </summary>
        public DigitalIdHeaderType[] DigitalIdHeaderTypes
        {
            get { return (DigitalIdHeaderType[])Enum.GetValues(typeof(DigitalIdHeaderType)); }
        }

        private BitmapSource _digitalIdLogo;
        /// <summary>
        /// Set only by LoadDigitalIdImageAsync, so every change arrives on the synchronization
        /// context that method captured.
        /// </summary>
        public BitmapSource DigitalIdLogo
        {
            get { return _digitalIdLogo; }
            private set { this.RaiseAndSetIfChanged(ref _digitalIdLogo, value); }
        }
        #endregion Public Properties/Commands

        #region Constructor

        /// <summary>
        /// When settingsProvider is null it is resolved from the Splat locator. The permission flag
        /// has a private setter assigned only here, so it stays fixed for the instance's lifetime.
        /// </summary>
        public EditDigitalIdSettingsViewModel(IScreen screen, ISettingsProvider settingsProvider = null,
                                          bool hasManagementPermissions = false)
        {
            // Get Services
            HostScreen = screen;
            _settingsProvider = settingsProvider ?? Locator.Current.GetService<ISettingsProvider>();

            this.HasManagementPermissions = hasManagementPermissions;

            Title = Core.Properties.Resources.ResourceManager.GetString("Settings_DigitalId", TranslationSource.Instance.CurrentCulture);
            var sSettingsText = Core.Properties.Resources.ResourceManager.GetString("Settings", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>(2)
            {
                sSettingsText,
                Title
            };
            // Its result is assigned to Configuration, and that change triggers the logo reload
            // wired below.
            GetApplicationSettings = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _settingsProvider.GetApplicationConfigurationAsync();
            });

            GetApplicationSettings.Subscribe(x =>
            {
                Configuration = x;
            });

            GetApplicationSettings.ThrownExceptions.Subscribe(
            ex =>
            {
                // A load failure is only logged; Configuration keeps its previous value.
                this.Log().ErrorException("Error Loading Application Settings", ex);
            });

            // Setup Interaction Confirmation Command
            _saveConfirmation = new Interaction<string, bool>();

            // Save stays enabled exactly while HasManagementPermissions is true.
            IObservable<bool> saveConfigurationCommandCanExecute =
                            this.WhenAnyValue(hasPerm => hasPerm.HasManagementPermissions);

            SaveCommand = ReactiveCommand.CreateFromTask(() =>
            {
                // Sends whatever Configuration holds when the command runs, including any logo
                // media id set by AddDigitalIdLogoCommand.
                return _settingsProvider.SaveAsync(Configuration);
            }, saveConfigurationCommandCanExecute);

            SaveCommand.Subscribe(async result =>
            {
                // A null SavedObject is a save that failed (the provider logs the error and returns
                // no object): the status line says so.
                if (result.SavedObject != null)
                {
                    // Waits until the view's handler answers the interaction; the bool it returns
                    // is not used.
                    await _saveConfirmation.Handle(string.Format(Core.Properties.Resources.ResourceManager.GetString("Settings_DigitalIdSaved", TranslationSource.Instance.CurrentCulture))); // Handles the confirmation
                    // Writes the backing field directly, so no property change is raised: the logo
                    // reload and the AddLogoEnabled check do not run for the saved copy.
                    _configuration = result.SavedObject as SytaroConfiguration;
                }
                else
                {
                    Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
                }
            });

            // A failed save is shown in the shell's status line, as the system settings tab does.
            SaveCommand.ThrownExceptions.Subscribe(
            ex =>
            {
                // Exceptions thrown by SaveAsync end up here rather than in the Subscribe above,
                // so they reach the status line as well as the log.
                this.Log().ErrorException("Error Saving Digital ID Settings", ex);
                Locator.Current.GetService<ShellViewModel>().StatusUpdate = Core.Properties.Resources.ResourceManager.GetString("Settings_SaveError", TranslationSource.Instance.CurrentCulture);
            });

            // Fetches the logo media from the provider; rendering is a separate step in
            // LoadDigitalIdImageAsync.
            LoadDigitalIdLogoCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                return await _settingsProvider.GetDigitalIdLogoAsync();
            });

            LoadDigitalIdLogoCommand.Subscribe(media =>
            {
                // The returned task is not awaited; the bitmap appears once the scheduled work
                // runs.
                LoadDigitalIdImageAsync(media);

            });

            LoadDigitalIdLogoCommand.ThrownExceptions.Subscribe(
            ex =>
            {
                this.Log().ErrorException("Error Loading Digital ID", ex);
            });

            // WhenAnyValue emits the current value when subscribed, so the logo command runs once
            // during construction with Configuration still null and again after each later change.
            // InvokeCommand skips a value while the command cannot execute, for example while a
            // previous load is still running.
            this.WhenAnyValue(x => x.Configuration)
                .Select(a => System.Reactive.Unit.Default)
                .InvokeCommand(this, x => x.LoadDigitalIdLogoCommand);

            // Configuration is observed so the value is recomputed when it changes. The result
            // needs the permission flag and a loaded configuration with digital ID settings.
            IObservable<bool> AddLogoEnabled =
                this.WhenAnyValue(x => x.Configuration, x => x.HasManagementPermissions, (u, p) => p && u != null && u.DigitalIdSettings != null);

            AddDigitalIdLogoCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                // The scheduler comes from the synchronization context current when the command
                // body starts, so the file dialog is shown on that thread rather than on a pool
                // thread.
                var media = await Task.Factory.StartNew(() =>
                {
                    var ofd = new OpenFileDialog();
                    ofd.DefaultExt = ".png";
                    ofd.Filter = "Image Files (*.jpeg, *.jpg, *.png, *.gif)|*.jpeg; *.jpg; *.png; *.gif";

                    // ShowDialog returns a nullable bool; only an explicit true counts, and cancel
                    // or close yields a null result.
                    var result = ofd.ShowDialog();
                    if (result == true)
                    {
                        string filename = ofd.FileName;
                        // Lowercasing lets upper-case extensions match: "Logo.JPEG" becomes
                        // ".jpeg" and maps to JPG. Any other extension also falls back to JPG.
                        var ext = Path.GetExtension(filename).ToLower();
                        FileType fileType = FileType.JPG;
                        switch (ext)
                        {
                            case ".png":
                                fileType = FileType.PNG;
                                break;
                            case ".gif":
                                fileType = FileType.GIF;
                                break;

                            case ".jpg":
                            case ".jpeg":
                                fileType = FileType.JPG;
                                break;

                            default:
                                fileType = FileType.JPG;
                                break;
                        }

                        // The whole file is read into memory as the media content, with no size
                        // check.
                        var JPEGFormat = new Media()
                        {
                            Content = File.ReadAllBytes(filename),
                            MediaType = MediaType.IMAGE,
                            FileType = fileType
                        };

                        return JPEGFormat;
                    }
                    else
                        return null;
                }
                , CancellationToken.None
                , TaskCreationOptions.None
                , TaskScheduler.FromCurrentSynchronizationContext());

                return media;
            }, AddLogoEnabled);

            // A null media (dialog cancelled) does nothing.
            AddDigitalIdLogoCommand.Subscribe(media =>
            {
                if (media != null)
                {
                    // The provider stores the logo and returns its media id. That id is written
                    // into the in-memory configuration only, so it is persisted by the next Save.
                    var newMediaId = _settingsProvider.UpdateDigitalIdLogo(media);
                    // AddLogoEnabled required Configuration and DigitalIdSettings to be non-null
                    // for the command to run.
                    Configuration.DigitalIdSettings.HeaderLogoMediaId = newMediaId;

                    // Previews the chosen media directly instead of fetching it back from the
                    // provider.
                    LoadDigitalIdImageAsync(media);
                }
            });

            AddDigitalIdLogoCommand.ThrownExceptions.Subscribe(
             ex =>
             {
                 this.Log().Error(ex, "Error Adding Digital ID Logo");
             });

            // The header Save button shares SaveCommand's can-execute, so it is disabled without
            // permission.
            HeaderCommands = new List<CommandWrapper>()
            {
               new CommandWrapper()
                    {
                        Content = Core.Properties.Resources.ResourceManager.GetString("Save", TranslationSource.Instance.CurrentCulture),
                        Command = SaveCommand
                    }
            };
        }

        #endregion Constructor

        #region IReactiveObject implementation

        // Reference to IScreen that owns the routable view model.
        public IScreen HostScreen { get; protected set; }

        // Unique identifier for the view model
        // The View Locator associates the RoutableViewModel with a view based on this Key
        public string UrlPathSegment { get => "editdigitalidsettings"; }

        #endregion IReactiveObject implementation

        #region Private Methods

        /// <summary>
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when
        /// the calling thread has no synchronization context. This method must therefore be called
        /// from a thread that has one, such as the UI thread.
        /// </summary>
        private Task<BitmapSource> LoadDigitalIdImageAsync(Media media)
        {
            var ui = TaskScheduler.FromCurrentSynchronizationContext();

            return Task.Factory.StartNew(() =>
            {
                // ImageHelper.LoadImage builds the bitmap from the media and also receives the
                // blank image path. The property is assigned before the value is returned, so
                // bindings update even when callers ignore the task.
                DigitalIdLogo = ImageHelper.LoadImage(media, "\\Resources\\Blank.jpg");

                return DigitalIdLogo;
            }
            , CancellationToken.None
            , TaskCreationOptions.None
            , ui);
        }

        #endregion Private Methods
    }
}

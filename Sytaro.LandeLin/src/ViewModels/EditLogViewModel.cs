/*
 * Builds the log-detail screen from two view models: an outer routable one that holds a tab
 * collection, and one tab that shows a single audit log. The outer constructor creates the details
 * tab with the same screen, log and provider, then selects it by index. The tab formats the log's
 * source details as JSON whenever they change. On the UI synchronization context captured at
 * construction, it also asks the video-integration provider whether cameras apply to this log,
 * then loads the door's cameras and a thumbnail for each at the event time. ExpandImage fetches a
 * larger image for one camera on demand, using the same timestamp conversion.
 */
using NLog;
using Sytaro.Client.Entities;
using Sytaro.Communication.Common;
using Sytaro.Core.Common;
using Sytaro.Core.Enums;
using Sytaro.Core.Localization;
using Sytaro.LandeLin.Extensions;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Views;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Sytaro.Core.UI;
using System.Threading.Tasks;
using System.Reactive.Concurrency;
using Splat;
using Sytaro.Core.Helpers;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Media.Imaging;


namespace Sytaro.LandeLin.ViewModels
{

    /// <summary>
    /// View model for editing log details
    /// </summary>
    public class EditLogDetailsViewModel : TabReactiveObject, ReactiveUI.IRoutableViewModel, IEditLogDetailsViewModel, IActivatableViewModel
    {
        /// <summary>
        /// Taken from the constructor argument or, when that is null, from Splat's service locator.
        /// </summary>
        private IAuditLogProvider _auditLogProvider;
        /// <summary>
        /// Used for the enable check, the camera list, the door's camera mapping and every image
        /// request; it is resolved from the locator when it is not passed in.
        /// </summary>
        private IVideoIntegrationProvider _videoIntegrationProvider;

        private HeaderViewModel _header;
        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        private AuditLog _auditLog;

        /// <summary>
        /// The log whose details are being edited.
        /// </summary>
        public AuditLog AuditLog
        {
            get { return _auditLog; }
            set { this.RaiseAndSetIfChanged(ref _auditLog, value); }
        }

        private string _eventDetails;
        public string EventDetails
        {
            get { return _eventDetails; }
            set { this.RaiseAndSetIfChanged(ref _eventDetails, value); }
        }

        /// <summary>
        /// Backing field for ShowViCameras; it turns true before the camera list and thumbnails
        /// load, and stays false when the log does not qualify.
        /// </summary>
        private bool _showViImages;
        public bool ShowViCameras
        {
            get { return _showViImages; }
            set { this.RaiseAndSetIfChanged(ref _showViImages, value); }
        }

        /// <summary>
        /// Assigned as a whole new list only after every thumbnail has been set, so a binding sees
        /// a single change and not one per camera.
        /// </summary>
        private List<ViCamera> viCameras;
        public List<ViCamera> ViCameras
        {
            get { return viCameras; }
            set { this.RaiseAndSetIfChanged(ref viCameras, value); }
        }

        /// <summary>
        /// Takes the camera the user picked and yields an image requested with 800 instead of the
        /// 400 the thumbnails use, at the same event timestamp.
        /// </summary>
        public ReactiveCommand<ViCamera, System.Windows.Media.Imaging.BitmapSource> ExpandImage { get; private set; }


        public EditLogDetailsViewModel(IScreen screen, AuditLog log,
            IAuditLogProvider auditLogProvider = null, IVideoIntegrationProvider videoIntegrationProvider = null, string sourceName = "Logs")
        {            
            sourceName = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Logs", TranslationSource.Instance.CurrentCulture);

            _auditLogProvider = auditLogProvider ?? Locator.Current.GetService<IAuditLogProvider>();
            _videoIntegrationProvider = videoIntegrationProvider ?? Locator.Current.GetService<IVideoIntegrationProvider>();


            HostScreen = screen;

            // Get the event log.
            this.AuditLog = log;

            // setup the header portion of the view model.
            this._title = Sytaro.Core.Properties.Resources.ResourceManager.GetString("LogDetails", TranslationSource.Instance.CurrentCulture);
            // The breadcrumb trail holds only the localized title, looked up in the culture
            // current at construction.
            this.Breadcrumbs = new List<string>() { this._title };

            // Format the event details
            this.WhenAnyValue(x => x.AuditLog.SourceDetails)
                .Subscribe((x) =>
                {                    
                    // WhenAnyValue emits the current value on subscription, so EventDetails is
                    // filled at once; a null SourceDetails gives an empty string and is never
                    // passed to the formatter.
                    if (x == null)
                    {
                        this.EventDetails = string.Empty;
                        return;
                    }

                    this.EventDetails = JsonSerializationHelper.FormatJSON(x);                  
                })
                .DisposeWith(this.Disposables);

            // FromCurrentSynchronizationContext throws InvalidOperationException when the current
            // thread has no synchronization context, so this constructor must run on a thread that
            // has one, such as the WPF UI thread.
            var uiThreadScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            // Running the async lambda on that scheduler keeps its start and each continuation
            // after an await on the UI context, so ShowViCameras, ViCameras and the thumbnails are
            // set there; the constructor returns without waiting for the loading.
            Task.Factory.StartNew(async () =>
            { 
                // Retrieve the list of cameras that can be navigated to based on a log 
                // (the event needs to have loaded the cameras from the database).
                // and determine if it's necessary to show any camera thumbnails.
                bool showViCameras = await _videoIntegrationProvider.IsVideoIntegrationEnabledAsync()
                && log.EventSourceType == EventSourceType.LockAudit
           && log.SourceEntityId != null;

                // Cameras apply only when integration is enabled, the log is a lock audit and it
                // has a source entity; the provider check is awaited first on every run, and the
                // other two tests follow only if it returns true.
                if (showViCameras)                                             
                {
                    ShowViCameras = true;
                    List<ViCamera> cams = (await _videoIntegrationProvider.GetViCamerasListAsync()).ToList();

                    // Now map the viCameras from the camera list with the ViCameras for this door.
                    Sytaro.Client.Entities.DoorViCameras doorViCamera = await _videoIntegrationProvider.GetDoorViCamerasAsync((int)log.SourceEntityId);
                    // Runs before the thumbnail loop, which iterates the door's ViCameras; the int
                    // cast relies on the earlier non-null check of SourceEntityId.
                    doorViCamera.SetViCamerasFromAll(cams);

                    // Load the camera images from vi.
                    foreach (var cam in doorViCamera.ViCameras)
                    {
                        // Thumbnails are requested one camera at a time, each awaited before the
                        // next, all at the same timestamp.
                        var media = await _videoIntegrationProvider.GetCameraThumbnailAsync(cam.ViCameraId, TimestampConversion(log), 400, 0); 
                        cam.Thumbnail = ImageHelper.LoadImage(media, "\\Resources\\Blank.jpg");
                       
                    }
                    
                    // ToList creates a new list, so the assignment raises a change notification
                    // once all thumbnails are in place.
                    ViCameras = doorViCamera.ViCameras.ToList();                  
                }

            }, System.Threading.CancellationToken.None, TaskCreationOptions.None, uiThreadScheduler);


            // Captures the constructor's log, so expanded images use that log's event time even if
            // AuditLog is later replaced.
            ExpandImage = ReactiveCommand.CreateFromTask(async (ViCamera selectedCamera) => 
            {
                var media = await _videoIntegrationProvider.GetCameraThumbnailAsync(selectedCamera.ViCameraId, TimestampConversion(log), 800, 0);
                return ImageHelper.LoadImage(media, "\\Resources\\Blank.jpg");
            });

            // Logs each successful expansion; the image reaches callers through the command's own
            // result stream.
            ExpandImage.Subscribe((result) =>
            {
                this.Log().Info("Camera image expanded");
            }
                );

        }

        /// <summary>
        /// Gives the time from the Unix epoch to EventDateTime in microseconds, as milliseconds
        /// times 1000; for an event one second after the epoch, TotalMilliseconds is 1000 and the
        /// result is 1000000.
        /// </summary>
        private double TimestampConversion(AuditLog log)
        {
            var _microSince1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (log.EventDateTime - _microSince1970).TotalMilliseconds * 1000;
        }

        // property used by the screen for navigation
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Route segment ReactiveUI uses for this tab when navigating.
        /// </summary>
        public string UrlPathSegment { get { return "editlogdetails"; } }

        /// <summary>
        /// Lets ReactiveUI activate and deactivate this view model together with its view.
        /// </summary>
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        public ViewModelActivator Activator { get { return _viewModelActivator; } }

    }

    /// <summary>
    /// View-model for the Logs area of the system
    /// </summary>
    public class EditLogViewModel : ReactiveObject, IEditLogViewModel, ReactiveUI.IRoutableViewModel
    {
        private IAuditLogProvider _auditLogProvider;

        public string Title
        {
            // Looked up on every read, so the title follows the culture current at that time.
            get { return Sytaro.Core.Properties.Resources.ResourceManager.GetString("LogDetails", TranslationSource.Instance.CurrentCulture); }
        }

        private HeaderViewModel _header;
        public HeaderViewModel Header
        {
            get { return _header; }
            set { this.RaiseAndSetIfChanged(ref _header, value); }
        }

        /// <summary>
        /// Filled once in the constructor by writing the field directly, which raises no change
        /// notification.
        /// </summary>
        private CustomObservableCollection<TabReactiveObject> _tabItems;
        public CustomObservableCollection<TabReactiveObject> TabItems
        {
            get { return _tabItems; }
            set { this.RaiseAndSetIfChanged(ref _tabItems, value); }
        }

        /// <summary>
        /// Holds one of the entries in TabItems; the constructor picks it by the tab index
        /// argument.
        /// </summary>
        private TabReactiveObject _selectedItem;
        public TabReactiveObject SelectedItem
        {
            get { return _selectedItem; }
            set { this.RaiseAndSetIfChanged(ref _selectedItem, value); }
        }

        private AuditLog _auditLog;

        /// <summary>
        /// The log whose details are being edited.
        /// </summary>
        public AuditLog AuditLog
        {
            get { return _auditLog; }
            set { this.RaiseAndSetIfChanged(ref _auditLog, value); }
        }

        /// <summary>
        /// Only one tab is added, so selectedTabIndex must be 0; any other value indexes past the
        /// end of the collection.
        /// </summary>
        public EditLogViewModel(IScreen screen, AuditLog log,
            IAuditLogProvider auditLogProvider = null, int selectedTabIndex = 0, string sourceName = "Logs")
        {
            sourceName = Sytaro.Core.Properties.Resources.ResourceManager.GetString("Logs", TranslationSource.Instance.CurrentCulture);
                        
            _auditLogProvider = auditLogProvider ?? Locator.Current.GetService<IAuditLogProvider>();

            // initiate the header portion of the view model.
            this.Header = new HeaderViewModel(screen);
            // BackText is the localized Logs string looked up above.
            this.Header.BackText = sourceName;
       
            HostScreen = screen;

            // Get the event log.
            this.AuditLog = log;

            // Initiate the custom observable collection that will contain the tab items.
            this._tabItems = new CustomObservableCollection<TabReactiveObject>();

            // Add the tab screens.
            this._tabItems.Add(new EditLogDetailsViewModel(screen, log, _auditLogProvider, sourceName : "Logs"));

            // Set the selected tab index.
            this.SelectedItem = this._tabItems[selectedTabIndex];

        }


        // property used by the screen for navigation
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Route segment ReactiveUI uses for this screen when navigating.
        /// </summary>
        public string UrlPathSegment { get { return "editlog"; } }
    }
}

/*
 * Backs a door's video-integration tab: it lists all cameras, lists the cameras assigned to the
 * door, and lets the user add or remove assignments and view a larger camera image. Control flows
 * as a chain. A non-zero DoorId runs GetIsEnabled, which sets tab visibility. If the result is
 * true, it runs LoadAllCameras, and each completion of that runs LoadAssignedCameras. After
 * assigned loads stop arriving for 100 ms, thumbnails are fetched. Two SourceCaches keyed by
 * ViCameraId feed the sorted read-only collections that the view binds to.
 */
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.Localization;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Providers;
using Sytaro.LandeLin.Views;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using DynamicData;
using CoreResources = Sytaro.Core.Properties.Resources;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// This view is used for the Edit Door Add Cameras tab
    /// </summary>
    public class EditDoorViCamerasViewModel : TabReactiveObject, IRoutableViewModel, IEditDoorViCamerasViewModel, IActivatableViewModel
    {
        #region private fields

        private IVideoIntegrationProvider _videoIntegrationProvider;

        private int _doorId;
        /// <summary>
        /// Resolved from the service locator when the field is initialised; every success and error
        /// message for this tab is written to its StatusUpdate.
        /// </summary>
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();
        private IEditDoorViewModel _parentViewModel;
        /// <summary>
        /// Assigned once in the constructor by the Bind call of the all-cameras pipeline, and
        /// updated on the main thread.
        /// </summary>
        private readonly ReadOnlyObservableCollection<ViCamera> _cameras;
        /// <summary>
        /// Filled the same way from the assigned-cameras cache; AddCameraToDoor and
        /// RemoveCameraFromDoor change it only through that cache.
        /// </summary>
        private readonly ReadOnlyObservableCollection<ViCamera> _assignedCameras;
        private ViCamera _selectedCameraInput;
        private bool _hasManagementPermissions = false;
        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
            
        #endregion

        #region Public properties
        public int DoorId {
            get => _doorId;
            set => this.RaiseAndSetIfChanged(ref _doorId, value);
        }

        public IEditDoorViewModel ParentViewModel
        {
            get => _parentViewModel;
            set => this.RaiseAndSetIfChanged(ref _parentViewModel, value);
        }

        public ReadOnlyObservableCollection<ViCamera> Cameras => _cameras;

        public ReadOnlyObservableCollection<ViCamera> AssignedCameras => _assignedCameras;

        public ViCamera SelectedCameraInput {
            get => _selectedCameraInput;
            set => this.RaiseAndSetIfChanged(ref _selectedCameraInput, value);
        }

        /// <summary>
        /// Callers outside the class hierarchy cannot read it, and only this class can set it; it
        /// is set once from the constructor argument.
        /// </summary>
        protected bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public ReactiveCommand<Unit, bool> GetIsEnabled { get; private set; }
        public ReactiveCommand<Unit, Unit> LoadAllCameras { get; private set; }
        public ReactiveCommand<Unit, Unit> LoadAssignedCameras { get; private set; }
        public ReactiveCommand<ViCamera, Unit> AddCameraToDoor { get; private set; }
        public ReactiveCommand<ViCamera, Unit> RemoveCameraFromDoor { get; private set; }
        public ReactiveCommand<ViCamera, BitmapSource> ExpandImage { get; private set; }

        #endregion

        /// <summary>
        /// Must specify a Door for this form to edit
        /// </summary>
        public EditDoorViCamerasViewModel(IScreen screen, Door door,
            bool hasManagementPermissions, IVideoIntegrationProvider videoIntegrationProvider = null)
        {
            HostScreen = screen;
            // The tab stays hidden until GetIsEnabled reports true, and also stays hidden if that
            // check throws.
            IsTabVisible = false;
            
            // An injected provider wins; otherwise the one registered in the service locator is
            // used.
            _videoIntegrationProvider = videoIntegrationProvider ?? Locator.Current.GetService<IVideoIntegrationProvider>();

            // DoorId is set before the WhenAnyValue subscription below, which emits the current
            // value on subscribe, so this initial id starts the load chain if it is non-zero.
            DoorId = door.DoorId;
            HasManagementPermissions = hasManagementPermissions;

            _title = CoreResources.ResourceManager.GetString("DoorsVideoIntegration", TranslationSource.Instance.CurrentCulture);
            Breadcrumbs = new List<string>(2) { door.Name, _title }.AsEnumerable();
            
            GetIsEnabled = ReactiveCommand.CreateFromTask(async _ =>
            {
                bool result = await _videoIntegrationProvider.IsVideoIntegrationEnabledAsync();
                IsTabVisible = result;
                return result;
            });
            GetIsEnabled.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not get enabled");
                this.Log().DebugException("Could not get enabled", ex);
                _shellViewModel.StatusUpdate = CoreResources.ResourceManager.GetString("ErrorLoadingEnabledState", TranslationSource.Instance.CurrentCulture);
            });

            // Cameras Cache and UI Update
            var camerasCache = new SourceCache<ViCamera, string>(cam => cam.ViCameraId);
            // A null Name sorts as an empty string, so nameless cameras come first. ObserveOn
            // comes before Bind so the UI-bound collection is only mutated on the main thread.
            var camerasObservable = camerasCache
                .Connect()
                .Sort(SortExpressionComparer<ViCamera>.Ascending(t => t.Name == null ? "" : t.Name))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _cameras)
                .DisposeMany()
                .Subscribe();

            var assignedCamerasCache = new SourceCache<ViCamera, string>(cam => cam.ViCameraId);
            var assignedCamerasObservable = assignedCamerasCache
                .Connect()
                .Sort(SortExpressionComparer<ViCamera>.Ascending(t => t.Name == null ? "" : t.Name))
                .ObserveOn(RxApp.MainThreadScheduler)
                .Bind(out _assignedCameras)
                .DisposeMany()
                .Subscribe();
            
            // Clearing before AddOrUpdate drops cameras the provider no longer returns; a plain
            // AddOrUpdate would keep them.
            LoadAllCameras = ReactiveCommand.CreateFromTask(async _ =>
            {
                camerasCache.Clear();
                var cams = (await _videoIntegrationProvider.GetViCamerasListAsync()).ToList();
                camerasCache.AddOrUpdate(cams);
            });

            LoadAssignedCameras = ReactiveCommand.CreateFromTask(async _ =>
            {
                assignedCamerasCache.Clear();
                
                // The door's entries are given the already-loaded full list through
                // SetViCamerasFromAll. This is why the load is chained after LoadAllCameras rather
                // than run alongside it.
                var doorViCameras = await _videoIntegrationProvider.GetDoorViCamerasAsync(DoorId);
                doorViCameras.SetViCamerasFromAll(_cameras);
                assignedCamerasCache.AddOrUpdate(doorViCameras.ViCameras);
            });

            LoadAllCameras.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Could not load cameras");
                this.Log().DebugException("Could not load cameras", ex);
                _shellViewModel.StatusUpdate = CoreResources.ResourceManager.GetString("DoorsErrorLoadingCameras", TranslationSource.Instance.CurrentCulture);
            });

            LoadAssignedCameras.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error($"Could not load cameras for door: {door.Name} (id={door.DoorId})");
                this.Log().DebugException("Could not load cameras", ex);
                _shellViewModel.StatusUpdate = CoreResources.ResourceManager.GetString("DoorsErrorsLoadingCamerasForDoors", TranslationSource.Instance.CurrentCulture) + door.Name;
            });

            // A DoorId of zero is filtered out, so no enabled check or camera load happens for it.
            this.WhenAnyValue(x => x.DoorId)
                .Where(x => x != 0)
                .Select(_ => Unit.Default)
                .InvokeCommand(this, x => x.GetIsEnabled);
                
            // When the enabled check returns false, cameras are never loaded.
            GetIsEnabled.Subscribe(x =>
            {
                if (x)
                {
                    LoadAllCameras.Execute().Subscribe();
                }
            });
            // Runs on each completed LoadAllCameras, so the assigned list is rebuilt after every
            // full reload.
            LoadAllCameras.Subscribe(x => LoadAssignedCameras.Execute().Subscribe());
                
            // Controls when the add command can execute: only while a camera with a non-empty
            // ViCameraId is selected. The camera actually added is the command parameter, not
            // necessarily SelectedCameraInput.
            var addBtnEnabledWhen = this.WhenAnyValue(x => x.SelectedCameraInput, x => x != null && !string.IsNullOrEmpty(x.ViCameraId));
            AddCameraToDoor = ReactiveCommand.CreateFromTask(async (ViCamera selectedCamera) =>
            {
                await _videoIntegrationProvider.AddCameraToDoorAsync(DoorId, selectedCamera.ViCameraId);
                // Reloads the assigned list from the provider rather than inserting locally, and
                // this reload in turn triggers the throttled thumbnail pass.
                await LoadAssignedCameras.Execute();
            }, addBtnEnabledWhen);
            AddCameraToDoor.Subscribe(result =>
            {
                _shellViewModel.StatusUpdate = CoreResources.ResourceManager.GetString("DoorsCameraAdded", TranslationSource.Instance.CurrentCulture);
              
                this.Log().Info("Camera added to Door");
            });
            AddCameraToDoor.ThrownExceptions.Subscribe(ex =>
            {
                _shellViewModel.StatusUpdate = CoreResources.ResourceManager.GetString("DoorsErrorAddingCamera", TranslationSource.Instance.CurrentCulture) + door.Name;
                this.Log().Error("Error Adding Camera");
                this.Log().DebugException($"Could not add camera to Door \"{door.Name}\"", ex);

            });

            // Throttle waits for 100 ms without a new result before loading thumbnails. For
            // example, two assigned loads 50 ms apart produce one pass over AssignedCameras, read
            // when the pass runs.
            LoadAssignedCameras
                .Throttle(TimeSpan.FromMilliseconds(100), RxApp.MainThreadScheduler)
                .Subscribe(a => LoadThumbsForCameras(AssignedCameras));
                
            // Unlike adding, removal updates the cache locally without reloading, so no thumbnail
            // pass follows and no status message is shown.
            RemoveCameraFromDoor = ReactiveCommand.CreateFromTask(async (ViCamera selectedCamera) =>
            {
                await _videoIntegrationProvider.RemoveCameraFromDoorAsync(DoorId, selectedCamera.ViCameraId);
                // Removing by key: if the id is not in the cache, the cache is left unchanged.
                assignedCamerasCache.Remove(selectedCamera.ViCameraId);
            });
            RemoveCameraFromDoor.Subscribe(result =>
            {
                this.Log().Info("Camera removed from Door");
            });
            RemoveCameraFromDoor.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Error Removing Camera");
                this.Log().DebugException($"Could not remove camera from Door \"{door.Name}\"", ex);
            });

            // Fetches the camera image at width 800 on demand; the resulting BitmapSource is the
            // command's output for the view to display.
            ExpandImage = ReactiveCommand.CreateFromTask(async (ViCamera selectedCamera) =>
            {
                Media media =
                    await _videoIntegrationProvider.GetCameraThumbnailAsync(selectedCamera.ViCameraId, -1, width: 800);
                // Passes the Blank.jpg resource path to ImageHelper.LoadImage along with the
                // fetched media.
                return ImageHelper.LoadImage(media, "\\Resources\\Blank.jpg");
            });
            ExpandImage.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Error Expanding Camera Image");
                this.Log().DebugException("Could not load camera image", ex);
            });
            ExpandImage.Subscribe(result =>
            {
                this.Log().Info("Camera image expanded");

            });
        }

        /// <summary>
        /// Starts one task per camera without awaiting them, so thumbnails arrive independently and
        /// in any order. The scheduler comes from the caller's synchronization context, so this
        /// must be called on a thread that has one; here it runs from the main-thread throttle.
        /// </summary>
        void LoadThumbsForCameras(IEnumerable<ViCamera> cameras)
        {
            foreach (var cam in cameras)
            {
                // Each task starts on that context, so the code before the await and the Thumbnail
                // assignment after it run back on the UI thread.
                var scheduler = TaskScheduler.FromCurrentSynchronizationContext();
                Task.Factory.StartNew(async () =>
                {
                    Media media =
                        await _videoIntegrationProvider.GetCameraThumbnailAsync(cam.ViCameraId);
                    cam.Thumbnail = ImageHelper.LoadImage(media, "\\Resources\\Blank.jpg");
                }, CancellationToken.None, TaskCreationOptions.None, scheduler);
            }
        }

        #region IRoutableViewModel interface
        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// Route segment used when this view model is navigated to through HostScreen.
        /// </summary>
        public string UrlPathSegment { get { return "editdoorvicameras"; } }

        #endregion

        /// <summary>
        /// Exposes the activator that ReactiveUI uses for this view model's activation lifetime.
        /// </summary>
        public ViewModelActivator Activator => _viewModelActivator;
    }
}

/*
 * Backs the General tab for editing one access controller. It loads the controller's online state,
 * connection info, assigned online doors, door choices and firmware list. It exposes commands to
 * save, update firmware, download and zip log files, read or regenerate the controller password,
 * and restart the controller. All wiring happens in the constructor: replacing Controller re-runs
 * the load commands through WhenAnyValue, and each view activation reloads the firmware list.
 * Results reach the view through Interactions, a dialog manager and message boxes, and reach the
 * shell through its StatusUpdate text, while a manage permission read once at construction gates
 * most write commands.
 */
using DynamicData;
using DynamicData.Binding;
using Sytaro.Client.Entities;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Extensions.Dialogs;
using Sytaro.LandeLin.Identity;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Sytaro.Core.Enums;
using Sytaro.LandeLin.Providers;
using Sytaro.Core.Contracts;
using Sytaro.Security;
using System.Windows.Forms;
using Splat;
using MessageBox = System.Windows.MessageBox;
using Clipboard = System.Windows.Clipboard;

namespace Sytaro.LandeLin.ViewModels
{
    /// <summary>
    /// Implements IActivatableViewModel so the WhenActivated block at the end of the constructor
    /// runs when the view activates, using the Activator declared below.
    /// </summary>
    public class EditControllerGeneralViewModel : TabReactiveObject, IEditControllerGeneralViewModel, IActivatableViewModel
    {
        private IControllerProvider _controllerProvider;
        private IDoorProvider _doorProvider;
        private IFirmwareProvider _firmwareProvider;
        private ICustomDialogManager _dialogManager;
        private IServiceFactory _serviceFactory;
        //Confirmations
        private readonly Interaction<string, bool> _saveConfirmation;
        /// <summary>
        /// Handled after each successful save with the confirmation text; if the view registers no
        /// handler, Handle throws and the save subscriber catches and logs it.
        /// </summary>
        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;
        private readonly Interaction<bool, bool> _updateControllerFirmwareComplete;
        /// <summary>
        /// Fired with the bool returned by UpdateFirmwareAsync once the firmware update command
        /// completes.
        /// </summary>
        public Interaction<bool, bool> UpdateControllerFirmwareComplete => _updateControllerFirmwareComplete;
        private readonly Interaction<string, bool> _controllerPasswordConfirmation;
        /// <summary>
        /// Receives the retrieved password, and only a true answer from the handler copies it to
        /// the clipboard.
        /// </summary>
        public Interaction<string, bool> ControllerPasswordConfirmation => _controllerPasswordConfirmation;

        private readonly Interaction<string, bool> _generateNewPasswordConfirmation;
        /// <summary>
        /// Asks the user to confirm, and only a true answer leads to a GenerateNewPasswordAsync
        /// call.
        /// </summary>
        public Interaction<string, bool> GenerateNewPasswordConfirmation => _generateNewPasswordConfirmation;

        private Controller _controller;
        public Controller Controller
        {
            get => _controller;
            // Replacing the controller raises change notification, which re-runs the online,
            // assigned-door and door-list loads wired near the end of the constructor.
            set => this.RaiseAndSetIfChanged(ref _controller, value);
        }

        // Controller Status?
        private bool _controllerConnected;
        /// <summary>
        /// Set only from LoadControllerOnline's result; it enables the firmware update and log
        /// download commands.
        /// </summary>
        public bool ControllerConnected
        {
            get => _controllerConnected;
            set => this.RaiseAndSetIfChanged(ref _controllerConnected, value);
        }

        private ControllerConnectionInfo _controllerConnectionInfo;
        public ControllerConnectionInfo ControllerConnectionInfo
        {
            get => _controllerConnectionInfo;
            set => this.RaiseAndSetIfChanged(ref _controllerConnectionInfo, value);
        }

        private IEditControllerViewModel _parentViewModel;
        public IEditControllerViewModel ParentViewModel
        {
            get => _parentViewModel;
            set => this.RaiseAndSetIfChanged(ref _parentViewModel, value);
        }

        private ObservableCollectionExtended<AssignOnlineDoorViewModel> _assignOnlineDoorVMs;
        /// <summary>
        /// Holds one door selector per assigned online door; the constructor seeds one, and a
        /// second is appended when the assigned-door load returns exactly two doors.
        /// </summary>
        public ObservableCollectionExtended<AssignOnlineDoorViewModel> AssignOnlineDoorVMs
        {
            get => _assignOnlineDoorVMs;
            set => this.RaiseAndSetIfChanged(ref _assignOnlineDoorVMs, value);
        }

        private int _controllerFirmwareId;
        public int ControllerFirmwareId
        {
            get => _controllerFirmwareId;
            set => this.RaiseAndSetIfChanged(ref _controllerFirmwareId, value);
        }

        /// <summary>
        /// Read-only mirror of ControllerFirmwareSource, kept in step by a DynamicData binding set
        /// up in the constructor, so the view sees each change the firmware load makes.
        /// </summary>
        private readonly ReadOnlyObservableCollection<FirmwareFile> _controllerFirmwares;
        public ReadOnlyObservableCollection<FirmwareFile> ControllerFirmwares => _controllerFirmwares;
        private ObservableCollectionExtended<FirmwareFile> _controllerFirmwareSource;
        public ObservableCollectionExtended<FirmwareFile> ControllerFirmwareSource
        {
            get => _controllerFirmwareSource;
            set => this.RaiseAndSetIfChanged(ref _controllerFirmwareSource, value);
        }


        /// <summary>
        /// Door ids sent with a save; rebuilt from the selectors on each save and from the server
        /// on each non-empty assigned-door load.
        /// </summary>
        private IEnumerable<int> _onlineDoorIds;
        public IEnumerable<int> OnlineDoorIds
        {
            get => _onlineDoorIds;
            set => this.RaiseAndSetIfChanged(ref _onlineDoorIds, value);
        }

        private ObservableCollectionExtended<SimpleKeyValueWithOrganization> _onlineDoors;
        /// <summary>
        /// Choice list shared by every AssignOnlineDoorViewModel; the load subscriber refills it
        /// with a 'None' entry keyed 0 ahead of the server list.
        /// </summary>
        public ObservableCollectionExtended<SimpleKeyValueWithOrganization> OnlineDoors
        {
            get => _onlineDoors;
            set => this.RaiseAndSetIfChanged(ref _onlineDoors, value);
        }
        /// <summary>
        /// Resolved from the Splat locator when the object is created and used only to post status
        /// text.
        /// </summary>
        private ShellViewModel _shellViewModel = Locator.Current.GetService<ShellViewModel>();

        private bool _hasManagementPermissions = false;
        /// <summary>
        /// Set once in the constructor from the current principal's claims, so a claim change after
        /// the tab is built is not picked up.
        /// </summary>
        public bool HasManagementPermissions
        {
            get => _hasManagementPermissions;
            private set => this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value);
        }

        public EditControllerGeneralViewModel(IScreen screen,
                                              Controller controller,
                                              IServiceFactory serviceFactory = null,
                                              IControllerProvider controllerProvider = null,
                                              IDoorProvider doorProvider = null,
                                              IFirmwareProvider firmwareProvider = null,
                                              ICustomDialogManager dialogManager = null)
        {
            HasManagementPermissions = IdentityManager.Instance.CurrentPrincipal.HasClaim(SytaroClaimTypes.ModuleClaims.ControllerModuleManage.Type);
            // WhenAnyValue emits the current value at once, so each command gated by
            // canManageController starts enabled or disabled to match.
            var canManageController = this.WhenAnyValue(x => x.HasManagementPermissions);

            // Each dependency falls back to the Splat locator when not injected, but only a
            // missing controller provider is checked and throws.
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();
            HostScreen = screen;

            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            _firmwareProvider = firmwareProvider ?? Locator.Current.GetService<IFirmwareProvider>();
            _dialogManager = dialogManager ?? Locator.Current.GetService<ICustomDialogManager>();

            OnlineDoorIds = new List<int>();

            if (_controllerProvider == null)
            {
                throw new Exception("Could not locate provider.");
            }


            _title = "General";
            var controllerName = string.Empty;
            // A null controller, or one whose ControllerId is 0, gets the 'New Controller'
            // breadcrumb; the null case is replaced by an empty Controller a few lines below.
            if (controller != null && controller.ControllerId != 0)
            {
                controllerName = controller.Name;
            }
            else
            {
                controllerName = "New Controller";
            }
            Breadcrumbs = new List<string>() { controllerName, _title };


            OnlineDoors = new ObservableCollectionExtended<SimpleKeyValueWithOrganization>();

            ControllerFirmwareSource = new ObservableCollectionExtended<FirmwareFile>();

            // Bind fills _controllerFirmwares from the change set; the subscription is not kept or
            // disposed.
            ControllerFirmwareSource.ToObservableChangeSet().Bind(out _controllerFirmwares).Subscribe();

            if (controller == null)
            {
                controller = new Controller();
            }

            Controller = controller;
            AssignOnlineDoorVMs = new ObservableCollectionExtended<AssignOnlineDoorViewModel>();
            // The first selector starts at door id 0, the key of the 'None' entry.
            AssignOnlineDoorVMs.Add(new AssignOnlineDoorViewModel(Controller.ControllerId, OnlineDoors, _controllerProvider, _doorProvider, 0));

            _saveConfirmation = new Interaction<string, bool>();
            #region Commands
            SaveCommand = ReactiveCommand.CreateFromTask<GenericSaveEventArgs>(async (_) =>
            {
                // Each selector contributes its OnlineDoorId, so an unset selector sends 0 with
                // the real ids; e.g. selectors holding 12 and 0 save as [12, 0].
                var doorIds = new List<int>();
                foreach (var avm in AssignOnlineDoorVMs)
                {
                    doorIds.Add(avm.OnlineDoorId);
                }
                OnlineDoorIds = doorIds;
                var genericSaveEventArgs = await _controllerProvider.SaveControllerAsync(Controller, OnlineDoorIds, DoorType.Online);
                if (genericSaveEventArgs.SavedObject != null)
                {
                    // For a newly created controller, the edit screen is popped and the
                    // manage-controllers list is shown, but only when the top of the navigation
                    // stack is an edit-controller view model.
                    if (genericSaveEventArgs.IsNew)
                    {
                        _controller.IsNew = false;
                        //Re-Initialize Screen with new object
                        if (HostScreen != null && HostScreen.Router.NavigationStack.Last() is IEditControllerViewModel)
                        {
                            HostScreen.Router.NavigationStack.Remove(HostScreen.Router.NavigationStack.Last());
                            await HostScreen.Router.Navigate.Execute(new ManageControllersDynamicViewModel(HostScreen, _controllerProvider, "Access"));
                        }
                    }
                    // Writes the backing field directly, so no change notification fires and the
                    // WhenAnyValue load triggers do not re-run for the saved object; if
                    // SavedObject is not a Controller, the field becomes null.
                    _controller = genericSaveEventArgs.SavedObject as Controller;
                }
                return genericSaveEventArgs;
            }, canManageController);

            // Runs after each successful save; the shell status changes only after the
            // confirmation handler returns.
            SaveCommand.Subscribe(async result =>
            {
                try
                {
                    await _saveConfirmation.Handle($"The controller changes have been saved");
                    _shellViewModel.StatusUpdate = "Saved";
                }
                catch (Exception ex)
                {
                    this.Log().Error("Controller Save Dialog Error", ex);
                }
            });
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error saving controller for Edit Controller General", ex);
                _shellViewModel.StatusUpdate = $"Error saving controller";
            });

            this.HeaderCommands = new List<CommandWrapper>()
            {
               new CommandWrapper(){Content = "Save", Command = SaveCommand }
            };
            #endregion

            // New controllers return null, which the subscriber ignores, so
            // ControllerConnectionInfo keeps its previous value.
            LoadControllerConnectionInfo = ReactiveCommand.CreateFromTask(async (_)=> 
            {
                // Load Controller Connection Info
                if (!Controller.IsNew)
                {
                    return await _controllerProvider.GetControllerConnectionInfoAsync(Controller.ControllerId);
                }
                return null;
            });

            LoadControllerOnline = ReactiveCommand.CreateFromTask(async (_) =>
            {
                // Without a non-empty ControllerGuid the controller counts as offline and the
                // provider is not called.
                if (Controller.ControllerGuid != null && Controller.ControllerGuid != Guid.Empty)
                {
                    var controllerGuid = Controller.ControllerGuid.Value;
                    bool online = await _controllerProvider.IsControllerConnectedAsync(controllerGuid);
                    return online;
                }
                return false;
            });




            LoadAssignedOnlineDoors = ReactiveCommand.CreateFromTask<IEnumerable<Door>>(async (_) =>
            {
                IEnumerable<Door> doors = await _controllerProvider.GetAssignedOnlineDoorsAsync(Controller.ControllerId);
                if (doors != null)
                {
                    // Sorted by ControllerOrder so the first door fills the first selector and the
                    // second door the next one.
                    return doors.OrderBy(x => x.ControllerOrder);
                }
                return null;
            });

            // Null and empty results are filtered out, so a controller with no assigned doors
            // leaves the selectors as they are.
            LoadAssignedOnlineDoors.Where(x => x != null && x.Count() > 0).Subscribe(result =>
            {
                List<int> doorIds = new List<int>();
                foreach (var door in result)
                {
                    doorIds.Add(door.DoorId);
                }
                OnlineDoorIds = doorIds;
                // Only the first two ids reach selectors: the first overwrites selector 0, and a
                // second selector is appended only when exactly two doors come back; with three
                // doors, OnlineDoorIds holds all three but only the first is shown.
                if (doorIds.Count > 0)
                {
                    AssignOnlineDoorVMs[0].OnlineDoorId = doorIds[0];
                }

                if (doorIds.Count == 2)
                {
                    AssignOnlineDoorVMs.Add(new AssignOnlineDoorViewModel(Controller.ControllerId, OnlineDoors, _controllerProvider, _doorProvider, doorIds[1]));
                }
            });
            LoadAssignedOnlineDoors.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading the controller's online door for Edit Controller General", ex);
            });

            LoadOnlineDoors = ReactiveCommand.CreateFromTask(async (_) =>
            {
                return await _doorProvider.GetDoorsByDoorTypeAsKeyValuePairAsync(DoorType.Online);
            });


            _updateControllerFirmwareComplete = new Interaction<bool, bool>();

            LoadControllerFirmwaresCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                IEnumerable<FirmwareFile> firmwares = await _firmwareProvider.GetControllerFirmwareListAsync();
                // The list is replaced only on a non-empty result, with a 'Select' placeholder
                // first; a null or empty result leaves the previous list in place.
                if (firmwares != null && firmwares.Count() > 0)
                {
                    ControllerFirmwareSource.Clear();
                    ControllerFirmwareSource.Add(new FirmwareFile() { RawVersion = "Select" });
                    ControllerFirmwareSource.AddRange(firmwares);
                }
                return firmwares;
            });

            LoadControllerFirmwaresCommand.Subscribe(result =>
            {
            });
            LoadControllerFirmwaresCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading controller firmwares for Edit Controller General", ex);
            });

            // Enabled only while all three hold: manage permission, a firmware id other than 0,
            // and a connected controller; e.g. with id 5 chosen while disconnected, it stays
            // disabled.
            var canUpdateControllerFirmwareSelected = this.WhenAnyValue(vm => vm.ControllerFirmwareId, vm => vm.ControllerConnected, vm => vm.HasManagementPermissions, (cfid, connected, p) => p && cfid != 0 && connected);

            UpdateControllerFirmwareCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                // A missing ControllerGuid is passed on as Guid.Empty instead of stopping the
                // call.
                Guid controllerGuid = Controller.ControllerGuid != null ? Controller.ControllerGuid.Value : Guid.Empty;
                return await _controllerProvider.UpdateFirmwareAsync(controllerGuid, ControllerFirmwareId);
            }, canUpdateControllerFirmwareSelected);



            NavigateToFirmwareCommand = ReactiveCommand.Create(() =>
            {
                var newPage = new ManageFirmwaresViewModel(HostScreen, navigationSource: "Access");
                // Navigate.Execute returns a cold observable, so the navigation only happens
                // because of Subscribe.
                HostScreen.Router.Navigate.Execute(newPage).Subscribe();
            }, canManageController);
            UpdateControllerFirmwareCommand.Subscribe(async (result) =>
            {
                try
                {
                    // The view's handler gets the provider's bool result to report success or
                    // failure of the update.
                    await _updateControllerFirmwareComplete.Handle(result);
                }
                catch (Exception)
                {
                }
            });

            UpdateControllerFirmwareCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error updating controller firmware for Controller {Controller.Name} in Edit Controller General", ex);
            });
            

            // Enabled only while the selector collection is empty, which requires it to be emptied
            // first, because the constructor adds one selector.
            var canAddDoor = this.WhenAny(vm => vm.AssignOnlineDoorVMs.Count, a => a.Value < 1);

            AddAssignedDoorCommand = ReactiveCommand.CreateFromTask(() =>
            {
                // Builds the new selector on a thread-pool task without a door id argument, unlike
                // the selectors created from loaded doors.
                var newDoor = Task.Run(() =>
                {
                    return new AssignOnlineDoorViewModel(Controller.ControllerId, OnlineDoors, _controllerProvider, _doorProvider);
                });
                return newDoor;
            }, canAddDoor);

            AddAssignedDoorCommand.Subscribe(result =>
            {
                AssignOnlineDoorVMs.Add(result);

            });

            AddAssignedDoorCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error Assigning new door to controller", ex);
            });
            // Log download is gated only on ControllerConnected, not on manage permission.
            var canDownloadLogFiles = this.WhenAnyValue(vm => vm.ControllerConnected);
            GetLogFilesCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                IEnumerable<ControllerLogFile> controllerLogFiles = null;
                controllerLogFiles = await _controllerProvider.GetLogFilesAsync(Controller.ControllerId);
               
                // A null result shows a message and returns false, which the success subscriber
                // filters out.
                if (controllerLogFiles == null)
                {
                    MessageBox.Show($"No logs were returned by the controller");
                    return false;
                }
                // Opens a folder browser, and an empty path means cancel: the command returns
                // false without writing anything.
                var selectedPath = GetFolderPath();

                if (!string.IsNullOrWhiteSpace(selectedPath))
                {
                    string cleanControllerName = Controller.Name;
                    // Removes every character not allowed in file names, then turns spaces into
                    // underscores; e.g. 'Lobby A/B' becomes 'Lobby AB' and then 'Lobby_AB'.
                    Array.ForEach(Path.GetInvalidFileNameChars(),
                          c => cleanControllerName = cleanControllerName.Replace(c.ToString(), String.Empty));
                    cleanControllerName=cleanControllerName.Replace(" ", "_");
                    var now = DateTime.Now;

                    //Note: zipNow.zip is expecting a string in this form: yyyyMMddHHmmss\n20230407113537

                    var zipNow = now.ToString($"yyyyMMddHHmmss");

                    // Joins the cleaned name and the 14-digit local timestamp, e.g. 'Lobby_AB_'
                    // followed by the digits and '.zip'.
                    var zipFileName = $"{cleanControllerName}_{zipNow}.zip";
                    ZipControllerLogFiles(controllerLogFiles, selectedPath, zipFileName);
                    return true;
                }

                return false;
            }, canDownloadLogFiles);
            // Errors from the provider, the dialog or the zip writing are logged and also shown to
            // the user in a message box.
            GetLogFilesCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error pulling controller debug log", ex);
                MessageBox.Show("Error saving controller logs.");
            });

            // Only a true result, meaning a zip was written, shows the success message.
            GetLogFilesCommand.Where(x => x).Subscribe(logs =>
            {
                MessageBox.Show($"Controller Log Files Saved");
            });

            _controllerPasswordConfirmation = new Interaction<string, bool>();

            GetControllerPasswordCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                // Returned unchanged, with no provider call and no confirmation, when the
                // controller has no non-empty ControllerGuid.
                string controllerPassword = $"Error: Password Not Retrieved"; ;
                if (Controller.ControllerGuid != null && Controller.ControllerGuid != Guid.Empty)
                {
                    Guid controllerGuid = Controller.ControllerGuid.Value;
                    controllerPassword = await _controllerProvider.GetControllerPasswordAsync(controllerGuid);
                    var success = await _controllerPasswordConfirmation.Handle(controllerPassword);
                    if (success)
                    {
                        Clipboard.SetText(controllerPassword);
                    }
                }
                return controllerPassword;
            }, canManageController);

            GetControllerPasswordCommand.Subscribe(password =>
            {
                // Logs a warning on every completed run, including the case where no password was
                // retrieved.
                this.Log().Warn($"Controller password accessed for {Controller.Name}");
            });

            GetControllerPasswordCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error occured while retrieving controller password", ex);

                _shellViewModel.StatusUpdate = $"Error retrieving controller password";
            });

            _generateNewPasswordConfirmation = new Interaction<string, bool>();
            GenerateNewPasswordCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {

                // The subscriber below runs on each completed execution, whether or not the user
                // confirmed here.
                var continueSave = await _generateNewPasswordConfirmation.Handle($"Are you sure you want to generate a new password for this controller?");

                if (continueSave)
                {
                    await _controllerProvider.GenerateNewPasswordAsync(Controller.ControllerGuid.Value);
                }
            }, canManageController);

            GenerateNewPasswordCommand.Subscribe(result =>
            {
                _shellViewModel.StatusUpdate = $"New password generated";
            });

            GenerateNewPasswordCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException($"Error generating new password", ex);

                _shellViewModel.StatusUpdate = $"Error generating new password";
            });

            // Switch follows only the current Controller's FirmwareRawVersion and drops the watch
            // on a replaced one, while a null controller yields false; the combined result needs
            // both the version and the permission stream to be true.
            var canRestartController = this.WhenAnyValue(vm => vm.Controller)
                            .Select(c => c == null
                                ? Observable.Return(false)
                                : c.WhenAnyValue(ctrl => ctrl.FirmwareRawVersion) // watch the raw firmware version
                                    .Select(v => IsFirmwareVersionAtLeast(v, 1, 11, 3))) // enable if >= 1.11.3
                            .Switch()
                            .CombineLatest(canManageController, (versionOk, manage) => versionOk && manage); // require manage perms

            RestartControllerCommand = ReactiveCommand.CreateFromTask(async (_) =>
            {
                // The dialog result carries both the confirmation and the OsRestart choice, which
                // is passed through to the provider.
                var result = await _dialogManager.ShowDialogAsync(new RestartControllerConfirmDialogViewModel());

                if (result.Confirmed)
                {
                    await _controllerProvider.RestartControllerAsync(Controller.ControllerGuid.Value, result.OsRestart);
                }
            }, canRestartController);

            RestartControllerCommand.Subscribe(result =>
            {
                // Set after every completed run, including one where the dialog was not confirmed.
                _shellViewModel.StatusUpdate = $"Controller Restarted";
            });

            RestartControllerCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error restarting controller", ex);
                _shellViewModel.StatusUpdate = $"Error restarting controller";
            });


            #region Load Commands
            LoadControllerConnectionInfo.Subscribe(result =>
            {
                if (result != null)
                {
                    this.ControllerConnectionInfo = result;
                }
            });

            LoadControllerConnectionInfo.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading controller connection info for Edit Controller General", ex);
            });

            // Copies the result into ControllerConnected, which gates firmware update and log
            // download, and into the controller's Status text.
            LoadControllerOnline.Subscribe(result =>
            {
                ControllerConnected = result;
                Controller.Status = result ? "Connected" : "Disconnected";
            });

            LoadControllerOnline.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading controller connection status for Edit Controller General", ex);
            });

            LoadOnlineDoors.Subscribe(result =>
            {
                // A null or empty result leaves the existing choices untouched instead of clearing
                // them.
                if (result != null && result.Count() > 0)
                {
                    OnlineDoors.Clear();
                    OnlineDoors.Add(new SimpleKeyValueWithOrganization() { Key = 0, Value = "None" });
                    foreach (var r in result)
                    {
                        OnlineDoors.Add(r);
                    }
                }
            });

            LoadOnlineDoors.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().ErrorException("Error loading doors for Edit Controller General", ex);
            });
            //This is a shortcut to invoke the commands upon loading the tab
            this.WhenAnyValue(x => x.Controller).Select(_ => Unit.Default).InvokeCommand(this, x => x.LoadControllerOnline);
            // WhenAnyValue emits the current Controller at once, so these loads run during
            // construction and again whenever Controller is replaced.
            this.WhenAnyValue(x => x.Controller).Select(_ => Unit.Default).InvokeCommand(this, x => x.LoadAssignedOnlineDoors);
            this.WhenAnyValue(x => x.Controller).Select(_ => Unit.Default).InvokeCommand(this, x => x.LoadOnlineDoors);
            // Keyed on Controller.IsNew, so connection info reloads when either the Controller or
            // its IsNew value changes.
            this.WhenAnyValue(x => x.Controller.IsNew).Select(_ => Unit.Default).InvokeCommand(this, x => x.LoadControllerConnectionInfo);
            #endregion

            this.WhenActivated(d =>
            {
                // Reloads the firmware list on every activation, and the pending execution is
                // disposed when the view deactivates.
                this.LoadControllerFirmwaresCommand.Execute().Subscribe().DisposeWith(d);
            });
        }

        public IScreen HostScreen { get; protected set; }
        public string UrlPathSegment => "editcontrollergeneral";

        private readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();
        public ViewModelActivator Activator => _viewModelActivator;
        public ReactiveCommand<Unit, ControllerConnectionInfo> LoadControllerConnectionInfo { get; set; }
        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        public ReactiveCommand<Unit, bool> GetLogFilesCommand { get; private set; }
        public ReactiveCommand<Unit, bool> LoadControllerOnline { get; set; }
        public ReactiveCommand<Unit, IEnumerable<Door>> LoadAssignedOnlineDoors { get; set; }
        public ReactiveCommand<Unit, IEnumerable<SimpleKeyValueWithOrganization>> LoadOnlineDoors { get; set; }
        public ReactiveCommand<Unit, IEnumerable<FirmwareFile>> LoadControllerFirmwaresCommand { get; set; }
        public ReactiveCommand<Unit, bool> UpdateControllerFirmwareCommand { get; set; }
        public ReactiveCommand<Unit, Unit> NavigateToFirmwareCommand { get; set; }
        public ReactiveCommand<Unit, AssignOnlineDoorViewModel> AddAssignedDoorCommand { get; private set; }
        public ReactiveCommand<Unit, string> GetControllerPasswordCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> GenerateNewPasswordCommand { get; private set; }
        public ReactiveCommand<Unit, Unit> RestartControllerCommand { get; private set; }


        /// <summary>
        /// Returns false for blank or unparsable input, so an unknown firmware version keeps the
        /// restart command disabled.
        /// </summary>
        private static bool IsFirmwareVersionAtLeast(string firmwareRawVersion, int major, int minor, int build)
        {
            if (string.IsNullOrWhiteSpace(firmwareRawVersion))
                return false;

            // A leading 'v' or 'V' is dropped, so 'v1.11.3' parses as 1.11.3.
            var verStr = firmwareRawVersion.TrimStart('v', 'V');

            if (!Version.TryParse(verStr, out var v))
                return false;

            // Compares part by part, and a differing major or minor decides alone; e.g. for
            // 1.11.3, '2.0' is true by major, '1.12.0' true by minor, '1.11.2' false by build, and
            // '1.11' false because an absent build parses as -1.
            if (v.Major != major)
                return v.Major > major;

            if (v.Minor != minor)
                return v.Minor > minor;

            return v.Build >= build;
        }
        /// <summary>
        /// Shows a WinForms folder browser and returns the chosen path, or an empty string on
        /// cancel or an empty selection.
        /// </summary>
        private string GetFolderPath()
        {
            var folderPath = "";
            using (var fbd = new FolderBrowserDialog())
            {
                DialogResult result = fbd.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                {
                    folderPath = fbd.SelectedPath;
                }
            }

            return folderPath;
        }

        /// <summary>
        /// Writes one zip into the chosen folder with FileMode.Create, which replaces any file of
        /// the same name, adding one entry per log file.
        /// </summary>
        private void ZipControllerLogFiles(IEnumerable<ControllerLogFile> controllerLogFiles, string zipFolderPath, string zipFileName)
        {
            // Folder and file name are joined with a backslash.
            var zipPathName = $"{zipFolderPath}\\{zipFileName}";
            using (FileStream zipToCreate = new FileStream(zipPathName, FileMode.Create))
            {
                // leaveOpen is true, so the archive does not close the stream; disposing the
                // archive first writes its central directory, and the outer using then closes the
                // file.
                using (ZipArchive archive = new ZipArchive(zipToCreate, ZipArchiveMode.Create, true))
                {
                    foreach (var f in controllerLogFiles)
                    {
                        //The filename is the full path to the controller log file
                        //We just grab the actual log file name and create a new archive entry
                        var pathArray = f.FileName.Split('/');
                        var length = pathArray.Count();

                        var pathFileName = string.Empty;
                        if (length > 0)
                        {
                            // The last '/'-separated segment becomes the entry's base name, e.g.
                            // '/var/log/app.s' gives 'app.s'.
                            pathFileName = pathArray[length - 1];
                        }

                        // A name ending in '.s' gets '.xz' appended and any other name gets
                        // '.txt'; e.g. 'app.s' becomes 'app.s.xz' and 'boot.log' becomes
                        // 'boot.log.txt'.
                        var isSLogFile = pathFileName.EndsWith(".s");

                        var entryFileName = $"{pathFileName}.{(isSLogFile ? "xz" : "txt")}";

                        var fileInArchive = archive.CreateEntry(entryFileName);
                        using (BinaryWriter writer = new BinaryWriter(fileInArchive.Open()))
                        {
                            // The log bytes are copied into the entry unchanged; only the entry
                            // name is altered.
                            writer.Write(f.LogFileBytes);
                            writer.Flush();
                        }

                    }

                }
            }
        }
    }
}

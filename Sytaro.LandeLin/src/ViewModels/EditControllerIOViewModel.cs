/*
 * Backs a routed screen for editing a controller's three inputs, three outputs and their aux drive
 * settings, and for firing aux output commands at that controller. The constructor keeps a fixed
 * order: it fills missing IO lists on the Controller with defaults, copies the model's values into
 * the bindable properties, then subscribes those properties so each later edit is written straight
 * into Controller.ControllerIO, and finally builds labels for the chosen board type. Edits reach
 * the provider only when SaveCommand sends the whole Controller, while the aux commands call the
 * provider at once. Every command is enabled only while the user holds the controller module
 * manage claim.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Input;
using DynamicData;
using Sytaro.Client.Entities;
using Sytaro.Core.Contracts;
using Sytaro.Core.Enums;
using Sytaro.Core.UI;
using Sytaro.LandeLin.Identity;
using Sytaro.LandeLin.Providers;
using Sytaro.Security;
using ReactiveUI;
using Splat;

namespace Sytaro.LandeLin.ViewModels
{
    public class EditControllerIOViewModel : TabReactiveObject, IRoutableViewModel, IEnableLogger, IActivatableViewModel
    {
        /// <summary>
        /// Required. The constructor throws when neither its argument nor the locator supplies one,
        /// because the save and every aux command go through it.
        /// </summary>
        private IControllerProvider _controllerProvider;
        private IDoorProvider _doorProvider;
        private IFirmwareProvider _firmwareProvider;
        private IServiceFactory _serviceFactory;
        /// <summary>
        /// Created in the constructor. A view must register a handler for it; if none is
        /// registered, Handle throws and the save subscriber logs the error instead of setting the
        /// status.
        /// </summary>
        private readonly Interaction<string, bool> _saveConfirmation;

        // Property backing fields
        private Controller _controller;
        private bool _controllerConnected;
        private ControllerConnectionInfo _controllerConnectionInfo;
        private IEditControllerViewModel _parentViewModel;

        // I/O Property backing fields
        private ControllerInputTypeConfig _selectedControllerInput1;
        private ControllerInputTypeConfig _selectedControllerInput2;
        private ControllerInputTypeConfig _selectedControllerInput3;
        private ControllerOutputTypeConfig _selectedControllerOutput1;
        /// <summary>
        /// Derived from SelectedControllerOutput1 and true only while that output is AUX. The
        /// output 2 and relay helpers below follow the same rule for their own selections.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _showControllerOutput1AuxFields;
        private bool _output1AuxDriveHigh;
        /// <summary>
        /// Milliseconds. Copied from, and written back to, DriveTimeMillis of the first entry in
        /// ControllerOutputs.
        /// </summary>
        private int _output1AuxDriveTime;
        private ControllerOutputTypeConfig _selectedControllerOutput2;
        private ObservableAsPropertyHelper<bool> _showControllerOutput2AuxFields;
        private bool _output2AuxDriveHigh;
        private int _output2AuxDriveTime = 500;
        private ControllerOutputTypeConfig _selectedControllerOutputRelay;
        private ObservableAsPropertyHelper<bool> _showControllerOutputRelayAuxFields;
        private bool _outputRelayAuxDriveHigh;
        private int _outputRelayAuxDriveTime;

        // Board Type backing fields
        private ControllerBoardType _selectedControllerBoardType;
        private ShellViewModel _shellViewModel;
        private bool _hasManagementPermissions;
        /// <summary>
        /// These helpers are assigned only in SetupControllerBoardTypeDisplayLabels. Until then,
        /// the matching getters fall back through their null checks to false or to the plain
        /// labels.
        /// </summary>
        private ObservableAsPropertyHelper<bool> _isControllerBoardTypeSelected;
        private ObservableAsPropertyHelper<string> _input1DisplayLabel;
        private ObservableAsPropertyHelper<string> _input2DisplayLabel;
        private ObservableAsPropertyHelper<string> _input3DisplayLabel;
        private ObservableAsPropertyHelper<string> _output1DisplayLabel;
        private ObservableAsPropertyHelper<string> _output2DisplayLabel;
        private ObservableAsPropertyHelper<string> _relayDisplayLabel;

        /// <summary>
        /// Raised after each successful save with a fixed message text.
        /// </summary>
        public Interaction<string, bool> SaveConfirmation => _saveConfirmation;

        public Controller Controller
        {
            get { return _controller; }
            set { this.RaiseAndSetIfChanged(ref _controller, value); }
        }

        public bool ControllerConnected
        {
            get { return _controllerConnected; }
            set { this.RaiseAndSetIfChanged(ref _controllerConnected, value); }
        }

        public ControllerConnectionInfo ControllerConnectionInfo
        {
            get { return _controllerConnectionInfo; }
            set { this.RaiseAndSetIfChanged(ref _controllerConnectionInfo, value); }
        }

        public IEditControllerViewModel ParentViewModel
        {
            get { return _parentViewModel; }
            set { this.RaiseAndSetIfChanged(ref _parentViewModel, value); }
        }

        public bool HasManagementPermissions
        {
            get { return _hasManagementPermissions; }
            // Set once in the constructor from the current principal. The isValid observable built
            // from it gates every command.
            private set { this.RaiseAndSetIfChanged(ref _hasManagementPermissions, value); }
        }

        // Command Properties

        public ReactiveCommand<Unit, GenericSaveEventArgs> SaveCommand { get; set; }
        /// <summary>
        /// Each aux command passes a 1-based output number from 1 to 3. The Test commands use
        /// UseConfig timing, ForceOn uses KeepOn and ForceOff uses TurnOff.
        /// </summary>
        public ReactiveCommand<Unit, bool> TestAuxOutput1Command { get; set; }
        public ReactiveCommand<Unit, bool> AuxOutput1ForceOnCommand { get; set; }
        public ReactiveCommand<Unit, bool> AuxOutput1ForceOffCommand { get; set; }
        public ReactiveCommand<Unit, bool> TestAuxOutput2Command { get; set; }
        public ReactiveCommand<Unit, bool> AuxOutput2ForceOnCommand { get; set; }
        public ReactiveCommand<Unit, bool> AuxOutput2ForceOffCommand { get; set; }
        public ReactiveCommand<Unit, bool> TestAuxOutput3Command { get; set; }
        public ReactiveCommand<Unit, bool> AuxOutput3ForceOnCommand { get; set; }
        public ReactiveCommand<Unit, bool> AuxOutput3ForceOffCommand { get; set; }

        // I/O Properties
        public ControllerInputTypeConfig SelectedControllerInput1
        {
            get => _selectedControllerInput1;
            set => this.RaiseAndSetIfChanged(ref _selectedControllerInput1, value);
        }

        public ControllerInputTypeConfig SelectedControllerInput2
        {
            get => _selectedControllerInput2;
            set => this.RaiseAndSetIfChanged(ref _selectedControllerInput2, value);
        }

        public ControllerInputTypeConfig SelectedControllerInput3
        {
            get => _selectedControllerInput3;
            set => this.RaiseAndSetIfChanged(ref _selectedControllerInput3, value);
        }

        public ControllerOutputTypeConfig SelectedControllerOutput1
        {
            get => _selectedControllerOutput1;
            set => this.RaiseAndSetIfChanged(ref _selectedControllerOutput1, value);
        }

        /// <summary>
        /// Reads its helper without a null check, so it is valid only after
        /// SetupRXControllerIOMapping has run in the constructor.
        /// </summary>
        public bool ShowControllerOutput1AuxFields => _showControllerOutput1AuxFields.Value;

        public bool Output1AuxDriveHigh
        {
            get => _output1AuxDriveHigh;
            set => this.RaiseAndSetIfChanged(ref _output1AuxDriveHigh, value);
        }

        public int Output1AuxDriveTime
        {
            get => _output1AuxDriveTime;
            set => this.RaiseAndSetIfChanged(ref _output1AuxDriveTime, value);
        }

        public ControllerOutputTypeConfig SelectedControllerOutput2
        {
            get => _selectedControllerOutput2;
            set => this.RaiseAndSetIfChanged(ref _selectedControllerOutput2, value);
        }

        public bool ShowControllerOutput2AuxFields => _showControllerOutput2AuxFields.Value;

        public bool Output2AuxDriveHigh
        {
            get => _output2AuxDriveHigh;
            set => this.RaiseAndSetIfChanged(ref _output2AuxDriveHigh, value);
        }

        public int Output2AuxDriveTime
        {
            get => _output2AuxDriveTime;
            set => this.RaiseAndSetIfChanged(ref _output2AuxDriveTime, value);
        }

        public ControllerOutputTypeConfig SelectedControllerOutputRelay
        {
            get => _selectedControllerOutputRelay;
            set => this.RaiseAndSetIfChanged(ref _selectedControllerOutputRelay, value);
        }

        public bool ShowControllerOutputRelayAuxFields => _showControllerOutputRelayAuxFields.Value;

        public bool OutputRelayAuxDriveHigh
        {
            get => _outputRelayAuxDriveHigh;
            set => this.RaiseAndSetIfChanged(ref _outputRelayAuxDriveHigh, value);
        }

        public int OutputRelayAuxDriveTime
        {
            get => _outputRelayAuxDriveTime;
            set => this.RaiseAndSetIfChanged(ref _outputRelayAuxDriveTime, value);
        }

        /// <summary>
        /// Built from Enum.GetValues, so every member of the enum is offered, in the order of its
        /// underlying value.
        /// </summary>
        public ObservableCollection<ControllerInputTypeConfig> ControllerInputOptions { get; }
        public ObservableCollection<ControllerOutputTypeConfig> ControllerOutputOptions { get; }

        // Board Type Properties
        public ControllerBoardType SelectedControllerBoardType
        {
            get => _selectedControllerBoardType;
            set => this.RaiseAndSetIfChanged(ref _selectedControllerBoardType, value);
        }

        /// <summary>
        /// Holds exactly the three entries listed in the constructor, with the placeholder first.
        /// </summary>
        public ObservableCollection<ControllerBoardType> ControllerBoardTypeOptions { get; }

        /// <summary>
        /// Falls back to false if read before its helper exists.
        /// </summary>
        public bool IsControllerBoardTypeSelected => _isControllerBoardTypeSelected?.Value ?? false;

        public string Input1DisplayLabel => _input1DisplayLabel?.Value ?? "Input 1";
        public string Input2DisplayLabel => _input2DisplayLabel?.Value ?? "Input 2";
        public string Input3DisplayLabel => _input3DisplayLabel?.Value ?? "Input 3";
        public string Output1DisplayLabel => _output1DisplayLabel?.Value ?? "Output 1";
        public string Output2DisplayLabel => _output2DisplayLabel?.Value ?? "Output 2";
        public string RelayDisplayLabel => _relayDisplayLabel?.Value ?? "Relay";

        /// <summary>
        /// Optional services fall back to the Splat locator when they are not passed in.
        /// </summary>
        public EditControllerIOViewModel(
        IScreen screen,
        Controller controller,
        IServiceFactory serviceFactory = null,
        IControllerProvider controllerProvider = null,
        IDoorProvider doorProvider = null)
        {
            // Resolved only from the locator, unlike the providers. The save subscribers write
            // StatusUpdate on it.
            _shellViewModel = Locator.Current.GetService<ShellViewModel>();

            // Evaluated once, at construction. A later change of principal does not update this
            // value within this class.
            HasManagementPermissions = IdentityManager
                .Instance
                .CurrentPrincipal
                .HasClaim(SytaroClaimTypes.ModuleClaims.ControllerModuleManage.Type);

            // WhenAnyValue emits the current value at once, so the commands start enabled or
            // disabled according to the permission just computed. HasManagementPermissions is not
            // set again in this class, so that state lasts for the life of the view model.
            var isValid = this.WhenAnyValue(x => x.HasManagementPermissions);
            _serviceFactory = serviceFactory ?? Locator.Current.GetService<IServiceFactory>();

            HostScreen = screen;

            // Initialize I/O collections
            ControllerInputOptions = new ObservableCollection<ControllerInputTypeConfig>(
                Enum.GetValues(typeof(ControllerInputTypeConfig)).Cast<ControllerInputTypeConfig>());
            ControllerOutputOptions = new ObservableCollection<ControllerOutputTypeConfig>(
                Enum.GetValues(typeof(ControllerOutputTypeConfig)).Cast<ControllerOutputTypeConfig>());

            // SelectControllerVersion serves as the placeholder entry. In this class the board
            // type drives only the labels and IsControllerBoardTypeSelected, and it is never
            // written to the Controller.
            ControllerBoardTypeOptions = new ObservableCollection<ControllerBoardType>
            {
                ControllerBoardType.SelectControllerVersion,
                ControllerBoardType.Legacy,
                ControllerBoardType.Controller_1_4_0
            };
            // Assigned on the field, before the label helpers exist. When they subscribe,
            // WhenAnyValue emits this placeholder, so each label starts plain, for example "Input
            // 1".
            _selectedControllerBoardType = ControllerBoardType.SelectControllerVersion;

            _controllerProvider = controllerProvider ?? Locator.Current.GetService<IControllerProvider>();
            _doorProvider = doorProvider ?? Locator.Current.GetService<IDoorProvider>();
            if (_controllerProvider == null)
            {
                throw new Exception("Could not locate provider.");
            }

            // The controller must be non-null. The breadcrumb check below tolerates null, but
            // EnsureControllerIOHasObjects dereferences it right away.
            Controller = controller;
            _title = "Configure I/O";
            var pageTitleCrumb = "";
            // A ControllerId of 0 is treated as an unsaved controller, so the breadcrumb shows a
            // generic title instead of the controller's name.
            if (controller != null && controller.ControllerId != 0)
                pageTitleCrumb = controller.Name;
            else
                pageTitleCrumb = "Configure Controller I/O";

            Breadcrumbs = new List<string> { pageTitleCrumb, _title };

            // Initialize I/O from current controller data
            EnsureControllerIOHasObjects();
            // The order of these calls matters. The step above guarantees at least three inputs
            // and three outputs, which the subscriptions index at 0 to 2. Copying model values
            // into the properties before subscribing makes each first WhenAnyValue emission write
            // the model's own values back. With the subscriptions first, those emissions would
            // overwrite the model with property defaults before the model could be read.
            InitializeIOPropertiesFromController();
            SetupRXControllerIOMapping();
            SetupControllerBoardTypeDisplayLabels();

            _saveConfirmation = new Interaction<string, bool>();

            SaveCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                // Sends the whole Controller, including the ControllerIO that the property
                // subscriptions keep in step. The result goes to subscribers whether or not
                // SavedObject is set.
                var result = await _controllerProvider.SaveControllerAsync(Controller);

                // On success, the old instance is first marked as not new, then the field is
                // replaced by the saved object. Assigning the field bypasses RaiseAndSetIfChanged,
                // so no change notification is raised for Controller. The IO subscriptions read
                // Controller on each call, so later edits go into the saved object's ControllerIO
                // lists.
                if (result.SavedObject != null)
                {
                    if (result.IsNew)
                    {
                        _controller.IsNew = false;
                    }
                    _controller = result.SavedObject as Controller;
                }

                return result;
            }, isValid);

            // The async lambda returns at its first await, so the confirmation dialog does not
            // hold up the command. Any failure in it, such as an interaction with no handler,
            // reaches only the catch below.
            SaveCommand.Subscribe(
                async result =>
                {
                    try
                    {
                        var confirm = await _saveConfirmation.Handle(string.Format("The Controller I/O changes have been saved"));
                        // The status changes to Saved only after the dialog handler has answered.
                        _shellViewModel.StatusUpdate = $"Saved";
                    }
                    catch (Exception ex)
                    {
                        this.Log().Error("Controller Save Dialog Error", ex);
                    }
                });

            // Subscribing to ThrownExceptions stops ReactiveUI from routing a failed save to its
            // default exception handler. The exception is logged here and a failure status is
            // shown.
            SaveCommand.ThrownExceptions.Subscribe(ex =>
            {
                this.Log().Error("Controller I/O Save Error", ex);
                _shellViewModel.StatusUpdate = "Save failed";
            });

            // The header Save button shares SaveCommand, so the same permission check enables it.
            HeaderCommands = new List<CommandWrapper>
            {
                new CommandWrapper
                {
                    Content = "Save",
                    Command = SaveCommand
                }
            };

            // None of the aux commands saves pending edits first. Each sends the controller's
            // GUID, an output number and a timing straight to the provider.
            TestAuxOutput1Command = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"TestAuxOutput1 on {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 1, ActionAuxOutputTiming.UseConfig);
            }, isValid);

            AuxOutput1ForceOnCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"Force AuxOutput1 ON for {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 1, ActionAuxOutputTiming.KeepOn);
            }, isValid);

            AuxOutput1ForceOffCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"Force AuxOutput1 OFF for {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 1, ActionAuxOutputTiming.TurnOff);
            }, isValid);

            TestAuxOutput2Command = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"TestAuxOutput2 on {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 2, ActionAuxOutputTiming.UseConfig);
            }, isValid);

            AuxOutput2ForceOnCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"Force AuxOutput2 ON for {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 2, ActionAuxOutputTiming.KeepOn);
            }, isValid);

            AuxOutput2ForceOffCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"Force AuxOutput2 OFF for {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 2, ActionAuxOutputTiming.TurnOff);
            }, isValid);

            TestAuxOutput3Command = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"TestAuxOutput3 on {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 3, ActionAuxOutputTiming.UseConfig);
            }, isValid);

            AuxOutput3ForceOnCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"Force AuxOutput3 ON for {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 3, ActionAuxOutputTiming.KeepOn);
            }, isValid);

            AuxOutput3ForceOffCommand = ReactiveCommand.CreateFromTask(async _ =>
            {
                this.Log().Info($"Force AuxOutput3 OFF for {Controller.Name}");
                return await _controllerProvider.TriggerAuxOutputCommand((Guid)Controller.ControllerGuid, 3, ActionAuxOutputTiming.TurnOff);
            }, isValid);

            // Failures of the nine aux commands are only logged here, and no status message is
            // shown as for a failed save. Subscribing also keeps these exceptions away from
            // ReactiveUI's default handler.
            foreach (var auxCommand in new[] { TestAuxOutput1Command, AuxOutput1ForceOnCommand, AuxOutput1ForceOffCommand, TestAuxOutput2Command, AuxOutput2ForceOnCommand, AuxOutput2ForceOffCommand, TestAuxOutput3Command, AuxOutput3ForceOnCommand, AuxOutput3ForceOffCommand })
                auxCommand.ThrownExceptions.Subscribe(ex => this.Log().Error("Aux Output Command Error", ex));

        }

        public IScreen HostScreen { get; protected set; }
        /// <summary>
        /// The route segment for this view model in the host screen's navigation.
        /// </summary>
        public string UrlPathSegment => "editcontrollerio";

        public ViewModelActivator Activator => _viewModelActivator;
        readonly ViewModelActivator _viewModelActivator = new ViewModelActivator();

        private void EnsureControllerIOHasObjects()
        {
            // Handles three cases: no ControllerIO at all, fewer than three inputs, and fewer than
            // three outputs. A list that is too short is replaced whole, not topped up. For
            // example, a controller with two configured inputs gets a fresh REX, DPS, AUX list on
            // ports 1 to 3, and its two old inputs are dropped.
            if (Controller.ControllerIO == null)
            {
                Controller.ControllerIO = new ControllerIO();
                Controller.ControllerIO.ControllerInputs = new List<ControllerInput>();
                Controller.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.REX, Port = 1 });
                Controller.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.DPS, Port = 2 });
                Controller.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.AUX, Port = 3 });

                // These selections match the list just built, and
                // InitializeIOPropertiesFromController reads the same values back right after.
                SelectedControllerInput1 = ControllerInputTypeConfig.REX;
                SelectedControllerInput2 = ControllerInputTypeConfig.DPS;
                SelectedControllerInput3 = ControllerInputTypeConfig.AUX;
            }
            else if (Controller.ControllerIO.ControllerInputs == null || Controller.ControllerIO.ControllerInputs.Count < 3)
            {
                Controller.ControllerIO.ControllerInputs = new List<ControllerInput>();
                Controller.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.REX, Port = 1 });
                Controller.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.DPS, Port = 2 });
                Controller.ControllerIO.ControllerInputs.Add(new ControllerInput { InputType = ControllerInputTypeConfig.AUX, Port = 3 });

                SelectedControllerInput1 = ControllerInputTypeConfig.REX;
                SelectedControllerInput2 = ControllerInputTypeConfig.DPS;
                SelectedControllerInput3 = ControllerInputTypeConfig.AUX;
            }

            // Checked apart from the input branches, so a freshly created ControllerIO also gets
            // its outputs here. Each default output is Door1 on ports 1 to 3, and its drive time
            // and drive-high flag keep whatever ControllerOutput sets by default.
            if (Controller.ControllerIO.ControllerOutputs == null || Controller.ControllerIO.ControllerOutputs.Count < 3)
            {
                Controller.ControllerIO.ControllerOutputs = new List<ControllerOutput>();
                Controller.ControllerIO.ControllerOutputs.Add(new ControllerOutput { OutputType = ControllerOutputTypeConfig.Door1, Port = 1 });
                Controller.ControllerIO.ControllerOutputs.Add(new ControllerOutput { OutputType = ControllerOutputTypeConfig.Door1, Port = 2 });
                Controller.ControllerIO.ControllerOutputs.Add(new ControllerOutput { OutputType = ControllerOutputTypeConfig.Door1, Port = 3 });

                SelectedControllerOutput1 = ControllerOutputTypeConfig.Door1;
                SelectedControllerOutput2 = ControllerOutputTypeConfig.Door1;
                SelectedControllerOutputRelay = ControllerOutputTypeConfig.Door1;
            }
        }

        /// <summary>
        /// Copies model values into the bindable properties. Positions 0, 1 and 2 map to inputs 1
        /// to 3, and to output 1, output 2 and the relay. After EnsureControllerIOHasObjects both
        /// count checks pass, and any entries past the third are ignored.
        /// </summary>
        private void InitializeIOPropertiesFromController()
        {
            if (Controller?.ControllerIO?.ControllerInputs != null &&
                Controller.ControllerIO.ControllerInputs.Count >= 3)
            {
                SelectedControllerInput1 = Controller.ControllerIO.ControllerInputs[0].InputType;
                SelectedControllerInput2 = Controller.ControllerIO.ControllerInputs[1].InputType;
                SelectedControllerInput3 = Controller.ControllerIO.ControllerInputs[2].InputType;
            }

            if (Controller?.ControllerIO?.ControllerOutputs != null &&
                Controller.ControllerIO.ControllerOutputs.Count >= 3)
            {
                SelectedControllerOutput1 = Controller.ControllerIO.ControllerOutputs[0].OutputType;
                SelectedControllerOutput2 = Controller.ControllerIO.ControllerOutputs[1].OutputType;
                SelectedControllerOutputRelay = Controller.ControllerIO.ControllerOutputs[2].OutputType;

                Output1AuxDriveTime = Controller.ControllerIO.ControllerOutputs[0].DriveTimeMillis;
                Output1AuxDriveHigh = Controller.ControllerIO.ControllerOutputs[0].DriveOutputHigh;

                Output2AuxDriveTime = Controller.ControllerIO.ControllerOutputs[1].DriveTimeMillis;
                Output2AuxDriveHigh = Controller.ControllerIO.ControllerOutputs[1].DriveOutputHigh;

                OutputRelayAuxDriveTime = Controller.ControllerIO.ControllerOutputs[2].DriveTimeMillis;
                OutputRelayAuxDriveHigh = Controller.ControllerIO.ControllerOutputs[2].DriveOutputHigh;
            }
        }

        /// <summary>
        /// Builds the AUX visibility helpers and one subscription per editable property.
        /// WhenAnyValue fires once at subscription, so each subscription writes the current
        /// property value into the model during setup and again on every change. Writes go only
        /// from property to model; a change made directly to ControllerIO does not reach these
        /// properties.
        /// </summary>
        private void SetupRXControllerIOMapping()
        {
            // Setup observables for showing AUX fields
            _showControllerOutput1AuxFields = this
                .WhenAnyValue(x => x.SelectedControllerOutput1)
                .Select(x => x == ControllerOutputTypeConfig.AUX)
                .ToProperty(this, x => x.ShowControllerOutput1AuxFields);

            _showControllerOutput2AuxFields = this
                .WhenAnyValue(x => x.SelectedControllerOutput2)
                .Select(x => x == ControllerOutputTypeConfig.AUX)
                .ToProperty(this, x => x.ShowControllerOutput2AuxFields);

            _showControllerOutputRelayAuxFields = this
                .WhenAnyValue(x => x.SelectedControllerOutputRelay)
                .Select(x => x == ControllerOutputTypeConfig.AUX)
                .ToProperty(this, x => x.ShowControllerOutputRelayAuxFields);

            // Setup two-way binding with Controller.ControllerIO
            this.WhenAnyValue(x => x.SelectedControllerOutput1)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[0].OutputType = x);
            this.WhenAnyValue(x => x.Output1AuxDriveHigh)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[0].DriveOutputHigh = x);
            this.WhenAnyValue(x => x.Output1AuxDriveTime)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[0].DriveTimeMillis = x);

            this.WhenAnyValue(x => x.SelectedControllerOutput2)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[1].OutputType = x);
            this.WhenAnyValue(x => x.Output2AuxDriveHigh)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[1].DriveOutputHigh = x);
             this.WhenAnyValue(x => x.Output2AuxDriveTime)
                 .Subscribe(x => Controller.ControllerIO.ControllerOutputs[1].DriveTimeMillis = x);

            this.WhenAnyValue(x => x.SelectedControllerOutputRelay)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[2].OutputType = x);
            this.WhenAnyValue(x => x.OutputRelayAuxDriveHigh)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[2].DriveOutputHigh = x);
            this.WhenAnyValue(x => x.OutputRelayAuxDriveTime)
                .Subscribe(x => Controller.ControllerIO.ControllerOutputs[2].DriveTimeMillis = x);

            // Setup input bindings
            this.WhenAnyValue(x => x.SelectedControllerInput1)
                .Subscribe(x => Controller.ControllerIO.ControllerInputs[0].InputType = x);
            this.WhenAnyValue(x => x.SelectedControllerInput2)
                .Subscribe(x => Controller.ControllerIO.ControllerInputs[1].InputType = x);
            this.WhenAnyValue(x => x.SelectedControllerInput3)
                .Subscribe(x => Controller.ControllerIO.ControllerInputs[2].InputType = x);
        }

        private void SetupControllerBoardTypeDisplayLabels()
        {
            // False only for the SelectControllerVersion placeholder.
            _isControllerBoardTypeSelected = this
                .WhenAnyValue(x => x.SelectedControllerBoardType)
                .Select(t => t != ControllerBoardType.SelectControllerVersion)
                .ToProperty(this, x => x.IsControllerBoardTypeSelected);

            // The three inputs and the relay get the same terminal labels for Legacy and
            // Controller_1_4_0. Only the two outputs differ by board.
            _input1DisplayLabel = this
                .WhenAnyValue(x => x.SelectedControllerBoardType)
                .Select(t => t == ControllerBoardType.SelectControllerVersion ? "Input 1" : "Input 1 (Terminal 12)")
                .ToProperty(this, x => x.Input1DisplayLabel);

            _input2DisplayLabel = this
                .WhenAnyValue(x => x.SelectedControllerBoardType)
                .Select(t => t == ControllerBoardType.SelectControllerVersion ? "Input 2" : "Input 2 (Terminal 10)")
                .ToProperty(this, x => x.Input2DisplayLabel);

            _input3DisplayLabel = this
                .WhenAnyValue(x => x.SelectedControllerBoardType)
                .Select(t => t == ControllerBoardType.SelectControllerVersion ? "Input 3" : "Input 3 (Terminal 8)")
                .ToProperty(this, x => x.Input3DisplayLabel);

            // The discard arm covers Controller_1_4_0 and any other value. For example, Legacy
            // gives "Output 1 (Terminal 21)", while Controller_1_4_0 gives "Output 1 (Terminal
            // 4)".
            _output1DisplayLabel = this
                .WhenAnyValue(x => x.SelectedControllerBoardType)
                .Select(
                    t =>
                        t switch
                    {
                        ControllerBoardType.SelectControllerVersion => "Output 1",
                        ControllerBoardType.Legacy => "Output 1 (Terminal 21)",
                        _ => "Output 1 (Terminal 4)"
                    })
                .ToProperty(this, x => x.Output1DisplayLabel);

            _output2DisplayLabel = this
                .WhenAnyValue(x => x.SelectedControllerBoardType)
                .Select(
                    t =>
                        t switch
                    {
                        ControllerBoardType.SelectControllerVersion => "Output 2",
                        ControllerBoardType.Legacy => "Output 2 (Terminal 23)",
                        _ => "Output 2 (Terminal 6)"
                    })
                .ToProperty(this, x => x.Output2DisplayLabel);

            _relayDisplayLabel = this
                .WhenAnyValue(x => x.SelectedControllerBoardType)
                .Select(t => t == ControllerBoardType.SelectControllerVersion ? "Relay" : "Relay (Terminals 13-15)")
                .ToProperty(this, x => x.RelayDisplayLabel);
        }
    }
}
